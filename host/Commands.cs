// The host's commands, one a line:
//   run N        run N frames            quit         end the run
using System;
using System.IO;
using UnityEngine;

namespace Host {
    public sealed class Commands {
        readonly TextWriter output;
        public Commands(TextWriter output) { this.output = output; }

        public void Run(TextReader input) {
            string line;
            while (!Application.quitRequested && (line = input.ReadLine()) != null) {
                if (!Execute(line)) break;
            }
        }

        /// <summary>Runs one command; false when the run ends.</summary>
        public bool Execute(string line) {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0]) {
                case "run":
                    Frames(arg == "" ? 1 : int.Parse(arg));
                    return true;
                case "quit":
                    Application.Quit();
                    return false;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    return true;
            }
        }

        public static void Frames(int n) {
            for (int i = 0; i < n && !Application.quitRequested; i++) Engine.Step();
        }
    }
}
