// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (coroutines, Invoke,
// messages found by name through Engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public partial class Component : Object {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.tag == t; }
        internal Component CloneShallow() { return (Component)MemberwiseClone(); }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string m) { gameObject.SendMessage(m); }
        public void SendMessage(string m, object v) { gameObject.SendMessage(m, v); }
        public void SendMessage(string m, object v, SendMessageOptions o) { gameObject.SendMessage(m, v, o); }
        public void SendMessage(string m, SendMessageOptions o) { gameObject.SendMessage(m, o); }
        public void BroadcastMessage(string m) { gameObject.BroadcastMessage(m); }
        public void BroadcastMessage(string m, object v) { gameObject.BroadcastMessage(m, v); }
        public void BroadcastMessage(string m, object v, SendMessageOptions o) { gameObject.BroadcastMessage(m, v, o); }
    }

    public class Behaviour : Component {
        bool _enabled = true;
        internal void SetEnabledFlag(bool value) { _enabled = value; }
        public bool enabled {
            get { return _enabled; }
            set {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running coroutine: a stack of iterators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;
        int advancedFrame = -1;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner; stack.Push(routine);
        }

        internal bool Ready() {
            // As in the engine, a coroutine goes on at the earliest in the frame after it yielded.
            if (advancedFrame == Time.frameCount) return false;
            if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
            if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
            if (waitingOn is WWW) return ((WWW)waitingOn).isDone;
            // A yielded null, WaitForEndOfFrame, WaitForFixedUpdate or any other object all resume
            // in the next frame in this stub. Unity resumes WaitForEndOfFrame at the end of the
            // same frame, and WaitForFixedUpdate at the next physics step, which can fall in the
            // same frame.
            return true;
        }

        /// <summary>Runs the iterators until one yields something to wait for, or all end.</summary>
        internal void Advance() {
            waitingOn = null;
            advancedFrame = Time.frameCount;
            while (stack.Count > 0) {
                IEnumerator top = stack.Peek();
                bool more;
                // As in the engine, an exception in a coroutine is logged and ends the coroutine.
                try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator) { stack.Push((IEnumerator)cur); continue; }
                if (cur is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)cur).seconds;
                waitingOn = cur;
                return;
            }
            done = true;
        }
    }

    public class MonoBehaviour : Behaviour {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();
        internal bool started;

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine co = new Coroutine(this, routine);
            co.Advance();
            if (!co.done) coroutines.Add(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value) {
            return StartCoroutine((IEnumerator)Engine.Invoke(this, methodName, value));
        }
        public void StopAllCoroutines() {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) { invocations.Add(new Engine.Invocation(methodName, Time.time + time)); }
        public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
