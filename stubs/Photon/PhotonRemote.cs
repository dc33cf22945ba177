// Stand-in for Photon PUN classic: what the Photon server and the other players would send. No other player exists
// here; a test or the host gives their part through these entry points, and the game gets it in a later frame as
// PUN's callbacks (see PhotonNetwork.cs):
//   InjectRoom(name, maxPlayers, properties, nickNames...)  a room with those players appears on the server (lobby);
//   InjectPlayerJoins(nickName)        another player joins this client's room: OnPhotonPlayerConnected;
//   InjectPlayerLeaves(player)         that player leaves: OnMasterClientSwitched if it was master, then
//                                      OnPhotonPlayerDisconnected;
//   InjectRpc(viewID, method, args...) an RPC from another player reaches the views with that id;
//   InjectRoomProperties(properties)   another player sets room properties: OnPhotonCustomRoomPropertiesChanged;
//   InjectFriend(name, online, room)   the status FindFriends answers for that user.
// SentRpcs lists every RPC this client sent through the server (to other players or a remote master client);
// BufferedRpcs the ones the current room keeps for players who join later.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonRemote
{
    /// <summary>An RPC as the server received it.</summary>
    public sealed class Rpc
    {
        public readonly int ViewID;
        public readonly string Method;
        public readonly PhotonTargets Target;
        public readonly object[] Args;
        internal readonly int senderId;

        internal Rpc(int viewID, string method, PhotonTargets target, object[] args, int senderId)
        {
            ViewID = viewID;
            Method = method;
            Target = target;
            Args = args;
            this.senderId = senderId;
        }
    }

    public static IList<Rpc> SentRpcs { get { return PhotonNetwork.sentRpcs.AsReadOnly(); } }

    public static IList<Rpc> BufferedRpcs { get { return PhotonNetwork.CurrentBuffer().AsReadOnly(); } }

    /// <summary>A room in the default lobby holding these players (ids 1, 2, ...; the first is its master client);
    /// JoinRandomRoom and JoinRoom can then join it. Null if a room of that name exists.</summary>
    public static RoomInfo InjectRoom(string name, byte maxPlayers, Hashtable customProperties, params string[] playerNickNames)
    {
        if (string.IsNullOrEmpty(name) || PhotonNetwork.FindRoom(name) != null)
        {
            Debug.LogError("InjectRoom: a room needs a name not yet in use: " + name);
            return null;
        }
        Room room = PhotonNetwork.AddRoom(name, maxPlayers, customProperties);
        foreach (string nick in playerNickNames ?? new string[0])
            room.players.Add(new PhotonPlayer(false, room.nextActorId++, nick ?? ""));
        room.masterId = PhotonNetwork.LowestId(room);
        PhotonNetwork.RoomListChanged();
        return room;
    }

    /// <summary>Another player joins the room this client is in; null (and nothing happens) outside a room.</summary>
    public static PhotonPlayer InjectPlayerJoins(string nickName)
    {
        PhotonPlayer p = PhotonNetwork.RemoteJoins(nickName);
        if (p == null) Debug.LogWarning("InjectPlayerJoins ignored: this client is not in a room.");
        return p;
    }

    public static void InjectPlayerLeaves(PhotonPlayer player)
    {
        if (player == null || player.IsLocal)
        {
            Debug.LogError("InjectPlayerLeaves: give another player (this client leaves with PhotonNetwork.LeaveRoom).");
            return;
        }
        PhotonNetwork.RemoteLeaves(player);
    }

    public static void InjectRpc(int viewID, string methodName, params object[] args)
    {
        object[] copy = args == null ? new object[0] : (object[])args.Clone();
        PhotonNetwork.Later(() =>
        {
            if (PhotonNetwork.inRoom) PhotonNetwork.ExecuteRpc(viewID, methodName, copy);
            else Debug.LogWarning("InjectRpc " + methodName + " dropped: this client is not in a room.");
        });
    }

    public static void InjectRoomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        Hashtable changes = new Hashtable();
        foreach (KeyValuePair<object, object> pair in propertiesToSet) changes[pair.Key] = pair.Value;
        PhotonNetwork.RemoteRoomProperties(changes);
    }

    /// <summary>What FindFriends will answer for that user; an empty room name means in no room.</summary>
    public static void InjectFriend(string name, bool isOnline, string roomName)
    {
        PhotonNetwork.friendStatus[name] = new FriendInfo { Name = name, IsOnline = isOnline, Room = roomName ?? "" };
    }
}
