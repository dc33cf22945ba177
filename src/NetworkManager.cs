using ExitGames.Client.Photon;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

/// <summary>
/// The game's Photon room side: whether the match is a quick join, the name of the room this
/// client is in, joining or making a room of the chosen mode and maze or joining an invitation's
/// room, the match scene once in it, and leaving a quick-join room that has played its rounds
/// for another one. A PunBehaviour, as the match sends PUN's callbacks only to those.
/// </summary>
public class NetworkManager : Photon.PunBehaviour
{
    const string MazeKey = "mz";

    public static NetworkManager Instance;
    public bool IsQuickJoin;
    public string Roomname;
    /// <summary>How many players a room made here takes.</summary>
    public byte maxPlayersInRoom = 10;
    /// <summary>The player object spawned for every player of the room.</summary>
    public GameObject onlinePlayerPrefab;

    private string _leftRoomname;
    private string _invitedRoomname;
    private bool _quickJoinRequested, _createRequested;

    /// <summary>The players in the room, each of whom spawns a player object on joining.</summary>
    public int totalReadyPlayers
    {
        get { return PhotonNetwork.playerList.Length; }
    }

    void Awake()
    {
        Utility.InitializeSingleton(ref Instance, this, true);
    }

    /// <summary>
    /// Leaves a quick-join room that has played its rounds; the match stays on its scoreboard,
    /// and the next quick join passes over the room left for another open room or a new one.
    /// </summary>
    public void JoinAnotherRoom()
    {
        _leftRoomname = PhotonNetwork.room.Name;
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>Quick play: an open room of the chosen mode, or a new one when there is none.</summary>
    public void QuickJoin()
    {
        IsQuickJoin = true;
        _quickJoinRequested = true;
        ReachMaster();
    }

    /// <summary>A new room of the chosen mode and maze, for friends to join.</summary>
    public void CreateRoom()
    {
        IsQuickJoin = false;
        _createRequested = true;
        ReachMaster();
    }

    /// <summary>The room a friend invited the player to.</summary>
    public void JoinInvitedRoom(string roomName)
    {
        IsQuickJoin = false;
        _invitedRoomname = roomName;
        ReachMaster();
    }

    /// <summary>Connects under the player's profile name; the request runs once on the master server.</summary>
    void ReachMaster()
    {
        PhotonNetwork.playerName = DataManager.Instance.Gamedata.playerProfile.playerName;
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectUsingSettings(Application.version);
        }
        else if (!PhotonNetwork.inRoom)
        {
            JoinRequestedRoom();
        }
    }

    /// <summary>The maze chosen for the room: the room's property when in one, else the one it is made with.</summary>
    public void SetRoomProperties()
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { MazeKey, com.ixnenor.mazemilitia.GameManager.Instance.Mazename } });
        }
    }

    /// <summary>The mode of a room: the game names its rooms after their mode ("DeathMatch_..."); null for another name.</summary>
    public string GetGameModeFromRoomName(string roomName)
    {
        foreach (GameMode mode in System.Enum.GetValues(typeof(GameMode)))
        {
            if (roomName.StartsWith(mode + "_"))
            {
                return mode.ToString();
            }
        }
        return null;
    }

    /// <summary>Leaves the room for the master server.</summary>
    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>Leaves the room and the Photon server.</summary>
    public void DisconnectPhoton()
    {
        PhotonNetwork.Disconnect();
    }

    void OnJoinedLobby()
    {
        JoinRequestedRoom();
    }

    void OnConnectedToMaster()
    {
        JoinRequestedRoom();
    }

    void JoinRequestedRoom()
    {
        if (_invitedRoomname != null)
        {
            PhotonNetwork.JoinRoom(_invitedRoomname);
            _invitedRoomname = null;
            return;
        }
        if (!_quickJoinRequested && !_createRequested)
        {
            return;
        }
        string left = _leftRoomname;
        bool quickJoin = _quickJoinRequested;
        _leftRoomname = null;
        _quickJoinRequested = _createRequested = false;
        string mode = GameModeManager.Instance.GameMode.ToString();
        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            if (quickJoin && room.Name != left && GetGameModeFromRoomName(room.Name) == mode && room.IsOpen && (room.MaxPlayers == 0 || room.PlayerCount < room.MaxPlayers))
            {
                PhotonNetwork.JoinRoom(room.Name);
                return;
            }
        }
        Hashtable maze = new Hashtable { { MazeKey, com.ixnenor.mazemilitia.GameManager.Instance.Mazename } };
        PhotonNetwork.CreateRoom(mode + "_" + System.Guid.NewGuid().ToString("N"), new RoomOptions { MaxPlayers = maxPlayersInRoom, CustomRoomProperties = maze }, null);
    }

    /// <summary>
    /// The room's mode (kept as it is for a room not named after one, such as a clan war's) and maze become this
    /// match's, and the match scene loads.
    /// </summary>
    void OnJoinedRoom()
    {
        Roomname = PhotonNetwork.room.Name;
        GameModeManager.Instance.SetGameMode(GetGameModeFromRoomName(Roomname) ?? GameModeManager.Instance.GameMode.ToString());
        ReadMaze(PhotonNetwork.room.CustomProperties);
        Utility.LoadScene(Constants.OnlineMultiPlayerSceneName);
    }

    /// <summary>A player of the room voted for another maze.</summary>
    void OnPhotonCustomRoomPropertiesChanged(Hashtable changed)
    {
        ReadMaze(changed);
    }

    void ReadMaze(Hashtable properties)
    {
        if (properties[MazeKey] != null)
        {
            com.ixnenor.mazemilitia.GameManager.Instance.Mazename = (string)properties[MazeKey];
        }
    }

    /// <summary>The room has a new master client, which takes over spawning and starting the match.</summary>
    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (PhotonPlayerInstantiation.Instance != null)
        {
            PhotonPlayerInstantiation.Instance.MasterClientBadlayo();
        }
    }

    void OnLeftRoom()
    {
        Roomname = null;
    }
}
