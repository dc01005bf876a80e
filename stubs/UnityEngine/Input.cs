// Stand-in for the Unity engine's Input: buttons, axes, keys, touches and the mouse position are set
// by the host. A change shows in GetButtonDown/Up and GetKeyDown during the first frame after it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum KeyCode { Escape = 27, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input {
        sealed class State { public bool down; public int changedFrame = -1; }
        static readonly Dictionary<string, State> buttons = new Dictionary<string, State>();
        static readonly Dictionary<KeyCode, State> keys = new Dictionary<KeyCode, State>();
        static readonly Dictionary<int, State> mouseButtons = new Dictionary<int, State>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] setTouches = new Touch[0];
        static int touchesFrame;

        public static Vector3 mousePosition;

        static void Set<K>(Dictionary<K, State> map, K name, bool down) {
            State s;
            if (!map.TryGetValue(name, out s)) map[name] = s = new State();
            if (s.down == down) return;
            s.down = down;
            s.changedFrame = Time.frameCount + 1;
        }
        static bool Changed<K>(Dictionary<K, State> map, K name, bool down) {
            State s;
            return map.TryGetValue(name, out s) && s.down == down && s.changedFrame == Time.frameCount;
        }
        static bool Held<K>(Dictionary<K, State> map, K name) { State s; return map.TryGetValue(name, out s) && s.down; }

        internal static void Reset() {
            buttons.Clear(); keys.Clear(); mouseButtons.Clear(); axes.Clear();
            setTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        public static void SetButton(string name, bool down) { Set(buttons, name, down); }
        public static void SetKey(KeyCode key, bool down) { Set(keys, key, down); }
        public static void SetMouseButton(int button, bool down) { Set(mouseButtons, button, down); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        /// <summary>The touches of the next frame, as given; in later frames a touch that began or moved
        /// stays where it is (Stationary) and an ended or cancelled one is gone.</summary>
        public static void SetTouches(params Touch[] touches) {
            setTouches = touches;
            touchesFrame = Time.frameCount + 1;
        }

        /// <summary>
        /// A button name that was never set gives false here, as it does for GetButtonUp; Unity
        /// throws an ArgumentException for a button that is not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string name) { return Changed(buttons, name, true); }
        public static bool GetButtonUp(string name) { return Changed(buttons, name, false); }
        public static bool GetMouseButtonDown(int button) { return Changed(mouseButtons, button, true); }
        public static bool GetMouseButtonUp(int button) { return Changed(mouseButtons, button, false); }
        /// <summary>
        /// An axis that was never set reads 0 in this stub, while Unity throws an ArgumentException
        /// for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static bool GetKey(string name) { return Held(keys, KeyByName(name)); }
        public static bool GetKeyDown(KeyCode key) { return Changed(keys, key, true); }

        /// <summary>Unity's key names: "1" is the digit key, "escape" Escape.</summary>
        static KeyCode KeyByName(string name) {
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        public static Touch[] touches {
            get {
                if (Time.frameCount <= touchesFrame) return (Touch[])setTouches.Clone();
                List<Touch> later = new List<Touch>();
                foreach (Touch t in setTouches) {
                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                    later.Add(new Touch { position = t.position, phase = TouchPhase.Stationary });
                }
                return later.ToArray();
            }
        }
    }
}
