// Stand-in for Photon PUN classic's PhotonPlayer: this client's player or another one in the room (those come only
// from PhotonRemote), with its actor id in the room (-1 outside one), nickname and custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    readonly bool _isLocal;
    readonly Hashtable _customProperties = new Hashtable();
    internal int id;

    internal PhotonPlayer(bool isLocal, int actorId, string nickName)
    {
        _isLocal = isLocal;
        id = actorId;
        NickName = nickName;
    }

    public int ID { get { return id; } }

    public string NickName { get; set; }

    public bool IsLocal { get { return _isLocal; } }

    public bool IsMasterClient { get { return PhotonNetwork.IsMasterOfCurrentRoom(this); } }

    public Hashtable CustomProperties { get { return _customProperties; } }

    /// <summary>Merges the properties at once (a null value removes the key); in a room every client, this one
    /// included, then gets OnPhotonPlayerPropertiesChanged(object[] { player, properties }) in a later frame.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        PhotonNetwork.Merge(_customProperties, propertiesToSet);
        PhotonNetwork.PlayerPropertiesSet(this, propertiesToSet);
    }

    public override string ToString()
    {
        return "#" + id.ToString("00") + " '" + NickName + "'";
    }
}
