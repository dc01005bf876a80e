// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent): each
// frame's OnGUI calls are recorded; the host clicks controls by their text and types into text fields.
using System.Collections.Generic;

namespace UnityEngine {
    public static class GUI {
        /// <summary>A control drawn in a frame: its kind ("Label", "Button", "Toggle", "Box", "TextField",
        /// "DrawTexture"), its rect on the screen and its text. A control with only an image gives its
        /// tooltip as the text, else the image's name.</summary>
        public sealed class Drawn {
            public string kind;
            public Rect rect;
            public string text;
            public override string ToString() { return kind + " \"" + text + "\" " + rect; }
        }

        /// <summary>What the last completed frame drew, in draw order.</summary>
        public static IList<Drawn> LastFrame { get; private set; } = new List<Drawn>().AsReadOnly();

        static List<Drawn> frame = new List<Drawn>();
        static readonly List<string> clicks = new List<string>();
        static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 offset;
        static int textFields;
        static GUISkin _skin;
        static readonly GUISkin defaultSkin = new GUISkin();

        public static Color color = Color.white;
        public static string tooltip = "";
        /// <summary>Setting null gives back the default skin.</summary>
        public static GUISkin skin { get { return _skin ?? defaultSkin; } set { _skin = value; } }

        /// <summary>From the next frame on, the first Button or Toggle drawn with exactly this text is
        /// clicked once (a button returns true, a toggle flips); one click of a text per frame. A click
        /// waits until such a control is drawn.</summary>
        public static void Click(string text) { clicks.Add(text); }
        /// <summary>From the next frame on, the index-th TextField drawn in a frame (0-based) returns this text, once.</summary>
        public static void Type(int index, string text) { typed[index] = text; }

        internal static void Reset() {
            clicks.Clear();
            typed.Clear();
            LastFrame = new List<Drawn>().AsReadOnly();
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() {
            Engine.BeforeGUI += BeginFrame;
            Engine.AfterGUI += EndFrame;
        }

        static List<string> clicksNow = new List<string>();
        static bool pressNow;
        static Dictionary<int, string> typedNow = new Dictionary<int, string>();

        static void BeginFrame() {
            frame = new List<Drawn>();
            clicksNow = new List<string>(clicks);
            typedNow = new Dictionary<int, string>(typed);
            pressNow = Input.GetMouseButtonDown(0);
            groups.Clear();
            offset = Vector2.zero;
            textFields = 0;
            _skin = null;
            color = Color.white;
            tooltip = "";
        }

        static void EndFrame() {
            LastFrame = frame.AsReadOnly();
        }

        static string Text(GUIContent content) {
            if (!string.IsNullOrEmpty(content.text)) return content.text;
            if (!string.IsNullOrEmpty(content.tooltip)) return content.tooltip;
            return content.image == null ? "" : content.image.name;
        }

        static Drawn Record(string kind, Rect rect, GUIContent content) {
            Rect r = new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
            Vector3 mouse = Input.mousePosition;
            if (!string.IsNullOrEmpty(content.tooltip) && r.Contains(new Vector2(mouse.x, Screen.height - mouse.y))) tooltip = content.tooltip;
            Drawn d = new Drawn { kind = kind, rect = r, text = Text(content) };
            frame.Add(d);
            return d;
        }

        /// <summary>Clicked by its text, or by a mouse press inside it (the first control drawn there).</summary>
        static bool Clicked(Drawn d) {
            Vector3 mouse = Input.mousePosition;
            if (pressNow && d.rect.Contains(new Vector2(mouse.x, Screen.height - mouse.y))) {
                pressNow = false;
                return true;
            }
            if (!clicksNow.Contains(d.text)) return false;
            clicksNow.RemoveAll(t => t == d.text);
            clicks.Remove(d.text);
            return true;
        }

        public static void Label(Rect position, string text) { Record("Label", position, new GUIContent(text)); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content); }
        public static void Box(Rect position, string text) { Record("Box", position, new GUIContent(text)); }
        public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", position, new GUIContent(image)); }

        public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text)); }
        public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image)); }
        public static bool Button(Rect position, GUIContent content) { return Clicked(Record("Button", position, content)); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, content); }

        public static bool Toggle(Rect position, bool value, GUIContent content) {
            return Clicked(Record("Toggle", position, content)) ? !value : value;
        }

        public static string TextField(Rect position, string text, int maxLength) {
            Record("TextField", position, new GUIContent(text));
            string input;
            int index = textFields++;
            if (!typedNow.TryGetValue(index, out input)) return text;
            typed.Remove(index);
            return input.Length > maxLength ? input.Substring(0, maxLength) : input;
        }

        public static void BeginGroup(Rect position) {
            groups.Push(offset);
            offset += new Vector2(position.x, position.y);
        }
        public static void EndGroup() { offset = groups.Pop(); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
            groups.Push(offset);
            offset += new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y);
            return scrollPosition;
        }
        public static void EndScrollView() { offset = groups.Pop(); }
    }

    public class GUIContent {
        public string text, tooltip;
        public Texture image;
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
    }

    public class GUIStyleState {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle {
        public GUIStyleState normal = new GUIStyleState();
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
    }

    public class GUISkin : Object {
        public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle();
    }
}
