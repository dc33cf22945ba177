// Stand-in for Photon PUN classic's PhotonView, PhotonTargets and [PunRPC]: a view's id names one networked object;
// an RPC to All, AllBuffered or (on the master client) MasterClient runs at once, in this process, on the [PunRPC]
// method of that name whose parameters fit the arguments, on every component of the views with that id; Others
// and a remote master reach nobody.
using System;

public enum PhotonTargets
{
    All = 0,
    Others = 1,
    MasterClient = 2,
    AllBuffered = 3
}

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonView : Photon.MonoBehaviour
{
    /// <summary>View ids of a player are player id * MaxViewIds + n; ids below MaxViewIds belong to the scene.</summary>
    internal const int MaxViewIds = 1000;

    int _viewID;

    public int viewID
    {
        get { return _viewID; }
        set { _viewID = value; }
    }

    /// <summary>The player who owns this view (from its id); null for a scene view or an owner not in the room.</summary>
    public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(_viewID / MaxViewIds); } }

    /// <summary>This client controls the view: it owns it, or it is the master client and nobody in the room does.</summary>
    public bool isMine
    {
        get
        {
            int ownerId = _viewID / MaxViewIds;
            if (ownerId != 0 && ownerId == PhotonNetwork.player.ID) return true;
            return owner == null && PhotonNetwork.isMasterClient;
        }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, parameters ?? new object[0]);
    }
}
