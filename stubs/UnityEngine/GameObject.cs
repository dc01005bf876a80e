// Stand-in for the Unity engine's GameObject (Unity 3.x API: `active` is the object's own flag).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed partial class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab, keepOnLoad, inScene;
        bool _active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types) {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.Register(this);
            foreach (Type t in types) AddComponent(t);
        }

        public bool active {
            get { return _active; }
            set {
                if (_active == value) return;
                _active = value;
                Engine.ActiveChanged(this);
            }
        }
        internal void SetActiveFlag(bool value) { _active = value; }
        public void SetActiveRecursively(bool state) {
            active = state;
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
        }
        /// <summary>
        /// This is a plain string comparison, so an unknown tag simply gives false. Unity logs an
        /// error when the tag is not defined in the tag manager.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public Component AddComponent(Type type) {
            // As in the engine, the bare MonoBehaviour is refused: an error is logged and nothing added.
            if (type == typeof(MonoBehaviour)) { Debug.LogError("AddComponent asking for invalid type"); return null; }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// A class name that matches no Component type makes TypeByName return null, and
        /// AddComponent then throws from Activator.CreateInstance. Unity logs an error and returns
        /// null instead.
        /// </summary>
        public Component AddComponent(string className) { return AddComponent(Engine.TypeByName(className)); }

        public Component GetComponent(Type type) {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string className) {
            Type t = Engine.TypeByName(className);
            return t == null ? null : GetComponent(t);
        }
        public Component[] GetComponents(Type type) {
            List<Component> list = new List<Component>();
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            return Engine.TypedArray<Component>(type, list);
        }
        public T[] GetComponents<T>() { return (T[])(object)GetComponents(typeof(T)); }

        public Component GetComponentInChildren(Type type) {
            Component[] all = GetComponentsInChildren(type);
            return all.Length > 0 ? all[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
            List<Component> list = new List<Component>();
            Collect(type, includeInactive, list);
            return Engine.TypedArray<Component>(type, list);
        }
        void Collect(Type type, bool includeInactive, List<Component> list) {
            if (!active && !includeInactive) return;
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            foreach (Transform child in transform) child.gameObject.Collect(type, includeInactive, list);
        }
        public T[] GetComponentsInChildren<T>() { return (T[])(object)GetComponentsInChildren(typeof(T)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return (T[])(object)GetComponentsInChildren(typeof(T), includeInactive); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            bool received = false;
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
            if (!active) return;
            SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transform) child.gameObject.BroadcastMessage(methodName, value, options);
        }

        /// <summary>An active object by name, or by a path of names from a root ("a/b").</summary>
        public static GameObject Find(string name) {
            if (name.Contains("/")) {
                string path = name.TrimStart('/');
                string rootName = path.Split('/')[0];
                foreach (GameObject go in Engine.SceneObjects()) {
                    if (go.transform.parent == null && go.name == rootName && go.active) {
                        Transform t = path.Length == rootName.Length ? go.transform : go.transform.Find(path.Substring(rootName.Length + 1));
                        if (t != null && t.gameObject.active) return t.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in Engine.SceneObjects()) if (go.active && go.name == name) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// Any tag string is accepted here, and an unknown one just finds nothing. Unity throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects()) if (go.active && go.tag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
