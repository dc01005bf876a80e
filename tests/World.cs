// Test helpers: one data folder per test run, no parallel tests (the engine stand-in is one world),
// frames run until a condition holds, console output captured.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    public static class World {
        public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "lightcycle-tests-" + Environment.ProcessId);

        [ModuleInitializer]
        internal static void Init() {
            Directory.CreateDirectory(DataPath);
            Application.persistentDataPath = DataPath;
        }

        /// <summary>Runs frames until the condition holds; false when it never did. A pause after each
        /// frame lets a peer process or a listener keep pace; a game alone needs none.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 20000, bool pause = true) {
            for (int i = 0; i < maxFrames; i++) {
                if (condition()) return true;
                Engine.Step();
                if (pause) Thread.Sleep(1);
            }
            return condition();
        }

        /// <summary>What the action wrote to the console.</summary>
        public static string Console(Action action) {
            TextWriter old = System.Console.Out;
            StringWriter capture = new StringWriter();
            System.Console.SetOut(capture);
            try { action(); } finally { System.Console.SetOut(old); }
            return capture.ToString();
        }
    }
}
