// Stand-in for the Unity engine's Camera and Screen: real perspective projections for the host's
// screen size; nothing is rendered.
namespace UnityEngine {
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public class Camera : Behaviour {
        public float fieldOfView = 60f, depth;
        /// <summary>The viewport rect, in fractions of the screen from the bottom left.</summary>
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public DepthTextureMode depthTextureMode;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main {
            get {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>The viewport in screen pixels.</summary>
        public Rect pixelRect {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public float pixelHeight { get { return pixelRect.height; } }

        /// <summary>x and y from 0 to 1 across the viewport (bottom left 0), z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position) {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Rect p = pixelRect;
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z, w = h * p.width / p.height;
            return new Vector3(0.5f + 0.5f * v.x / w, 0.5f + 0.5f * v.y / h, v.z);
        }
        /// <summary>In screen pixels from the bottom left; z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

    public struct Resolution {
        public int width, height;
    }

    public static class Screen {
        /// <summary>The host's screen in pixels; a landscape 480x320 unless the host sets it.</summary>
        public static int width = 480, height = 320;
        static ScreenOrientation _orientation = ScreenOrientation.LandscapeLeft;
        /// <summary>Turning between portrait and landscape swaps width and height, as a device does.</summary>
        public static ScreenOrientation orientation {
            get { return _orientation; }
            set {
                _orientation = value;
                if ((value == ScreenOrientation.Portrait) == (width > height)) { int w = width; width = height; height = w; }
            }
        }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }
}
