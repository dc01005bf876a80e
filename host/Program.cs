// The start: does the engine's part. It builds the scene being loaded, runs frames at a fixed time
// step and reads typed commands (see Commands) from standard input or a file. Unless told to stay
// offline, it starts the backend stand-in in its own process and points GAME_BACKEND at it.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            int scene = 0;
            string script = null;
            bool offline = false;
            // The backend's current version: the app's own unless given.
            string backendVersion = (string)typeof(LSApplication).GetField("version", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            for (int i = 0; i < args.Length; i++) {
                if (args[i] == "--scene" && i + 1 < args.Length && int.TryParse(args[i + 1], out scene)) i++;
                else if (args[i] == "--data" && i + 1 < args.Length) Application.persistentDataPath = args[++i];
                else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
                else if (args[i] == "--offline") offline = true;
                else if (args[i] == "--backend-version" && i + 1 < args.Length) backendVersion = args[++i];
                else if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out OnlineHelper.listenPort)) i++;
                else { Console.Error.WriteLine("usage: Host [--scene N] [--data DIR] [--script FILE] [--offline] [--backend-version V] [--port N]"); return 2; }
            }
            Environment.SetEnvironmentVariable("GAME_BACKEND", offline ? null : BackendServer.Start(backendVersion));
            Start(scene);
            TextReader input = script == null ? Console.In : new StreamReader(script);
            new Commands(Console.Out).Run(input);
            return 0;
        }

        /// <summary>Hands the scene building to the engine stand-in and loads the first scene.</summary>
        public static void Start(int scene) {
            Engine.Reset();
            Engine.SceneBuilder = Scenes.Build;
            Engine.LoadNow(scene);
        }
    }
}
