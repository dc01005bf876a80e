// Stand-in for the Unity engine's player loop: the scene's objects, the messages found by name,
// coroutines, Invoke, end-of-frame destruction, cloning and level loading. The host calls Step().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static List<Component> deferredAwake;
        static int pendingLevel = -1;

        /// <summary>Builds scene n; set by the host.</summary>
        public static Action<int> SceneBuilder;
        /// <summary>Called once per frame after FixedUpdate (physics) and after OnGUI (GUI); set by parts of the stand-in.</summary>
        public static Action PhysicsStep, BeforeGUI, AfterGUI;
        public static Action NetworkStep;

        internal sealed class Invocation {
            internal readonly string method; internal readonly float at;
            internal Invocation(string method, float at) { this.method = method; this.at = at; }
        }

        public static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed).ToArray(); }

        internal static void Register(GameObject go) {
            go.inScene = true;
            scene.Add(go);
        }

        /// <summary>Objects created between BeginBuild and EndBuild get Awake and OnEnable only at EndBuild,
        /// after the host has set their fields, as a scene load does.</summary>
        public static void BeginBuild() { deferredAwake = new List<Component>(); }
        public static void EndBuild() {
            List<Component> list = deferredAwake;
            deferredAwake = null;
            foreach (Component c in list) if (!c.destroyed && !c.gameObject.isPrefab) Wake(c);
        }

        /// <summary>Takes an object tree out of the scene: it becomes a prefab that only Instantiate copies.</summary>
        public static GameObject MakePrefab(GameObject go) {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) {
                t.gameObject.isPrefab = true;
                t.gameObject.inScene = false;
                scene.Remove(t.gameObject);
            }
            return go;
        }

        internal static void ComponentAdded(Component c) {
            if (deferredAwake != null) deferredAwake.Add(c);
            else if (c.gameObject.inScene) Wake(c);
        }

        static void Wake(Component c) {
            if (!c.gameObject.active || c.awoken) return;
            c.awoken = true;
            Call(c, "Awake", null);
            if (c is Behaviour && ((Behaviour)c).enabled && !c.destroyed) Call(c, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject go) {
            if (!go.inScene) return;
            foreach (Component c in go.components.ToArray()) {
                if (go.active) {
                    if (!c.awoken) { if (deferredAwake == null) Wake(c); }
                    else if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable", null);
                } else if (c.awoken) {
                    if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnDisable", null);
                    if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
                }
            }
        }

        internal static void EnabledChanged(Behaviour b) {
            if (b.gameObject == null || !b.gameObject.inScene || !b.gameObject.active || !b.awoken) return;
            Call(b, b.enabled ? "OnEnable" : "OnDisable", null);
        }

        static MethodInfo Method(Type type, string name) {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType) {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            methods[key] = m;
            return m;
        }

        /// <summary>Calls the method of that name on the component, if it has one; a coroutine is started.</summary>
        internal static bool Call(Component c, string name, object arg) {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return false;
            object result = Invoke(c, m, arg);
            if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            return true;
        }

        internal static object Invoke(Component c, string name, object arg) {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) throw new MissingMethodException(c.GetType().Name, name);
            return Invoke(c, m, arg);
        }

        static object Invoke(Component c, MethodInfo m, object arg) {
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
            try {
                return m.Invoke(c, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Calls a message on every live, active, enabled behaviour of the scene.</summary>
        public static void Broadcast(string message, object arg = null) {
            foreach (MonoBehaviour b in Running()) Call(b, message, arg);
        }

        static List<MonoBehaviour> Running() {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray()) {
                if (go.destroyed || !go.active) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && c.awoken && !c.destroyed) list.Add((MonoBehaviour)c);
            }
            return list;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step() {
            if (NetworkStep != null) NetworkStep();
            Time.Advance();
            // FixedUpdate runs here once per stepped frame whenever timeScale is above zero, with
            // no fixed timestep. Unity instead calls it zero or more times per frame, as many
            // times as the elapsed time divided into fixedDeltaTime steps requires.
            if (Time.timeScale > 0) {
                foreach (MonoBehaviour b in Running()) if (b.enabled && !b.destroyed) Call(b, "FixedUpdate", null);
                if (PhysicsStep != null) PhysicsStep();
            }
            foreach (MonoBehaviour b in Running()) {
                if (!b.started && !b.destroyed && b.enabled) { b.started = true; Call(b, "Start", null); }
            }
            foreach (MonoBehaviour b in Running()) if (b.started && b.enabled && !b.destroyed) Call(b, "Update", null);
            RunCoroutinesAndInvokes();
            foreach (MonoBehaviour b in Running()) if (b.started && b.enabled && !b.destroyed) Call(b, "LateUpdate", null);
            if (BeforeGUI != null) BeforeGUI();
            foreach (MonoBehaviour b in Running()) if (b.started && b.enabled && !b.destroyed) Call(b, "OnGUI", null);
            if (AfterGUI != null) AfterGUI();
            EndOfFrame();
        }

        static void RunCoroutinesAndInvokes() {
            foreach (GameObject go in scene.ToArray()) {
                if (go.destroyed || !go.active) continue;
                foreach (Component c in go.components.ToArray()) {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null || b.destroyed) continue;
                    foreach (Coroutine co in b.coroutines.ToArray()) {
                        if (!co.done && co.Ready()) co.Advance();
                    }
                    b.coroutines.RemoveAll(co => co.done);
                    foreach (Invocation inv in b.invocations.ToArray()) {
                        if (Time.time < inv.at || !b.enabled) continue;
                        b.invocations.Remove(inv);
                        Call(b, inv.method, null);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object o, float delay) {
            destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }

        static void EndOfFrame() {
            DestroyDue();
            if (pendingLevel >= 0) {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadNow(level);
            }
        }

        static void DestroyDue() {
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray()) {
                if (d.Value <= Time.time) { destroyQueue.Remove(d); if (d.Key) DestroyNow(d.Key); }
            }
        }

        internal static void DestroyNow(Object o) {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go != null) {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) Dispose(c);
                go.destroyed = true;
                go.transform.SetParentKeepLocal(null);
                scene.Remove(go);
            } else if (o is Component) {
                // Any component can be destroyed here, including the Transform. Unity refuses to
                // destroy a Transform and logs an error instead.
                Component c = (Component)o;
                Dispose(c);
                c.gameObject.components.Remove(c);
            } else {
                o.destroyed = true;
            }
        }

        static void Dispose(Component c) {
            if (c.awoken && c.gameObject.inScene) {
                if (c is Behaviour && ((Behaviour)c).enabled && c.gameObject.active) Call(c, "OnDisable", null);
                Call(c, "OnDestroy", null);
            }
            if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
            c.destroyed = true;
        }

        /// <summary>Application.LoadLevel: the level is loaded at the end of the frame.</summary>
        internal static void RequestLevel(int level) { pendingLevel = level; }
        internal static bool LevelPending { get { return pendingLevel >= 0; } }

        /// <summary>Destroys the scene's objects but those kept on load, builds the level, then sends OnLevelWasLoaded.</summary>
        public static void LoadNow(int level) {
            foreach (GameObject go in scene.ToArray()) {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
            Application.loadedLevel = level;
            Time.levelLoadTime = Time.time;
            BeginBuild();
            if (SceneBuilder != null) SceneBuilder(level);
            EndBuild();
            // As in the engine, what the level destroyed while waking (a second singleton) is gone before it starts.
            DestroyDue();
            Broadcast("OnLevelWasLoaded", level);
        }

        /// <summary>A fresh start for the host or a test: destroys every object, those kept on load too,
        /// but the bare coroutine runners (an empty MonoBehaviour) that static fields of the code hold.</summary>
        public static void Reset() {
            // As at a program's start, no log callback is registered (nor told of the teardown).
            Application.RegisterLogCallback(null);
            foreach (GameObject go in scene.ToArray()) {
                bool bare = go.components.TrueForAll(c => c is Transform || (c.GetType().BaseType == typeof(MonoBehaviour)
                    && c.GetType().GetMembers(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length == 1));
                if (go.transform.parent == null && !(bare && go.keepOnLoad)) DestroyNow(go);
            }
            destroyQueue.Clear();
            pendingLevel = -1;
            Application.quitRequested = false;
            Time.Reset();
            Input.Reset();
            GUI.Reset();
        }

        internal static Type TypeByName(string name) {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                Type t;
                try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
                catch (ReflectionTypeLoadException) { continue; }
                if (t != null) return t;
            }
            return null;
        }

        internal static T[] TypedArray<T>(Type type, List<Component> list) {
            Array arr = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return (T[])(object)arr;
        }

        // ---- Instantiate ----

        /// <summary>Copies an object tree with its components; references inside the tree point at the copies.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
            if (!(original is Component) && !(original is GameObject)) return original.Copy();
            GameObject srcRoot = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<Component> created = new List<Component>();
            GameObject copy = CloneTree(srcRoot, null, map, created);
            foreach (Component c in created) CopyFields(c, map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            List<Component> copies = created.Select(c => (Component)map[c]).ToList();
            if (deferredAwake != null) deferredAwake.AddRange(copies);
            else foreach (Component c in copies) if (!c.destroyed) Wake(c);
            return original is Component ? map[original] : copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> created) {
            GameObject go = new GameObject(src.name + (parent == null ? "(Clone)" : ""));
            go.tag = src.tag; go.layer = src.layer;
            go.SetActiveFlag(src.active);
            map[src] = go;
            Transform t = go.transform;
            t.SetParentKeepLocal(parent);
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            map[src.transform] = t;
            foreach (Component c in src.components) {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
                created.Add(c);
            }
            foreach (Transform child in src.transform) CloneTree(child.gameObject, t, map, created);
            return go;
        }

        // Copies what Unity serializes (public and [SerializeField] fields) from the source component.
        static void CopyFields(Component src, Dictionary<Object, Object> map) {
            Component dst = (Component)map[src];
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!Serialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
            if (src is Behaviour) ((Behaviour)dst).SetEnabledFlag(((Behaviour)src).enabled);
        }

        static bool Serialized(FieldInfo f) {
            if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
            if (v == null || depth > 8) return v;
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            // Every struct is copied by value here, whether or not its type is marked
            // serializable. Unity's Instantiate copies a custom struct field only when the struct
            // is serializable, and otherwise leaves the copy's field as the new instance sets it.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (t.IsArray) {
                Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                IList a = (IList)v, n = (IList)Activator.CreateInstance(t);
                foreach (object e in a) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null && !(v is Delegate)) {
                object n = Activator.CreateInstance(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            // Other references, such as dictionaries, delegates or classes not marked
            // serializable, are passed on as the same instance, so the copy shares them with the
            // original. Unity does not serialize such fields, so its Instantiate leaves them as
            // the new instance sets them.
            return v;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object> {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return o.GetInstanceID(); }
        }
    }
}
