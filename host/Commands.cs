// The host's commands, one a line (# starts a comment):
//   run [N]              run N frames (default 1)
//   click TEXT           the GUI button / toggle drawn with that text is clicked in the next frame
//   type N TEXT          the N-th text field drawn (0-based) takes TEXT in the next frame
//   hold BUTTON          hold an input button (e.g. Jump, Left, Right)      release BUTTON   let it go
//   keydown KEY          press a key (e.g. Escape, Alpha1)                  keyup KEY        let it go
//   axis NAME VALUE      set an input axis
//   mouse X Y [down|up]  move the mouse, and press or release its button
//   touch X Y PHASE      one touch in the next frame (PHASE: Began, Moved, Stationary, Ended)
//   tap PATH             tap the EZ GUI button or radio button at that object path ("a/b/c")
//   screen               print what the GUI drew last frame and the texts shown in active objects
//                        not scaled to zero
//   wait TEXT            run frames (about one a millisecond, so a peer process keeps pace) until the
//                        screen shows TEXT; after 10000 frames it says so and the run ends
//   load N               load scene N
//   quit                 end the run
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
                try { if (!Execute(line)) break; }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException) {
                    output.WriteLine("cannot read the argument: " + line.Trim());
                }
            }
        }

        /// <summary>Runs one command; false when the run ends.</summary>
        public bool Execute(string line) {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string arg = words.Length > 1 ? words[1] : "";
            string[] args = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0]) {
                case "run": Frames(arg == "" ? 1 : int.Parse(arg)); break;
                case "click": GUI.Click(arg); break;
                case "type": GUI.Type(int.Parse(args[0]), arg.Substring(args[0].Length).TrimStart()); break;
                case "hold": Input.SetButton(arg, true); break;
                case "release": Input.SetButton(arg, false); break;
                case "keydown": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true), true); break;
                case "keyup": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true), false); break;
                case "axis": Input.SetAxis(args[0], float.Parse(args[1])); break;
                case "mouse":
                    Input.SetMousePosition(new Vector3(float.Parse(args[0]), float.Parse(args[1]), 0));
                    if (args.Length > 2) Input.SetMouseButton(0, args[2] == "down");
                    break;
                case "touch":
                    Input.SetTouches(new Touch {
                        position = new Vector2(float.Parse(args[0]), float.Parse(args[1])),
                        phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), args[2], true)
                    });
                    break;
                case "tap":
                    if (!Tap(arg)) output.WriteLine("nothing to tap at " + arg);
                    break;
                case "screen": output.Write(Screen()); break;
                case "wait":
                    if (Wait(arg)) break;
                    output.WriteLine("gave up waiting for " + arg);
                    return false;
                case "load": Application.LoadLevel(int.Parse(arg)); Frames(1); break;
                case "quit": Application.Quit(); return false;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
            return true;
        }

        public static void Frames(int n) {
            for (int i = 0; i < n && !Application.quitRequested; i++) Engine.Step();
        }

        static bool Wait(string text) {
            for (int i = 0; i < 10000 && !Application.quitRequested; i++) {
                if (Screen().Contains(text)) return true;
                Engine.Step();
                System.Threading.Thread.Sleep(1);
            }
            return Screen().Contains(text);
        }

        /// <summary>Taps the EZ GUI control at the path when it and its parents are active and not scaled to zero.</summary>
        public static bool Tap(string path) {
            GameObject go = GameObject.Find(path);
            AutoSpriteControlBase control = go == null ? null : go.GetComponent<AutoSpriteControlBase>();
            if (control == null || !Shown(go.transform)) return false;
            control.Tap();
            return true;
        }

        static bool Shown(Transform t) {
            for (; t != null; t = t.parent) if (!t.gameObject.active || t.localScale == Vector3.zero) return false;
            return true;
        }

        /// <summary>The GUI drawn last frame, then the SpriteTexts of objects shown (active, not scaled to zero) with all their parents.</summary>
        public static string Screen() {
            StringWriter s = new StringWriter();
            foreach (GUI.Drawn d in GUI.LastFrame) {
                if (!string.IsNullOrEmpty(d.text)) s.WriteLine(d.kind + ": " + d.text);
            }
            foreach (SpriteText text in UnityEngine.Object.FindObjectsOfType(typeof(SpriteText))) {
                if (Shown(text.transform) && !string.IsNullOrEmpty(text.Text)) s.WriteLine(Path(text.transform) + ": " + text.Text);
            }
            return s.ToString();
        }

        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
    }
}
