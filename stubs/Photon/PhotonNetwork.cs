// Stand-in for Photon PUN classic's PhotonNetwork: an in-process Photon server with this client as its only real
// player. Connecting and joining succeed; what the server answers arrives in a later frame (Engine.AfterUpdate) as
// PUN's callbacks, sent by name like SendMessage to every active GameObject with a MonoBehaviour (or only to
// SendMonoMessageTargets when set): OnConnectedToMaster or, with autoJoinLobby, OnJoinedLobby and
// OnReceivedRoomListUpdate; OnCreatedRoom, OnJoinedRoom, OnPhotonRandomJoinFailed / OnPhotonCreateRoomFailed /
// OnPhotonJoinRoomFailed (object[] { code, message }), OnLeftRoom, OnDisconnectedFromPhoton, OnMasterClientSwitched,
// OnPhotonPlayerConnected / OnPhotonPlayerDisconnected (PhotonPlayer), OnPhotonCustomRoomPropertiesChanged
// (Hashtable), OnPhotonPlayerPropertiesChanged (object[] { player, properties }), OnUpdatedFriendList.
// No other player exists unless a test or the host injects one (PhotonRemote.cs): JoinRandomRoom fails unless a
// room was injected; CreateRoom and JoinOrCreateRoom make a room whose only player and master client is this one.
// Instantiate clones a prefab from Resources.Load and gives its views ids owned by this player. Engine.Reset clears
// everything.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    enum State { Disconnected, Connecting, OnMaster, Joining, Joined, Leaving, Disconnecting }

    static State _state;
    static bool _inLobby;
    static PhotonPlayer _local;
    static Room _room;
    static List<Room> _rooms;
    static List<GameObject> _instantiated;
    static HashSet<int> _allocatedViewIds;
    static int _lastViewSubId, _roomCounter;
    static List<KeyValuePair<int, Action>> _queue;
    internal static Dictionary<string, FriendInfo> friendStatus;
    internal static List<PhotonRemote.Rpc> sentRpcs;
    static readonly Dictionary<string, MethodInfo[]> _rpcMethods = new Dictionary<string, MethodInfo[]>();

    static PhotonNetwork()
    {
        Clear();
        Engine.AfterUpdate += Pump;
        Engine.Resetting += Clear;
    }

    static void Clear()
    {
        _state = State.Disconnected;
        _inLobby = false;
        _local = new PhotonPlayer(true, -1, "");
        _room = null;
        _rooms = new List<Room>();
        _instantiated = new List<GameObject>();
        _allocatedViewIds = new HashSet<int>();
        _lastViewSubId = 0;
        _roomCounter = 0;
        _queue = new List<KeyValuePair<int, Action>>();
        friendStatus = new Dictionary<string, FriendInfo>();
        sentRpcs = new List<PhotonRemote.Rpc>();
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

    /// <summary>The answer to the last FindFriends; null before one arrives.</summary>
    public static List<FriendInfo> Friends { get; private set; }

    /// <summary>When set, callbacks go only to these objects; null sends them to every active MonoBehaviour's object.</summary>
    public static HashSet<GameObject> SendMonoMessageTargets { get; set; }

    /// <summary>After connecting or leaving a room, join the lobby (OnJoinedLobby) instead of OnConnectedToMaster.</summary>
    public static bool autoJoinLobby { get; set; }

    // ---------- connection ----------

    public static bool ConnectUsingSettings(string gameVersion)
    {
        return Connect("ConnectUsingSettings()");
    }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        return Connect("ConnectToRegion(" + region + ")");
    }

    static bool Connect(string call)
    {
        if (_state != State.Disconnected)
        {
            Debug.LogWarning(call + " failed. Can only connect while in state 'Disconnected'. Current state: " + _state);
            return false;
        }
        _state = State.Connecting;
        Later(() =>
        {
            if (_state == State.Connecting) ReachMaster();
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

    public static void Disconnect()
    {
        if (_state == State.Disconnected || _state == State.Disconnecting) return;
        _state = State.Disconnecting;
        Later(() =>
        {
            bool wasInRoom = _room != null;
            if (wasInRoom) LeaveCleanup();
            _state = State.Disconnected;
            _inLobby = false;
            if (wasInRoom) Send("OnLeftRoom");
            Send("OnDisconnectedFromPhoton");
        });
    }

    // ---------- matchmaking ----------

    public static bool JoinRandomRoom()
    {
        return JoinRandomRoom(null, 0);
    }

    /// <summary>Joins an open, visible, not full room of the lobby with these property values (and this size, if
    /// not 0); with none, OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!ReadyForMatchmaking("JoinRandomRoom")) return false;
        Hashtable expected = Copy(expectedCustomRoomProperties);
        _state = State.Joining;
        Later(() =>
        {
            if (_state != State.Joining) return;
            Room match = _rooms.Find(r => r.lobby == TypedLobby.Default.Name && r.open && r.visible && !r.IsFull
                && (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers) && HasValues(r.properties, expected));
            if (match == null) Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
            else Enter(match, false);
        });
        return true;
    }

    /// <summary>Creates the room (a generated name when none is given); OnCreatedRoom then OnJoinedRoom.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyForMatchmaking("CreateRoom")) return false;
        string name = string.IsNullOrEmpty(roomName) ? "room-" + (++_roomCounter) : roomName;
        _state = State.Joining;
        Later(() =>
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
        Later(() =>
        {
            if (_state == State.Joining) JoinExisting(FindRoom(roomName));
        });
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinOrCreateRoom failed. A roomname is required. If you don't know one, how will you join?");
            return false;
        }
        if (!ReadyForMatchmaking("JoinOrCreateRoom")) return false;
        _state = State.Joining;
        Later(() =>
        {
            if (_state != State.Joining) return;
            Room existing = FindRoom(roomName);
            if (existing != null) JoinExisting(existing);
            else Enter(NewRoom(roomName, roomOptions, typedLobby), true);
        });
        return true;
    }

    /// <summary>Leaves the room: objects this client instantiated there are destroyed, then OnLeftRoom and the
    /// return to the master server (OnJoinedLobby or OnConnectedToMaster).</summary>
    public static bool LeaveRoom()
    {
        if (_state != State.Joined)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() failed to leave room because this client is not in a room. State: " + _state);
            return false;
        }
        _state = State.Leaving;
        Later(() =>
        {
            if (_state != State.Leaving) return;
            LeaveCleanup();
            Send("OnLeftRoom");
            ReachMaster();
        });
        return true;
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
        Later(() =>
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

    /// <summary>Asks for the status of these users (PhotonRemote.InjectFriend gives it; anyone else is offline);
    /// Friends is filled and OnUpdatedFriendList sent in a later frame. Only on the master server, not in a room.</summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        if (_state != State.OnMaster || friendsToFind == null)
        {
            Debug.LogError("FindFriends failed. Client is not on the master server or no names were given. State: " + _state);
            return false;
        }
        string[] names = (string[])friendsToFind.Clone();
        Later(() =>
        {
            List<FriendInfo> found = new List<FriendInfo>();
            foreach (string name in names)
                found.Add(friendStatus.TryGetValue(name, out FriendInfo known) ? known : new FriendInfo { Name = name });
            Friends = found;
            Send("OnUpdatedFriendList");
        });
        return true;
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

    internal static Room AddRoom(string name, byte maxPlayers, Hashtable customProperties)
    {
        return NewRoom(name, new RoomOptions { MaxPlayers = maxPlayers, CustomRoomProperties = customProperties }, null);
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
        _room.buffered.RemoveAll(rpc => rpc.senderId == me);
        if (_room.players.Count == 0) _rooms.Remove(_room);
        else if (_room.masterId == me) _room.masterId = LowestId(_room);
        foreach (GameObject go in _instantiated) if (go != null) UnityEngine.Object.Destroy(go);
        _instantiated.Clear();
        _room = null;
        _local.id = -1;
    }

    internal static int LowestId(Room r)
    {
        int lowest = 0;
        foreach (PhotonPlayer p in r.players) if (lowest == 0 || p.id < lowest) lowest = p.id;
        return lowest;
    }

    // ---------- players, properties ----------

    /// <summary>The player with that id in the room this client is in; null when none.</summary>
    internal static PhotonPlayer FindPlayer(int id)
    {
        return _room == null || id <= 0 ? null : _room.players.Find(p => p.id == id);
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

    static bool HasValues(Hashtable properties, Hashtable expected)
    {
        foreach (KeyValuePair<object, object> pair in expected)
            if (!Equals(properties[pair.Key], pair.Value)) return false;
        return true;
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
        Later(() =>
        {
            if (inRoom && _room == r) Send("OnPhotonCustomRoomPropertiesChanged", changed);
        });
    }

    /// <summary>Another player's change of the room properties arrives in a later frame.</summary>
    internal static void RemoteRoomProperties(Hashtable changes)
    {
        Later(() =>
        {
            if (!inRoom) return;
            Merge(_room.properties, changes);
            Send("OnPhotonCustomRoomPropertiesChanged", changes);
        });
    }

    internal static void PlayerPropertiesSet(PhotonPlayer p, Hashtable changes)
    {
        if (!inRoom || !_room.players.Contains(p)) return;
        Hashtable changed = Copy(changes);
        Room r = _room;
        Later(() =>
        {
            if (inRoom && _room == r) Send("OnPhotonPlayerPropertiesChanged", p, changed);
        });
    }

    /// <summary>An injected player gets its id now; it joins the current room, announced, in a later frame.</summary>
    internal static PhotonPlayer RemoteJoins(string nickName)
    {
        if (!inRoom) return null;
        Room r = _room;
        PhotonPlayer p = new PhotonPlayer(false, r.nextActorId++, nickName ?? "");
        Later(() =>
        {
            if (!inRoom || _room != r) return;
            r.players.Add(p);
            Send("OnPhotonPlayerConnected", p);
        });
        return p;
    }

    internal static void RemoteLeaves(PhotonPlayer p)
    {
        Later(() =>
        {
            if (!inRoom || !_room.players.Contains(p)) return;
            _room.players.Remove(p);
            _room.buffered.RemoveAll(rpc => rpc.senderId == p.id);
            if (_room.masterId == p.id)
            {
                _room.masterId = LowestId(_room);
                Send("OnMasterClientSwitched", FindPlayer(_room.masterId));
            }
            Send("OnPhotonPlayerDisconnected", p);
        });
    }

    internal static void RoomListChanged()
    {
        Later(() =>
        {
            if (_inLobby && _state == State.OnMaster) Send("OnReceivedRoomListUpdate");
        });
    }

    internal static List<PhotonRemote.Rpc> CurrentBuffer()
    {
        return _room == null ? new List<PhotonRemote.Rpc>() : _room.buffered;
    }

    // ---------- views, RPCs, instantiation ----------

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

    /// <summary>Clones the prefab Resources.Load gives for that name; each of its views gets a new id owned by this
    /// player and the data. Only in a room; the object is destroyed when this client leaves the room.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. State: " + _state);
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
            return null;
        }
        // The ids go on the prefab's views for the copy only, so the clone's Awake already sees its ids.
        int[] kept = new int[views.Length];
        for (int i = 0; i < views.Length; i++)
        {
            kept[i] = views[i].viewID;
            views[i].viewID = AllocateViewID();
            views[i].instantiationData = data;
        }
        GameObject go;
        try
        {
            go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            for (int i = 0; i < views.Length; i++)
            {
                views[i].viewID = kept[i];
                views[i].instantiationData = null;
            }
        }
        _instantiated.Add(go);
        return go;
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
        bool toMe = target != PhotonTargets.Others && (target != PhotonTargets.MasterClient || isMasterClient);
        if (inRoom && (target != PhotonTargets.MasterClient || !isMasterClient))
        {
            PhotonRemote.Rpc sent = new PhotonRemote.Rpc(view.viewID, method, target, (object[])args.Clone(), _local.id);
            sentRpcs.Add(sent);
            if (target == PhotonTargets.AllBuffered) _room.buffered.Add(sent);
        }
        if (toMe) ExecuteRpc(view.viewID, method, args);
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

    /// <summary>Runs in the next frame, after Update: what the server answers.</summary>
    internal static void Later(Action action)
    {
        _queue.Add(new KeyValuePair<int, Action>(Time.frameCount + 1, action));
    }

    static void Pump()
    {
        int now = Time.frameCount;
        while (true)
        {
            int i = _queue.FindIndex(e => e.Key <= now);
            if (i < 0) return;
            Action action = _queue[i].Value;
            _queue.RemoveAt(i);
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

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
