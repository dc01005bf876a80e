// Stand-in for the Unity engine's rendering components and assets (Renderer, Material, Texture, Font,
// TextMesh, Light, ParticleEmitter, Animation, GUITexture, Gizmos): plain data holders; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
    public class Renderer : Component {
        public bool enabled = true;
        [SerializeField] Material shared;
        Material instance;
        /// <summary>As in Unity, the first read gives this renderer (and each clone of it) its own copy of the material.</summary>
        public Material material {
            get {
                if (shared != null && !ReferenceEquals(instance, shared)) shared = instance = (Material)Instantiate(shared);
                return shared;
            }
            set { shared = instance = value; }
        }
    }
    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer {
        Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    /// <summary>Named colour, texture and offset properties; "_Color" is `color`, "_MainTex" the main texture.</summary>
    public class Material : Object {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Color color { get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
        public void SetTextureOffset(string property, Vector2 value) { offsets[property] = value; }
        /// <summary>Without shaders, a material has the properties that have been set on it.</summary>
        public bool HasProperty(string property) {
            return colors.ContainsKey(property) || textures.ContainsKey(property) || offsets.ContainsKey(property);
        }

        internal override Object Copy() {
            Material m = (Material)base.Copy();
            m.colors = new Dictionary<string, Color>(colors);
            m.textures = new Dictionary<string, Texture>(textures);
            m.offsets = new Dictionary<string, Vector2>(offsets);
            return m;
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture { }
    public class Font : Object { }

    public enum TextAnchor { MiddleCenter = 4, MiddleRight = 5 }
    public enum TextAlignment { Left, Center, Right }

    public class TextMesh : Component {
        public string text;
        public Font font;
        public float lineSpacing = 1f, characterSize = 1f;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public class Light : Behaviour {
        public float intensity = 1f, range = 10f;
    }

    public struct Particle {
        public Vector3 position, velocity;
    }

    public class ParticleEmitter : Component {
        public bool emit = true;
        public float minEmission, maxEmission, maxEnergy, minSize, maxSize;
        public Vector3 rndVelocity;
        Particle[] live = new Particle[0];
        /// <summary>Copies, as in Unity: changes count once the array is set back.</summary>
        public Particle[] particles { get { return (Particle[])live.Clone(); } set { live = (Particle[])value.Clone(); } }
        /// <summary>Adds the particles at the emitter's position, at rest.</summary>
        public void Emit(int count) {
            int n = live.Length;
            System.Array.Resize(ref live, n + count);
            for (int i = n; i < live.Length; i++) live[i].position = transform.position;
        }
    }

    public class Animation : Behaviour {
        /// <summary>No clips are ever played.</summary>
        public bool isPlaying { get { return false; } }
    }

    public class GUIElement : Behaviour { }
    public class GUITexture : GUIElement {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    /// <summary>Editor drawing; nothing is drawn.</summary>
    public static class Gizmos {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
