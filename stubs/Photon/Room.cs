// Stand-in for Photon PUN classic's room types: RoomInfo (a room as the lobby lists it), Room (the room this client
// is in, whose custom properties it can set), RoomOptions and TypedLobby (how a room is created), FriendInfo (a
// friend's status from FindFriends). The rooms live on the in-process server in PhotonNetwork.cs.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
    internal readonly string name;
    internal readonly string lobby;
    internal readonly int maxPlayers;
    internal readonly bool open, visible;
    internal readonly Hashtable properties = new Hashtable();
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

    internal RoomInfo(string name, string lobby, int maxPlayers, bool open, bool visible)
    {
        this.name = name;
        this.lobby = lobby;
        this.maxPlayers = maxPlayers;
        this.open = open;
        this.visible = visible;
    }

    public string Name { get { return name; } }
    public int PlayerCount { get { return players.Count; } }

    /// <summary>0 means no limit.</summary>
    public int MaxPlayers { get { return maxPlayers; } }

    public bool IsOpen { get { return open; } }
    public Hashtable CustomProperties { get { return properties; } }

    internal bool IsFull { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }
}

public class Room : RoomInfo
{
    internal int masterId;
    internal int nextActorId = 1;

    internal Room(string name, string lobby, int maxPlayers, bool open, bool visible)
        : base(name, lobby, maxPlayers, open, visible)
    {
    }

    /// <summary>Merges the properties at once (a null value removes the key); every client in the room, this one
    /// included, then gets OnPhotonCustomRoomPropertiesChanged(Hashtable changed) in a later frame.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        PhotonNetwork.RoomPropertiesSet(this, propertiesToSet);
    }
}

public class RoomOptions
{
    /// <summary>0 means no limit.</summary>
    public byte MaxPlayers;
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public Hashtable CustomRoomProperties;
}

public enum LobbyType : byte
{
    Default = 0
}

public class TypedLobby
{
    /// <summary>The lobby the client is in and where rooms are made when no lobby is named.</summary>
    public static readonly TypedLobby Default = new TypedLobby("", LobbyType.Default);

    public string Name;

    public TypedLobby(string name, LobbyType type)
    {
        Name = name ?? "";
    }
}

public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }

    /// <summary>The room the friend is in; empty when in none.</summary>
    public string Room { get; internal set; } = "";

    public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }
}
