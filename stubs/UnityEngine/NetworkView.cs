// Stand-in for Unity 3.x's NetworkView and BitStream, and the `networkView` shortcut of GameObject and
// Component: the views the networking stand-in (Network.cs) carries RPCs and observed state for.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class NetworkView : Behaviour {
        NetworkViewID id; // not copied by Instantiate: a copy starts unassigned until the code sets it
        public Component observed;
        public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
        public int group;

        /// <summary>As in the engine, a scene view has its ID before any script of the scene wakes.</summary>
        public NetworkViewID viewID { get { if (!awoken) Awake(); return id; } set { id = value; } }

        /// <summary>A view of a loaded scene (not an instantiated copy) gets a scene ID made from the level
        /// and the object's path, so every process that loads the scene gives it the same ID (objects of
        /// one path in one scene share it; Find gives the first).</summary>
        void Awake() {
            if (id != NetworkViewID.unassigned || transform.root.name.EndsWith("(Clone)")) return;
            string path = name;
            for (Transform t = transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            int hash = Application.loadedLevel;
            foreach (char c in path) hash = hash * 31 + c;
            id = new NetworkViewID(0, -(hash & 0x3fffffff) - 1);
        }

        public void RPC(string name, RPCMode mode, params object[] args) { Network.SendRPC(this, name, (int)mode, default(NetworkPlayer), args); }
        public void RPC(string name, NetworkPlayer target, params object[] args) { Network.SendRPC(this, name, -1, target, args); }

        public static NetworkView Find(NetworkViewID viewID) { return All().FirstOrDefault(v => v.id == viewID); }

        internal static IEnumerable<NetworkView> All() {
            return Engine.SceneObjects().SelectMany(go => go.GetComponents<NetworkView>());
        }
    }

    /// <summary>The state OnSerializeNetworkView writes on the view's owner and reads on the other peers.</summary>
    public sealed class BitStream {
        internal readonly List<object> values;
        int next;
        internal BitStream(bool writing, List<object> values) { isWriting = writing; this.values = values; }

        public bool isWriting { get; private set; }
        public void Serialize(ref float value) {
            if (isWriting) values.Add(value);
            else value = (float)values[next++];
        }
    }

    public sealed partial class GameObject {
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
    }

    public partial class Component {
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
    }
}
