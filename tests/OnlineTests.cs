// Online play (issue 8): one peer runs in this test run, the others are host processes with scripts,
// each with its own data folder; all share a master server folder and a free port.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
    public class OnlineTests : IDisposable {
        readonly string dir = Path.Combine(Path.GetTempPath(), "lightcycle-online-" + Guid.NewGuid().ToString("N"));
        readonly List<Process> peers = new List<Process>();
        readonly List<StringBuilder> outputs = new List<StringBuilder>();

        public OnlineTests() {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_MASTER_DIR", Path.Combine(dir, "master"));
            OnlineHelper.listenPort = FreePort();
        }

        public void Dispose() {
            Network.Disconnect();
            foreach (Process p in peers) {
                if (!p.HasExited) p.Kill();
                p.Dispose();
            }
            Program.Start(0);
        }

        static int FreePort() {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A host process on the shared port and master folder, running the script from the scene.</summary>
        Process Peer(int scene, params string[] script) {
            string data = Path.Combine(dir, "peer" + peers.Count), file = data + ".txt";
            File.WriteAllLines(file, script);
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true };
            foreach (string arg in new[] { typeof(Program).Assembly.Location, "--scene", scene.ToString(), "--data", data, "--script", file, "--port", OnlineHelper.listenPort.ToString() })
                start.ArgumentList.Add(arg);
            start.Environment["GAME_MASTER_DIR"] = Environment.GetEnvironmentVariable("GAME_MASTER_DIR");
            StringBuilder output = new StringBuilder();
            Process p = Process.Start(start);
            p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            peers.Add(p);
            outputs.Add(output);
            return p;
        }

        string Output(int peer) { lock (outputs[peer]) return outputs[peer].ToString(); }

        static void Do(params string[] commands) {
            Commands c = new Commands(TextWriter.Null);
            foreach (string command in commands) c.Execute(command);
        }

        static bool Shows(string text) { return Commands.Screen().Contains(text); }

        [Fact]
        public void OnlineMenuHostsAGameThatASecondProcessJoinsFromTheListAndByIP() {
            Program.Start(Constants.OnlineMenu);
            Do("type 1 Arena Night", "type 2 Alice", "run 1", "click Host", "run 2");
            Assert.Equal(Constants.OnlineLobby, Application.loadedLevel);

            // The first row of the host list, under the address field, has its Connect button at the right.
            Peer(Constants.OnlineMenu, "type 2 Bob", "click Blue", "click Jump3", "wait Arena Night [1 / 4]",
                "mouse 330 245 down", "run 1", "mouse 330 245 up", "wait Arena: 1", "wait (the end)");
            Assert.True(World.RunUntil(() => Shows("Label: Bob"), 5000));
            Peer(Constants.OnlineMenu, "type 0 127.0.0.1", "type 2 Carol", "run 1", "click Connect", "wait Arena: 1", "wait (the end)");
            Assert.True(World.RunUntil(() => Shows("Label: Carol"), 5000));
            Assert.Equal(2, Network.connections.Length);
            Assert.True(Shows("Label: Alice"));
            NetworkPlayerInfo bob = OnlineHelper.GetInstance().GetPlayerInfo(Network.connections[0]);
            Assert.Equal("Bob", bob.playerName);
            Assert.Equal("Blue", bob.bikeColor);
            Assert.Equal(3, bob.jumpSpeed);
        }

        [Fact]
        public void LobbySeatsBothPlayersSyncsTheClientsChoicesAndCancelLeaves() {
            Program.Start(Constants.OnlineMenu);
            Do("type 2 Alice", "run 1", "click Host", "run 2");
            // Only the host has a Start button: a press where it sits does nothing on the client.
            Process client = Peer(Constants.OnlineMenu, "type 2 Bob", "run 1", "click Connect", "wait Arena: 1", "wait Button: Blue",
                "mouse 330 250 down", "run 1", "mouse 330 250 up", "click Blue", "click 3", "wait Button: Host", "click Host", "wait Button: Start", "quit");
            Assert.True(World.RunUntil(() => Shows("Label: Alice") && Shows("Label: Bob"), 5000));
            NetworkPlayerInfo bob = OnlineHelper.GetInstance().GetPlayerInfo(Network.connections[0]);
            Assert.True(World.RunUntil(() => bob.bikeColor == "Blue" && bob.jumpSpeed == 3, 5000));
            Assert.Equal(Constants.OnlineLobby, Application.loadedLevel);

            Do("click Cancel", "run 2");
            Assert.Equal(Constants.OnlineMenu, Application.loadedLevel);
            Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
            Assert.True(client.WaitForExit(20000));
            client.WaitForExit(); // and its output is read to the end
            // Back in the online menu, the client can host a game of its own.
            Assert.Contains("Server closed connection", Output(0));
            Assert.Contains("Server up", Output(0));
        }

        static BikeScript[] Bikes() { return Engine.SceneObjects().Select(g => g.GetComponent<BikeScript>()).Where(b => b != null).ToArray(); }

        /// <summary>From the 002 menu (it sets the game's base values) to the online menu, as that player.</summary>
        static void OnlineMenuAs(string name) {
            Program.Start(Constants.MenuScene);
            Do("run 1", "click Online", "run 2", "type 2 " + name, "run 1");
        }

        [Fact]
        public void OnlineRoundIsPlayedOnBothSidesAndTheNextOneLoads() {
            Peer(Constants.MenuScene, "run 1", "click Online", "wait Button: Host", "type 2 Alice", "run 1", "click Host",
                "wait Label: Bob", "click Start", "wait (the end)");
            OnlineMenuAs("Bob");
            Do("click Blue", "run 1");
            // Joined once the host sits in its lobby.
            Assert.True(SpinWait.SpinUntil(() => Output(0).Contains("Local ownership: 0"), 20000));
            Do("click Connect");
            Assert.True(World.RunUntil(() => Bikes().Any(b => b.GetComponent<P1Control>() != null), 5000));
            BikeScript[] bikes = Bikes();
            BikeScript mine = bikes.Single(b => b.GetComponent<P1Control>() != null);
            Assert.Equal(new[] { "", "", "Alice", "Bob" }, bikes.Select(b => b.playerName).OrderBy(n => n));
            Assert.Equal("Blue", mine.bikeName);
            Quaternion[] headings = bikes.Select(b => b.transform.rotation).ToArray();

            // A turn asked of the host comes back as the host's turn (a press before the bike has gone
            // a turn's length is dropped: the player presses again).
            for (int i = 0; i < 60 && mine.transform.rotation == headings[Array.IndexOf(bikes, mine)]; i++)
                Do("hold P1Left", "run 1", "release P1Left", "run 4");
            Assert.NotEqual(headings[Array.IndexOf(bikes, mine)], mine.transform.rotation);
            // The others' crashes (an AI bike's among the three a round ends with), and the end of the
            // round, come from the host; their turns come as the player's own turn did.
            GameModerator moderator = GameModerator.GetInstance();
            Assert.True(World.RunUntil(() => moderator.gameOver, 3000));
            Assert.Contains(bikes, b => b.playerName == "" && !b.IsAlive());
            Assert.True(World.RunUntil(() => moderator == null && GameModerator.GetInstance() != null, 1000));
            Assert.Equal(Constants.OnlineScene, Application.loadedLevel);

            Do("hold Pause", "run 1", "release Pause", "run 1");
            Assert.True(Shows("Button: Cancel"));
            Do("click Menu", "run 2");
            Assert.Equal(Constants.MenuScene, Application.loadedLevel);
            Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
            Assert.True(SpinWait.SpinUntil(() => Output(0).Contains("Number of connections left: 0"), 10000));
        }

        [Fact]
        public void APlayerWhoJoinsARoundInProgressBuildsItFromTheBufferedRpcs() {
            Process host = Peer(Constants.MenuScene, "run 1", "click Online", "wait Button: Host", "type 2 Alice", "run 1", "click Host",
                "wait Button: Start", "click Start", "wait (the end)");
            OnlineMenuAs("Bob");
            Assert.True(SpinWait.SpinUntil(() => Output(0).Contains("Initializing Network Player"), 20000));
            Do("click Connect");
            Assert.True(World.RunUntil(() => Application.loadedLevel == Constants.OnlineScene && Bikes().Length == 4, 5000));
            Assert.Equal(new[] { "", "", "", "Alice" }, Bikes().Select(b => b.playerName).OrderBy(n => n));
            Assert.DoesNotContain(Bikes(), b => b.GetComponent<P1Control>() != null);

            // When the host goes, the player is back in the online menu.
            host.Kill();
            Assert.True(World.RunUntil(() => Application.loadedLevel == Constants.OnlineMenu, 1000));
        }

        [Fact]
        public void AHostAloneGetsThreeAIRivals() {
            OnlineMenuAs("Alice");
            Do("click Host", "run 2", "click Start", "run 3");
            Assert.Equal(Constants.OnlineScene, Application.loadedLevel);
            Assert.Equal(3, PlayerPrefs.GetInt("AIs"));
            Assert.Equal(3, Bikes().Count(b => b.GetComponent<AIPlayer>() != null || b.GetComponent<AIPlayer3>() != null));
            Assert.Equal("Alice", Bikes().Single(b => b.GetComponent<P1Control>() != null).playerName);
        }

        [Fact]
        public void ConnectingToAPortNobodyListensOnSaysSoAndTheMenuComesBack() {
            Program.Start(Constants.OnlineMenu);
            Do("run 1", "click Connect");
            Assert.True(World.RunUntil(() => Shows("Connection Failed"), 3000));
            Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
            Assert.True(World.RunUntil(() => Shows("Button: Host"), 200));
        }
    }
}
