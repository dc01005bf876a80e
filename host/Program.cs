// The start: does the engine's part. It builds the scene being loaded, runs frames at a fixed time
// step and reads typed commands (see Commands) from standard input or a file.
using System;
using System.IO;
using UnityEngine;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            int scene = 0;
            string script = null;
            for (int i = 0; i < args.Length; i++) {
                if (args[i] == "--scene" && i + 1 < args.Length) scene = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) Application.persistentDataPath = args[++i];
                else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
                else if (args[i] == "--port" && i + 1 < args.Length) OnlineHelper.listenPort = int.Parse(args[++i]);
                else { Console.Error.WriteLine("usage: Host [--scene N] [--data DIR] [--script FILE] [--port N]"); return 2; }
            }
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
