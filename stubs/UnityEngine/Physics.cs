// Stand-in for the Unity engine's physics: colliders are axis-aligned boxes from the transform
// (position, lossyScale, BoxCollider size/center; a turned box is bounded by its turned corners);
// raycasts with layer masks, and trigger messages from box overlap after FixedUpdate (the project's
// layer collision matrix, set through IgnoreLayerCollision, leaves pairs of layers out). Nothing else.
using System.Collections.Generic;

namespace UnityEngine {
    public class Collider : Component {
        public bool enabled = true;
        /// <summary>Set by the host; an overlap with a trigger sends OnTriggerEnter/OnTriggerExit to both objects.</summary>
        public bool isTrigger;
        internal virtual Vector3 Center { get { return Vector3.zero; } }
        internal virtual Vector3 Size { get { return Vector3.one; } }

        internal bool Takes { get { return enabled && !destroyed && gameObject.inScene && !gameObject.destroyed && gameObject.active; } }

        /// <summary>The world box around the collider's turned corners: each half extent along a world
        /// axis sums the box's half sizes times the absolute entries of that row of the rotation matrix.</summary>
        internal void Bounds(out Vector3 min, out Vector3 max) {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            Vector3 c = t.position + r * Vector3.Scale(s, Center), h = Vector3.Scale(Size * 0.5f, s);
            float x = r.x, y = r.y, z = r.z, w = r.w;
            Vector3 e = new Vector3(
                Mathf.Abs(1 - 2 * (y * y + z * z)) * h.x + Mathf.Abs(2 * (x * y - z * w)) * h.y + Mathf.Abs(2 * (x * z + y * w)) * h.z,
                Mathf.Abs(2 * (x * y + z * w)) * h.x + Mathf.Abs(1 - 2 * (x * x + z * z)) * h.y + Mathf.Abs(2 * (y * z - x * w)) * h.z,
                Mathf.Abs(2 * (x * z - y * w)) * h.x + Mathf.Abs(2 * (y * z + x * w)) * h.y + Mathf.Abs(1 - 2 * (x * x + y * y)) * h.z);
            min = c - e;
            max = c + e;
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 Center { get { return center; } }
        internal override Vector3 Size { get { return size; } }
    }

    public struct RaycastHit {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics {
        static readonly HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static readonly HashSet<int> ignoredLayers = new HashSet<int>();

        /// <summary>The layer collision matrix of the project's settings: colliders on these two layers
        /// send each other no trigger messages.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
            int key = System.Math.Min(layer1, layer2) * 32 + System.Math.Max(layer1, layer2);
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }
        static bool Ignored(Collider a, Collider b) {
            int x = a.gameObject.layer, y = b.gameObject.layer;
            return ignoredLayers.Contains(System.Math.Min(x, y) * 32 + System.Math.Max(x, y));
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() { Engine.PhysicsStep += Step; }

        static List<Collider> Colliders() {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects()) {
                if (!go.active) continue;
                foreach (Component c in go.components) if (c is Collider && ((Collider)c).Takes) list.Add((Collider)c);
            }
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
            RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        /// <summary>Every box the ray enters within the distance, nearest first; a box the ray starts in or on is not hit.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders()) {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 min, max;
                c.Bounds(out min, out max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++) {
                    if (Mathf.Abs(d[i]) < 1e-8f) {
                        if (origin[i] < min[i] || origin[i] > max[i]) { exit = -1; break; }
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                }
                if (enter > exit || enter <= 0 || enter > distance) continue;
                hits.Add(new RaycastHit { point = origin + d * enter, distance = enter, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>After FixedUpdate: OnTriggerEnter on the first frame two boxes overlap, one of them a trigger,
        /// OnTriggerExit when they part. Colliders of one object tree take no part with each other (as the
        /// colliders of one body in Unity). A collider that drops out (disabled, inactive, destroyed) just leaves its pairs.</summary>
        static void Step() {
            List<Collider> all = Colliders();
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            Vector3[] mins = new Vector3[all.Count], maxs = new Vector3[all.Count];
            for (int i = 0; i < all.Count; i++) all[i].Bounds(out mins[i], out maxs[i]);
            for (int i = 0; i < all.Count; i++) {
                for (int j = i + 1; j < all.Count; j++) {
                    if (!all[i].isTrigger && !all[j].isTrigger) continue;
                    if (all[i].transform.root == all[j].transform.root || Ignored(all[i], all[j]) || !Overlap(mins[i], maxs[i], mins[j], maxs[j])) continue;
                    long key = Key(all[i], all[j]);
                    now.Add(key);
                    if (!touching.Contains(key)) {
                        pairs[key] = new KeyValuePair<Collider, Collider>(all[i], all[j]);
                        entered.Add(pairs[key]);
                    }
                }
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (long key in touching) {
                if (now.Contains(key)) continue;
                KeyValuePair<Collider, Collider> p = pairs[key];
                if (p.Key.Takes && p.Value.Takes) exited.Add(p);
                pairs.Remove(key);
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (KeyValuePair<Collider, Collider> p in entered) Send("OnTriggerEnter", p);
            foreach (KeyValuePair<Collider, Collider> p in exited) Send("OnTriggerExit", p);
        }

        static long Key(Collider a, Collider b) {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) {
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        static void Send(string message, KeyValuePair<Collider, Collider> p) {
            if (p.Key.Takes && p.Value.Takes) p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
            if (p.Key.Takes && p.Value.Takes) p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
        }
    }
}
