// Stand-in for Unity 3's networking (Network, NetworkView, MasterServer and their data types): one process,
// no transport. RPCs run on the local peer when it is a receiver. Plain C#. Not Unity's RakNet layer.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
    public enum NetworkDisconnection { LostConnection, Disconnected }
    public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }

    public struct NetworkPlayer
    {
        public string guid;
        public string ipAddress;
        public int port;
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) => a.guid == b.guid;
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) => a.guid != b.guid;
        public override bool Equals(object o) => o is NetworkPlayer p && p == this;
        public override int GetHashCode() => (guid ?? "").GetHashCode();
        public override string ToString() => guid;
    }

    public struct NetworkViewID
    {
        public int id;
        public NetworkPlayer owner;
    }

    public struct NetworkMessageInfo { }

    public class HostData
    {
        public string gameType, gameName, comment, ip;
        public int connectedPlayers, playerLimit, port;
    }

    public class NetworkView : Behaviour
    {
        public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
        [System.NonSerialized] public NetworkViewID viewID;
        // A view that was not network-instantiated belongs to the server.
        public NetworkPlayer owner => viewID.id == 0 ? Network.server : viewID.owner;
        public bool isMine => owner == Network.player;

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (!Network.connected) { Debug.LogError("Can't send RPC function since no connection was started."); return; }
            // Only All and AllBuffered run, plus Server when this peer is the server, and they run
            // only locally; the Others modes reach no one, and buffered calls are never replayed
            // to later peers as they are in Unity.
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && Network.isServer) Run(name, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (!Network.connected) { Debug.LogError("Can't send RPC function since no connection was started."); return; }
            if (target == Network.player) Run(name, args);
        }

        void Run(string name, object[] args)
        {
            bool found = false;
            foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList()) found |= Engine.Call(b, name, args);
            if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + this.name + "'");
        }
    }

    public static class Network
    {
        internal static readonly NetworkPlayer server = new NetworkPlayer { guid = "0", ipAddress = "127.0.0.1", port = 0 };
        static int lastViewId;
        public static bool isServer { get; private set; }
        public static bool isClient { get; private set; }
        internal static bool connected => isServer || isClient;
        public static NetworkPlayer player { get; private set; } = server;
        public static NetworkPlayer[] connections = new NetworkPlayer[0];
        public static int maxConnections;
        public static int minimumAllocatableViewIDs;
        public static bool isMessageQueueRunning = true;
        internal static int levelPrefix;

        internal static void Reset()
        {
            isServer = isClient = false;
            player = server;
            connections = new NetworkPlayer[0];
            isMessageQueueRunning = true;
            levelPrefix = lastViewId = maxConnections = 0;
            MasterServer.hosts.Clear();
            MasterServer.polled = new HostData[0];
        }

        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            isServer = true; isClient = false;
            maxConnections = connections;
            player = new NetworkPlayer { guid = "0", ipAddress = "127.0.0.1", port = listenPort };
            Engine.Broadcast("OnServerInitialized");
        }

        public static void Connect(string ip, int remotePort)
        {
            isClient = true; isServer = false;
            // Connecting succeeds at once without contacting ip, whereas Unity connects
            // asynchronously and may call OnFailedToConnect instead.
            player = new NetworkPlayer { guid = "1", ipAddress = "127.0.0.1", port = remotePort };
            connections = new[] { new NetworkPlayer { guid = "0", ipAddress = ip, port = remotePort } };
            Engine.Broadcast("OnConnectedToServer");
        }

        public static void Connect(HostData host) => Connect(host.ip, host.port);

        public static void Disconnect()
        {
            isServer = isClient = false;
            connections = new NetworkPlayer[0];
            Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        /// <summary>
        /// Always false here; Unity checks the machine's addresses.
        /// </summary>
        public static bool HavePublicAddress() => false;
        public static void SetSendingEnabled(int group, bool enabled) { }
        public static void SetLevelPrefix(int prefix) => levelPrefix = prefix;
        /// <summary>
        /// Does nothing here, since no RPCs are buffered.
        /// </summary>
        public static void RemoveRPCs(NetworkPlayer player) { }
        public static void RemoveRPCs(NetworkViewID viewID) { }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            if (!connected) { Debug.LogError("Failed Network.Instantiate because we are not connected."); return null; }
            Object made = Engine.Clone(prefab, position, rotation, copy =>
            {
                foreach (var view in copy.GetComponentsBelow<NetworkView>())
                    view.viewID = new NetworkViewID { id = ++lastViewId, owner = player };
            });
            GameObject go = made as GameObject ?? ((Component)made).gameObject;
            go.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo(), SendMessageOptions.DontRequireReceiver);
            return made;
        }

        public static void Destroy(GameObject go)
        {
            if (go == null) { Debug.LogError("Couldn't destroy game object because it is null"); return; }
            Object.Destroy(go);
        }

        public static void DestroyPlayerObjects(NetworkPlayer owner) =>
            Engine.Live<NetworkView>().Where(v => v.viewID.id != 0 && v.owner == owner).ToList().ForEach(v => Object.Destroy(v.gameObject));
    }

    public static class MasterServer
    {
        internal static readonly List<HostData> hosts = new List<HostData>();
        internal static HostData[] polled = new HostData[0];
        static HostData mine;

        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            // Hosts are kept in this process's memory, not registered with a remote master server
            // as in Unity.
            hosts.Remove(mine);
            mine = new HostData
            {
                gameType = gameTypeName, gameName = gameName, comment = comment, ip = Network.player.ipAddress,
                port = Network.player.port, playerLimit = Network.maxConnections, connectedPlayers = 1 + Network.connections.Length
            };
            hosts.Add(mine);
        }

        public static void UnregisterHost() => hosts.Remove(mine);
        /// <summary>
        /// The list is filled at once here, whereas Unity fills it when the master server replies.
        /// </summary>
        public static void RequestHostList(string gameTypeName) => polled = hosts.Where(h => h.gameType == gameTypeName).ToArray();
        public static HostData[] PollHostList() => polled;
    }
}
