using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

/// <summary>
/// The game's Photon room side: whether the match is a quick join, the name of the room this
/// client is in, and the move to another room once a quick-join room has played its rounds.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    public static NetworkManager Instance;
    public bool IsQuickJoin;
    public string Roomname;
    /// <summary>How many players a room made by JoinAnotherRoom takes.</summary>
    public byte maxPlayersInRoom = 10;

    private string _leftRoomname;

    void Awake()
    {
        Utility.InitializeSingleton(ref Instance, this, true);
    }

    /// <summary>
    /// Leaves the room. Back on the master server, an open room other than the one left is
    /// joined, or a new one made when there is none.
    /// </summary>
    public void JoinAnotherRoom()
    {
        _leftRoomname = PhotonNetwork.room.Name;
        PhotonNetwork.LeaveRoom();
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
        JoinRoomOtherThanTheLeftOne();
    }

    void OnConnectedToMaster()
    {
        JoinRoomOtherThanTheLeftOne();
    }

    void JoinRoomOtherThanTheLeftOne()
    {
        if (_leftRoomname == null)
        {
            return;
        }
        string left = _leftRoomname;
        _leftRoomname = null;
        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            if (room.Name != left && room.IsOpen && (room.MaxPlayers == 0 || room.PlayerCount < room.MaxPlayers))
            {
                PhotonNetwork.JoinRoom(room.Name);
                return;
            }
        }
        PhotonNetwork.CreateRoom(GameModeManager.Instance.GameMode + "_" + System.Guid.NewGuid().ToString("N"), new RoomOptions { MaxPlayers = maxPlayersInRoom }, null);
    }

    void OnJoinedRoom()
    {
        Roomname = PhotonNetwork.room.Name;
    }

    void OnLeftRoom()
    {
        Roomname = null;
    }
}
