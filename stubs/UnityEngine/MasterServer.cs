// Stand-in for Unity 3.x's master server (MasterServer, HostData): each game hosted on this machine is
// a file in a folder every process is given (the GAME_MASTER_DIR setting, default under the temp dir),
// so a second process lists the first one's game.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine {
    public sealed class HostData {
        public string gameName;
        public int connectedPlayers, playerLimit;
        public bool useNat;
        public string guid;
    }

    public static class MasterServer {
        static string gameType, gameName;
        static HostData[] received = new HostData[0];

        static string Folder {
            get {
                string dir = Environment.GetEnvironmentVariable("GAME_MASTER_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "lightcycle-master");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        static string Entry(string guid) { return Path.Combine(Folder, guid + ".host"); }

        public static void RegisterHost(string gameTypeName, string gameName) {
            gameType = gameTypeName;
            MasterServer.gameName = gameName;
            Refresh();
        }

        /// <summary>Writes this host's entry: type, name, process, port, players. The host counts as one
        /// of the players and of the limit (a choice: a fresh game of 3 connections shows 1 / 4).</summary>
        internal static void Refresh() {
            if (gameType == null) return;
            string file = Entry(Network.guid);
            File.WriteAllLines(file + ".tmp", new[] {
                gameType, gameName, Environment.ProcessId.ToString(), Network.port.ToString(),
                (Network.connections.Length + 1).ToString(), (Network.maxConnections + 1).ToString()
            });
            File.Move(file + ".tmp", file, true);
        }

        public static void UnregisterHost() {
            if (gameType == null) return;
            gameType = null;
            File.Delete(Entry(Network.guid));
        }

        /// <summary>Reads the games of that type whose process still runs; PollHostList then gives them.</summary>
        public static void RequestHostList(string gameTypeName) {
            List<HostData> list = new List<HostData>();
            foreach (string file in Directory.GetFiles(Folder, "*.host")) {
                string[] lines = Read(file);
                if (lines == null || lines[0] != gameTypeName || !Running(int.Parse(lines[2]))) continue;
                list.Add(new HostData {
                    gameName = lines[1], connectedPlayers = int.Parse(lines[4]), playerLimit = int.Parse(lines[5]),
                    guid = Path.GetFileNameWithoutExtension(file)
                });
            }
            received = list.ToArray();
        }

        public static HostData[] PollHostList() { return received; }

        /// <summary>The port of a listed game; -1 when it is not listed.</summary>
        internal static int PortOf(string guid) {
            string[] lines = Read(Entry(guid));
            return lines == null ? -1 : int.Parse(lines[3]);
        }

        static string[] Read(string file) {
            try {
                return File.ReadAllLines(file);
            } catch (IOException) { // unregistered meanwhile
                return null;
            }
        }

        static bool Running(int pid) {
            try {
                return !Process.GetProcessById(pid).HasExited;
            } catch (ArgumentException) {
                return false;
            }
        }
    }
}
