// Stand-in for Unity 3.x's legacy networking (Network, NetworkPlayer, NetworkViewID, RPCMode, the
// [RPC] attribute, NetworkMessageInfo and the network enums): the peers on this machine are joined
// over loopback TCP. What arrives is handed to the game on the main thread at the start of each
// frame (Engine.NetworkStep): RPCs, observed state and the connection messages.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
    public enum NetworkDisconnection { LostConnection = 11, Disconnected = 19 }
    public enum NetworkConnectionError { CreateSocketOrThreadFailure = -2, NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18 }
    public enum NetworkStateSynchronization { Off = 0, ReliableDeltaCompressed = 1, Unreliable = 2 }

    [AttributeUsage(AttributeTargets.Method)] public sealed class RPCAttribute : Attribute { }

    /// <summary>A peer of the game: the server is 0, clients are numbered from 1 as they join.</summary>
    public struct NetworkPlayer {
        internal readonly int index;
        internal NetworkPlayer(int index) { this.index = index; }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(); }
    }

    /// <summary>A NetworkView's identity on every peer: the player that allocated it and a number; the
    /// views of a loaded scene have negative numbers and belong to the server.</summary>
    public struct NetworkViewID {
        internal readonly int owner, id;
        internal NetworkViewID(int owner, int id) { this.owner = owner; this.id = id; }
        public static NetworkViewID unassigned { get { return new NetworkViewID(0, 0); } }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.owner == b.owner && a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return !(a == b); }
        public override bool Equals(object o) { return o is NetworkViewID && (NetworkViewID)o == this; }
        public override int GetHashCode() { return owner * 397 ^ id; }
        public override string ToString() { return "ViewID " + owner + " " + id; }
    }

    public struct NetworkMessageInfo {
        public NetworkPlayer sender { get; private set; }
        public NetworkView networkView { get; private set; }
        internal NetworkMessageInfo(NetworkPlayer sender, NetworkView view) : this() { this.sender = sender; networkView = view; }
    }

    public static class Network {
        enum Tag : byte { Welcome, Refused, Rpc, State, Bye }

        sealed class Peer {
            internal TcpClient tcp;
            internal NetworkPlayer player;
            internal bool joined;
        }

        /// <summary>What a reading thread hands to the main thread: a new connection to this server, a
        /// received message, or (payload null) the end of a connection.</summary>
        sealed class Event {
            internal readonly Peer peer; internal readonly byte[] payload; internal readonly bool accepted;
            internal Event(Peer peer, byte[] payload, bool accepted) { this.peer = peer; this.payload = payload; this.accepted = accepted; }
        }

        /// <summary>An RPC as sent: mode -1 is one player (target); payload is its encoded message.</summary>
        sealed class RpcMessage {
            internal NetworkPlayer sender, target;
            internal NetworkViewID view;
            internal string name;
            internal int mode, group;
            internal object[] args;
            internal byte[] payload;
        }

        const float SendInterval = 1f / 15; // the engine's default send rate, 15 a second
        static readonly ConcurrentQueue<Event> events = new ConcurrentQueue<Event>();
        static readonly List<Peer> peers = new List<Peer>(); // a server's clients, or a client's server
        static readonly List<RpcMessage> buffered = new List<RpcMessage>();
        static TcpListener listener;
        static int lastPlayer, lastViewID;
        static float nextSend;
        internal static int port, maxConnections;
        internal static readonly string guid = Guid.NewGuid().ToString("N");

        static Network() { Engine.NetworkStep = Step; }

        public static NetworkPeerType peerType { get; private set; }
        /// <summary>This peer; -1 while not connected (a choice).</summary>
        public static NetworkPlayer player { get; private set; } = new NetworkPlayer(-1);
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
        /// <summary>While false, what arrives waits in the queue.</summary>
        public static bool isMessageQueueRunning = true;
        public static NetworkPlayer[] connections { get { return peers.Where(p => p.joined).Select(p => p.player).ToArray(); } }

        /// <summary>Only loopback is used, so this machine plainly has no public address.</summary>
        public static bool HavePublicAddress() { return false; }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
            try {
                listener = new TcpListener(IPAddress.Loopback, listenPort);
                listener.Start();
            } catch (SocketException) {
                listener = null;
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            maxConnections = connections;
            port = listenPort;
            lastPlayer = 0;
            peerType = NetworkPeerType.Server;
            player = new NetworkPlayer(0);
            TcpListener l = listener;
            Background(() => {
                try {
                    while (true) {
                        Peer p = new Peer { tcp = l.AcceptTcpClient() };
                        events.Enqueue(new Event(p, null, true));
                        Background(() => Read(p));
                    }
                } catch (Exception) { } // the listener was stopped
            });
            Engine.Broadcast("OnServerInitialized");
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(string IP, int remotePort) {
            Peer server = new Peer { tcp = new TcpClient(), player = new NetworkPlayer(0) };
            peers.Add(server);
            peerType = NetworkPeerType.Connecting;
            Background(() => {
                try {
                    server.tcp.Connect(IP, remotePort);
                } catch (Exception) {
                    events.Enqueue(new Event(server, null, false));
                    return;
                }
                Read(server);
            });
            return NetworkConnectionError.NoError;
        }

        /// <summary>Connects to a game the master server lists.</summary>
        public static NetworkConnectionError Connect(string GUID) { return Connect("127.0.0.1", MasterServer.PortOf(GUID)); }

        public static void Disconnect() {
            bool connected = isServer || isClient;
            // A stopped server leaves the master server's list (a choice: nobody could join it).
            if (isServer) MasterServer.UnregisterHost();
            foreach (Peer p in peers) if (p.joined) Send(p, Pack(Tag.Bye, w => { }));
            End(connected ? "OnDisconnectedFromServer" : null, NetworkDisconnection.Disconnected);
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) {
            if (isClient) { Disconnect(); return; } // a client's one connection is the server
            Peer p = peers.Find(x => x.player == target);
            if (p == null) return;
            if (sendDisconnectionNotification) Send(p, Pack(Tag.Bye, w => { }));
            Left(p);
        }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID(player.index, ++lastViewID); }

        /// <summary>Buffered RPCs live on the server: these drop them there.</summary>
        public static void RemoveRPCs(NetworkPlayer playerToRemove) { buffered.RemoveAll(m => m.sender == playerToRemove); }
        public static void RemoveRPCsInGroup(int group) { buffered.RemoveAll(m => m.group == group); }

        /// <summary>NetworkView.RPC: mode -1 sends to the target player only.</summary>
        internal static void SendRPC(NetworkView view, string name, int mode, NetworkPlayer target, object[] args) {
            if ((!isServer && !isClient) || view.viewID == NetworkViewID.unassigned) {
                Debug.LogError("Can't send RPC " + name + ": no connection or no view ID");
                return;
            }
            RpcMessage m = new RpcMessage { sender = player, target = target, view = view.viewID, name = name, mode = mode, group = view.group, args = args };
            m.payload = Pack(Tag.Rpc, w => {
                w.Write(m.sender.index); w.Write(m.target.index); Write(w, m.view);
                w.Write(name); w.Write(mode); w.Write(m.group); WriteValues(w, args);
            });
            bool toSelf = mode < 0 && target == player;
            if (isServer) Relay(m, null);
            else if (!toSelf) Send(peers[0], m.payload);
            if (toSelf || mode == (int)RPCMode.All || mode == (int)RPCMode.AllBuffered || (mode == (int)RPCMode.Server && isServer)) Execute(m);
        }

        /// <summary>The server passes an RPC on to the clients it is for (but the one it came from) and
        /// keeps the buffered ones for players who join later.</summary>
        static void Relay(RpcMessage m, Peer from) {
            if (m.mode == (int)RPCMode.OthersBuffered || m.mode == (int)RPCMode.AllBuffered) buffered.Add(m);
            foreach (Peer p in peers) {
                if (p != from && p.joined && (m.mode < 0 ? p.player == m.target : m.mode != (int)RPCMode.Server)) Send(p, m.payload);
            }
        }

        /// <summary>Runs the RPC on every script of the view's object that has the method.</summary>
        static void Execute(RpcMessage m) {
            NetworkView view = NetworkView.Find(m.view);
            if (view == null) {
                Debug.LogError("RPC " + m.name + ": no NetworkView has " + m.view);
                return;
            }
            bool found = false;
            foreach (MonoBehaviour b in view.GetComponents<MonoBehaviour>()) found |= Invoke(b, m.name, m.args, new NetworkMessageInfo(m.sender, view));
            if (!found) Debug.LogError("RPC call failed because the function '" + m.name + "' does not exist on " + view.name);
        }

        /// <summary>Calls the method of that name whose parameters take the arguments (and, if it has one
        /// more, the message info); a coroutine is started.</summary>
        static bool Invoke(MonoBehaviour b, string name, object[] args, NetworkMessageInfo info) {
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    ParameterInfo[] ps = method.GetParameters();
                    bool withInfo = ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(NetworkMessageInfo);
                    if (method.Name != name || (ps.Length != args.Length && !withInfo)) continue;
                    if (Enumerable.Range(0, args.Length).Any(i => !ps[i].ParameterType.IsInstanceOfType(args[i]))) continue;
                    object result = null;
                    try {
                        result = method.Invoke(b, withInfo ? args.Concat(new object[] { info }).ToArray() : args);
                    } catch (TargetInvocationException e) {
                        Debug.LogException(e.InnerException);
                    }
                    if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Engine.NetworkStep: hands over what arrived, then sends the observed state at the send rate.</summary>
        static void Step() {
            Event e;
            while (isMessageQueueRunning && events.TryDequeue(out e)) Handle(e);
            if (peers.Exists(p => p.joined) && Time.realtimeSinceStartup >= nextSend) {
                nextSend = Time.realtimeSinceStartup + SendInterval;
                SendState();
            }
        }

        static void Handle(Event e) {
            Peer p = e.peer;
            if (e.accepted) { Accept(p); return; }
            if (!peers.Contains(p)) return; // a connection already ended here
            if (e.payload == null) { Closed(p, NetworkDisconnection.LostConnection); return; }
            BinaryReader r = new BinaryReader(new MemoryStream(e.payload));
            switch ((Tag)r.ReadByte()) {
                case Tag.Welcome:
                    player = new NetworkPlayer(r.ReadInt32());
                    p.joined = true;
                    peerType = NetworkPeerType.Client;
                    Engine.Broadcast("OnConnectedToServer");
                    break;
                case Tag.Refused:
                    End(null, null);
                    Engine.Broadcast("OnFailedToConnect", (NetworkConnectionError)r.ReadInt32());
                    break;
                case Tag.Bye:
                    Closed(p, NetworkDisconnection.Disconnected);
                    break;
                case Tag.Rpc:
                    RpcMessage m = new RpcMessage {
                        sender = new NetworkPlayer(r.ReadInt32()), target = new NetworkPlayer(r.ReadInt32()), view = ReadViewID(r),
                        name = r.ReadString(), mode = r.ReadInt32(), group = r.ReadInt32(), args = ReadValues(r), payload = e.payload
                    };
                    if (isServer) Relay(m, p);
                    if (!isServer || m.mode >= 0 || m.target == player) Execute(m);
                    break;
                case Tag.State:
                    NetworkViewID id = ReadViewID(r);
                    object[] values = ReadValues(r);
                    if (isServer) foreach (Peer q in peers) if (q != p && q.joined) Send(q, e.payload);
                    NetworkView view = NetworkView.Find(id);
                    MonoBehaviour observed = view == null ? null : view.observed as MonoBehaviour;
                    if (observed != null)
                        Invoke(observed, "OnSerializeNetworkView", new object[] { new BitStream(false, values.ToList()) }, new NetworkMessageInfo(new NetworkPlayer(id.owner), view));
                    break;
            }
        }

        /// <summary>A new client: it gets its number and the buffered RPCs, unless the server is full.</summary>
        static void Accept(Peer p) {
            p.tcp.NoDelay = true;
            if (!isServer) { p.tcp.Close(); return; }
            if (connections.Length >= maxConnections) {
                Send(p, Pack(Tag.Refused, w => w.Write((int)NetworkConnectionError.TooManyConnectedPlayers)));
                p.tcp.Close();
                return;
            }
            p.player = new NetworkPlayer(++lastPlayer);
            p.joined = true;
            peers.Add(p);
            Send(p, Pack(Tag.Welcome, w => w.Write(p.player.index)));
            foreach (RpcMessage m in buffered) Send(p, m.payload);
            MasterServer.Refresh();
            Engine.Broadcast("OnPlayerConnected", p.player);
        }

        /// <summary>A connection ended: a client left the server, the server went, or connecting failed.</summary>
        static void Closed(Peer p, NetworkDisconnection reason) {
            if (isServer) {
                Left(p);
            } else if (isClient) {
                End("OnDisconnectedFromServer", reason);
            } else {
                End(null, null);
                Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
            }
        }

        static void Left(Peer p) {
            p.tcp.Close();
            peers.Remove(p);
            MasterServer.Refresh();
            Engine.Broadcast("OnPlayerDisconnected", p.player);
        }

        /// <summary>Ends the session. The message goes out before peerType changes, so that a server's
        /// OnDisconnectedFromServer still sees isServer, as in the engine.</summary>
        static void End(string message, object arg) {
            foreach (Peer p in peers) p.tcp.Close();
            peers.Clear();
            buffered.Clear();
            if (listener != null) listener.Stop();
            listener = null;
            if (message != null) Engine.Broadcast(message, arg);
            peerType = NetworkPeerType.Disconnected;
            player = new NetworkPlayer(-1);
        }

        /// <summary>The owner of an observed view writes its state; the server passes a client's on.</summary>
        static void SendState() {
            foreach (NetworkView v in NetworkView.All()) {
                MonoBehaviour observed = v.observed as MonoBehaviour;
                if (observed == null || v.stateSynchronization == NetworkStateSynchronization.Off) continue;
                if (v.viewID == NetworkViewID.unassigned || v.viewID.owner != player.index) continue;
                BitStream stream = new BitStream(true, new List<object>());
                Invoke(observed, "OnSerializeNetworkView", new object[] { stream }, new NetworkMessageInfo(player, v));
                byte[] payload = Pack(Tag.State, w => { Write(w, v.viewID); WriteValues(w, stream.values); });
                foreach (Peer p in peers) if (p.joined) Send(p, payload);
            }
        }

        // ---- the wire: each message is its length, then a tag and the fields ----

        static void Background(ThreadStart work) { new Thread(work) { IsBackground = true }.Start(); }

        static void Read(Peer p) {
            try {
                p.tcp.NoDelay = true;
                BinaryReader r = new BinaryReader(p.tcp.GetStream());
                while (true) {
                    int n = r.ReadInt32();
                    byte[] payload = r.ReadBytes(n);
                    if (payload.Length < n) break;
                    events.Enqueue(new Event(p, payload, false));
                }
            } catch (Exception) { } // the connection ended
            events.Enqueue(new Event(p, null, false));
        }

        static void Send(Peer p, byte[] payload) {
            byte[] bytes = new byte[payload.Length + 4];
            BitConverter.GetBytes(payload.Length).CopyTo(bytes, 0);
            payload.CopyTo(bytes, 4);
            try {
                p.tcp.GetStream().Write(bytes, 0, bytes.Length);
            } catch (IOException) { // the reading thread reports the lost connection
            } catch (InvalidOperationException) { } // the same, once the socket knows it is no longer connected
        }

        static byte[] Pack(Tag tag, Action<BinaryWriter> fields) {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((byte)tag);
            fields(w);
            w.Flush();
            return ms.ToArray();
        }

        static void Write(BinaryWriter w, NetworkViewID id) { w.Write(id.owner); w.Write(id.id); }
        static NetworkViewID ReadViewID(BinaryReader r) { return new NetworkViewID(r.ReadInt32(), r.ReadInt32()); }

        /// <summary>The values an RPC or a BitStream carries: int, float, string, bool, Vector3,
        /// Quaternion, NetworkViewID, NetworkPlayer.</summary>
        static void WriteValues(BinaryWriter w, IList<object> values) {
            w.Write(values.Count);
            foreach (object v in values) {
                if (v is int) { w.Write((byte)0); w.Write((int)v); }
                else if (v is float) { w.Write((byte)1); w.Write((float)v); }
                else if (v is string) { w.Write((byte)2); w.Write((string)v); }
                else if (v is bool) { w.Write((byte)3); w.Write((bool)v); }
                else if (v is Vector3) { Vector3 a = (Vector3)v; w.Write((byte)4); w.Write(a.x); w.Write(a.y); w.Write(a.z); }
                else if (v is Quaternion) { Quaternion q = (Quaternion)v; w.Write((byte)5); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
                else if (v is NetworkViewID) { w.Write((byte)6); Write(w, (NetworkViewID)v); }
                else if (v is NetworkPlayer) { w.Write((byte)7); w.Write(((NetworkPlayer)v).index); }
                else throw new ArgumentException("An RPC cannot carry " + (v == null ? "null" : v.GetType().Name));
            }
        }

        static object[] ReadValues(BinaryReader r) {
            object[] values = new object[r.ReadInt32()];
            for (int i = 0; i < values.Length; i++) {
                switch (r.ReadByte()) {
                    case 0: values[i] = r.ReadInt32(); break;
                    case 1: values[i] = r.ReadSingle(); break;
                    case 2: values[i] = r.ReadString(); break;
                    case 3: values[i] = r.ReadBoolean(); break;
                    case 4: values[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
                    case 5: values[i] = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
                    case 6: values[i] = ReadViewID(r); break;
                    default: values[i] = new NetworkPlayer(r.ReadInt32()); break;
                }
            }
            return values;
        }
    }
}
