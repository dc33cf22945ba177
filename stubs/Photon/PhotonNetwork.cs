// Stand-in for Photon PUN classic's PhotonNetwork: an in-process Photon server with this client as its only real
// player. Joining succeeds; what the server answers arrives in a later frame (Engine.Later) as
// PUN's callbacks, sent by name like SendMessage to every active GameObject with a MonoBehaviour (or only to
// SendMonoMessageTargets when set): OnConnectedToMaster or, with autoJoinLobby, OnJoinedLobby and
// OnReceivedRoomListUpdate; OnCreatedRoom, OnJoinedRoom, OnPhotonCreateRoomFailed / OnPhotonJoinRoomFailed
// (object[] { code, message }), OnLeftRoom, OnDisconnectedFromPhoton, OnMasterClientSwitched, OnPhotonCustomRoomPropertiesChanged (Hashtable).
// Other players are only those a test or the host hands in (OtherPlayerJoins, OtherPlayerLeaves, ReceiveRpc: what
// their clients would send; a leaving player's objects go with it); CreateRoom makes a room whose master client is this
// one. Engine.Reset clears everything.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    enum State { Disconnected, OnMaster, Joining, Joined, Leaving }

    static State _state;
    static bool _inLobby;
    static PhotonPlayer _local;
    static Room _room;
    static List<Room> _rooms;
    static HashSet<int> _allocatedViewIds;
    static int _lastViewSubId, _roomCounter;
    static readonly Dictionary<string, MethodInfo[]> _rpcMethods = new Dictionary<string, MethodInfo[]>();

    static PhotonNetwork()
    {
        Clear();
        Engine.Resetting += Clear;
    }

    static void Clear()
    {
        _state = State.Disconnected;
        _inLobby = false;
        _local = new PhotonPlayer(true, -1, "");
        _room = null;
        _rooms = new List<Room>();
        _allocatedViewIds = new HashSet<int>();
        _lastViewSubId = 0;
        _roomCounter = 0;
        Friends = null;
        SendMonoMessageTargets = null;
        autoJoinLobby = true;
    }

    // ---------- state ----------

    public static bool connected
    {
        get { return _state == State.OnMaster || _state == State.Joining || _state == State.Joined || _state == State.Leaving; }
    }

    public static bool inRoom { get { return _state == State.Joined; } }

    public static bool isMasterClient { get { return inRoom && _room.masterId == _local.id; } }

    /// <summary>The server's clock in seconds, the same for every client in the room: here the game time.</summary>
    public static double time { get { return Time.time; } }

    /// <summary>This client's player.</summary>
    public static PhotonPlayer player { get { return _local; } }

    public static string playerName
    {
        get { return _local.NickName; }
        set { _local.NickName = value; }
    }

    /// <summary>Every player in the room, this one included; empty outside a room.</summary>
    public static PhotonPlayer[] playerList { get { return inRoom ? _room.players.ToArray() : new PhotonPlayer[0]; } }

    public static Room room { get { return inRoom ? _room : null; } }

    /// <summary>The answer to FindFriends, which is not made here: null.</summary>
    public static List<FriendInfo> Friends { get; private set; }

    /// <summary>When set, callbacks go only to these objects; null sends them to every active MonoBehaviour's object.</summary>
    public static HashSet<GameObject> SendMonoMessageTargets { get; set; }

    /// <summary>After connecting or leaving a room, join the lobby (OnJoinedLobby) instead of OnConnectedToMaster.</summary>
    public static bool autoJoinLobby { get; set; }

    // ---------- connection ----------

    /// <summary>Connects to the server: OnJoinedLobby (or OnConnectedToMaster) in a later frame.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (_state != State.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + _state);
            return false;
        }
        _state = State.Joining;
        Engine.Later(() =>
        {
            if (_state == State.Joining) ReachMaster();
        });
        return true;
    }

    static void ReachMaster()
    {
        _state = State.OnMaster;
        if (!autoJoinLobby)
        {
            Send("OnConnectedToMaster");
            return;
        }
        _inLobby = true;
        Send("OnJoinedLobby");
        Send("OnReceivedRoomListUpdate");
    }

    // ---------- matchmaking ----------

    /// <summary>Creates the room (a generated name when none is given); OnCreatedRoom then OnJoinedRoom.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyForMatchmaking("CreateRoom")) return false;
        string name = string.IsNullOrEmpty(roomName) ? "room-" + (++_roomCounter) : roomName;
        _state = State.Joining;
        Engine.Later(() =>
        {
            if (_state != State.Joining) return;
            if (FindRoom(name) != null) Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
            else Enter(NewRoom(name, roomOptions, typedLobby), true);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
            return false;
        }
        if (!ReadyForMatchmaking("JoinRoom")) return false;
        _state = State.Joining;
        Engine.Later(() =>
        {
            if (_state == State.Joining) JoinExisting(FindRoom(roomName));
        });
        return true;
    }

    /// <summary>Leaves the room: OnLeftRoom and the return to the master server (OnJoinedLobby or OnConnectedToMaster).</summary>
    public static bool LeaveRoom()
    {
        if (_state != State.Joined)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() failed to leave room because this client is not in a room. State: " + _state);
            return false;
        }
        _state = State.Leaving;
        Engine.Later(() =>
        {
            if (_state != State.Leaving) return;
            LeaveCleanup();
            Send("OnLeftRoom");
            ReachMaster();
        });
        return true;
    }

    /// <summary>Leaves the room, if in one (OnLeftRoom), and the server: OnDisconnectedFromPhoton.</summary>
    public static void Disconnect()
    {
        if (!connected) return;
        bool wasInRoom = _room != null;
        if (wasInRoom) LeaveCleanup();
        _state = State.Disconnected;
        _inLobby = false;
        Engine.Later(() =>
        {
            if (wasInRoom) Send("OnLeftRoom");
            Send("OnDisconnectedFromPhoton");
        });
    }

    /// <summary>Asks the server to make that player of the room the master client; OnMasterClientSwitched follows.</summary>
    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (!inRoom || masterClientPlayer == null)
        {
            Debug.LogError("Can not SetMasterClient(). Not in room or no player given.");
            return false;
        }
        Room asked = _room;
        Engine.Later(() =>
        {
            if (_room != asked || !inRoom || !asked.players.Contains(masterClientPlayer) || asked.masterId == masterClientPlayer.id) return;
            asked.masterId = masterClientPlayer.id;
            Send("OnMasterClientSwitched", masterClientPlayer);
        });
        return true;
    }

    /// <summary>The visible rooms of the lobby; empty outside the lobby.</summary>
    public static RoomInfo[] GetRoomList()
    {
        List<RoomInfo> list = new List<RoomInfo>();
        if (_inLobby && _state == State.OnMaster)
            foreach (Room r in _rooms) if (r.visible && r.lobby == TypedLobby.Default.Name) list.Add(r);
        return list.ToArray();
    }

    static bool ReadyForMatchmaking(string call)
    {
        if (_state == State.OnMaster) return true;
        Debug.LogError(call + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster. State: " + _state);
        return false;
    }

    static Room NewRoom(string name, RoomOptions options, TypedLobby lobby)
    {
        RoomOptions o = options ?? new RoomOptions();
        Room r = new Room(name, lobby == null ? TypedLobby.Default.Name : lobby.Name, o.MaxPlayers, o.IsOpen, o.IsVisible);
        if (o.CustomRoomProperties != null) Merge(r.properties, o.CustomRoomProperties);
        _rooms.Add(r);
        return r;
    }

    internal static Room FindRoom(string name)
    {
        return _rooms.Find(r => r.name == name);
    }

    static void JoinExisting(Room r)
    {
        if (r == null) Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
        else if (!r.open) Fail("OnPhotonJoinRoomFailed", 32764, "Game closed");
        else if (r.IsFull) Fail("OnPhotonJoinRoomFailed", 32765, "Game full");
        else Enter(r, false);
    }

    static void Fail(string callback, short code, string message)
    {
        _state = State.OnMaster;
        Send(callback, code, message);
    }

    static void Enter(Room r, bool created)
    {
        _room = r;
        _local.id = r.nextActorId++;
        r.players.Add(_local);
        if (FindPlayer(r.masterId) == null) r.masterId = _local.id;
        _state = State.Joined;
        _inLobby = false;
        if (created) Send("OnCreatedRoom");
        Send("OnJoinedRoom");
    }

    static void LeaveCleanup()
    {
        int me = _local.id;
        _room.players.Remove(_local);
        if (_room.players.Count == 0) _rooms.Remove(_room);
        else if (_room.masterId == me) _room.masterId = LowestId(_room);
        _room = null;
        _local.id = -1;
    }

    internal static int LowestId(Room r)
    {
        int lowest = 0;
        foreach (PhotonPlayer p in r.players) if (lowest == 0 || p.id < lowest) lowest = p.id;
        return lowest;
    }

    // ---------- other clients ----------

    /// <summary>
    /// Another client joins the room of that name (the current one when null), making it when it does not exist, as
    /// that client's master, for maxPlayers (0: any number); this client, when in that room, gets OnPhotonPlayerConnected.
    /// Returns the new player.
    /// </summary>
    public static PhotonPlayer OtherPlayerJoins(string nickName, string roomName = null, byte maxPlayers = 0)
    {
        Room r = roomName == null ? _room : FindRoom(roomName) ?? NewRoom(roomName, new RoomOptions { MaxPlayers = maxPlayers }, null);
        if (r == null) throw new InvalidOperationException("no room to join");
        PhotonPlayer other = new PhotonPlayer(false, r.nextActorId++, nickName);
        r.players.Add(other);
        if (FindPlayerIn(r, r.masterId) == null) r.masterId = other.id;
        if (inRoom && r == _room) Send("OnPhotonPlayerConnected", other);
        return other;
    }

    /// <summary>
    /// Another client in this room leaves it: the objects of the views it made (its id * MaxViewIds + n) are destroyed
    /// here, as the server cleans up a leaving player's objects; OnPhotonPlayerDisconnected, and OnMasterClientSwitched
    /// when it was the master.
    /// </summary>
    public static void OtherPlayerLeaves(PhotonPlayer other)
    {
        if (!inRoom || other.IsLocal || !_room.players.Remove(other)) return;
        foreach (GameObject go in Engine.AllGameObjects())
            foreach (PhotonView view in go.GetComponents<PhotonView>())
                if (view.viewID / PhotonView.MaxViewIds == other.id) UnityEngine.Object.Destroy(go);
        Send("OnPhotonPlayerDisconnected", other);
        if (_room.masterId != other.id) return;
        _room.masterId = LowestId(_room);
        Send("OnMasterClientSwitched", FindPlayer(_room.masterId));
    }

    /// <summary>The other player of this room with that nickname; null when none.</summary>
    public static PhotonPlayer OtherPlayer(string nickName)
    {
        return inRoom ? _room.players.Find(p => !p.IsLocal && p.NickName == nickName) : null;
    }

    /// <summary>An RPC that another client sent to All: it runs here on the views with that id.</summary>
    public static void ReceiveRpc(int viewID, string method, params object[] args)
    {
        ExecuteRpc(viewID, method, args);
    }

    // ---------- players, properties ----------

    /// <summary>The player with that id in the room this client is in; null when none.</summary>
    internal static PhotonPlayer FindPlayer(int id)
    {
        return FindPlayerIn(_room, id);
    }

    static PhotonPlayer FindPlayerIn(Room r, int id)
    {
        return r == null || id <= 0 ? null : r.players.Find(p => p.id == id);
    }

    internal static bool IsMasterOfCurrentRoom(PhotonPlayer p)
    {
        return inRoom && _room.masterId == p.id && _room.players.Contains(p);
    }

    internal static void Merge(Hashtable target, Hashtable changes)
    {
        foreach (KeyValuePair<object, object> pair in changes)
        {
            if (pair.Value == null) target.Remove(pair.Key);
            else target[pair.Key] = pair.Value;
        }
    }

    static Hashtable Copy(Hashtable source)
    {
        Hashtable copy = new Hashtable();
        if (source != null) foreach (KeyValuePair<object, object> pair in source) copy[pair.Key] = pair.Value;
        return copy;
    }

    /// <summary>Merges into the current room now; every client gets the change callback in a later frame.</summary>
    internal static void RoomPropertiesSet(Room r, Hashtable changes)
    {
        if (!inRoom || r != _room)
        {
            Debug.LogWarning("Room.SetCustomProperties() ignored: this client is not in room " + r.name);
            return;
        }
        Merge(r.properties, changes);
        Hashtable changed = Copy(changes);
        Engine.Later(() =>
        {
            if (inRoom && _room == r) Send("OnPhotonCustomRoomPropertiesChanged", changed);
        });
    }

    // ---------- views, RPCs ----------

    /// <summary>A new view id owned by this player: player id * 1000 + n.</summary>
    public static int AllocateViewID()
    {
        for (int tries = 0; tries < PhotonView.MaxViewIds - 1; tries++)
        {
            _lastViewSubId = _lastViewSubId % (PhotonView.MaxViewIds - 1) + 1;
            int id = _local.id * PhotonView.MaxViewIds + _lastViewSubId;
            if (_allocatedViewIds.Add(id)) return id;
        }
        Debug.LogError("AllocateViewID() failed. User " + _local.id + " is out of viewIDs. It seems all available are in use.");
        return 0;
    }

    /// <summary>Sends later callbacks only to the active objects that have a component of that type (MonoBehaviour if null).</summary>
    public static void CacheSendMonoMessageTargets(Type type)
    {
        if (type == null) type = typeof(UnityEngine.MonoBehaviour);
        HashSet<GameObject> targets = new HashSet<GameObject>();
        foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
            if (type.IsInstanceOfType(mb)) targets.Add(mb.gameObject);
        SendMonoMessageTargets = targets;
    }

    internal static void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args)
    {
        if (!connected)
        {
            Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode! (RPC " + method + ")");
            return;
        }
        if (view.viewID < 1)
        {
            Debug.LogError("Illegal view ID:" + view.viewID + " method: " + method + " GO:" + view.gameObject.name);
            return;
        }
        if (target != PhotonTargets.Others && (target != PhotonTargets.MasterClient || isMasterClient)) ExecuteRpc(view.viewID, method, args);
    }

    /// <summary>Runs the [PunRPC] method of that name fitting the arguments on every component of the views with that id.</summary>
    internal static void ExecuteRpc(int viewID, string method, object[] args)
    {
        bool viewFound = false, methodFound = false;
        foreach (GameObject go in Engine.AllGameObjects())
        {
            foreach (PhotonView view in go.GetComponents<PhotonView>())
            {
                if (view.viewID != viewID) continue;
                viewFound = true;
                foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>())
                {
                    MethodInfo m = FindRpcMethod(mb.GetType(), method, args);
                    if (m == null) continue;
                    methodFound = true;
                    try { m.Invoke(mb, args); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
                break;
            }
        }
        if (!viewFound) Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewID + " but this PhotonView does not exist!");
        else if (!methodFound)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + method + "\" marked with the [PunRPC] property that takes " + args.Length + " argument(s)");
    }

    static MethodInfo FindRpcMethod(Type type, string name, object[] args)
    {
        string key = type.FullName + ":" + name;
        if (!_rpcMethods.TryGetValue(key, out MethodInfo[] methods))
        {
            List<MethodInfo> found = new List<MethodInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && m.GetCustomAttribute<PunRPC>() != null) found.Add(m);
            methods = found.ToArray();
            _rpcMethods[key] = methods;
        }
        foreach (MethodInfo m in methods) if (Fits(m.GetParameters(), args)) return m;
        return null;
    }

    static bool Fits(ParameterInfo[] parameters, object[] args)
    {
        if (parameters.Length != args.Length) return false;
        for (int i = 0; i < args.Length; i++)
        {
            Type t = parameters[i].ParameterType;
            if (args[i] == null ? t.IsValueType && Nullable.GetUnderlyingType(t) == null : !t.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }

    // ---------- the frame loop and callbacks ----------

    /// <summary>A PUN callback: one argument is passed as it is, several as one object[].</summary>
    static void Send(string callback, params object[] args)
    {
        object value = args.Length == 0 ? null : args.Length == 1 ? args[0] : args;
        List<GameObject> targets = new List<GameObject>();
        if (SendMonoMessageTargets != null) targets.AddRange(SendMonoMessageTargets);
        else
        {
            HashSet<GameObject> seen = new HashSet<GameObject>();
            foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
                if (seen.Add(mb.gameObject)) targets.Add(mb.gameObject);
        }
        foreach (GameObject go in targets)
        {
            if (go == null || !go.activeInHierarchy) continue;
            try { go.SendMessage(callback, value, SendMessageOptions.DontRequireReceiver); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
