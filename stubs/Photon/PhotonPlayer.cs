// Stand-in for Photon PUN classic's PhotonPlayer: this client's player or another one in the room (those come only
// from other clients, handed in by PhotonNetwork.OtherPlayerJoins), with its actor id in the room (-1 outside one) and nickname.
public class PhotonPlayer
{
    readonly bool _isLocal;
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

    public override string ToString()
    {
        return "#" + id.ToString("00") + " '" + NickName + "'";
    }
}
