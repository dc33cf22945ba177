/*
 * Carries the pro pack status across the network for one player. The owner broadcasts it as a
 * Photon RPC to all clients, and non-owning copies forward it to the Mediator. Ownership is cached
 * from photonView.isMine in Start.
 */
using UnityEngine;
using UnityEngine.UI;

using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

public class PropackEffectorPhoton : Photon.PunBehaviour, IPropackEffectParticipant
{
    #region IPropackEffectParticipant implementation

    public PropackEffectorMediator Mediator {
        get;
        set;
    }

    public bool IsAI{
        get;
        set;
    }

    bool _isLocalPlayer;

    public bool IsLocalPlayer()
    {
        return _isLocalPlayer;
    }
    #endregion

    string receivePropackStatusMethodName = "ReceivePropackStatus";

    [PunRPC]
    public void ReceivePropackStatus(bool enabled){
        // The owner receives its own broadcast too and drops it here.
        if(((IPlayerParticipant)this).IsLocalPlayer()){
            return;
        }

        ((IPropackEffectParticipant)this).Mediator.ReceivePropackStatus(enabled);
    }

    public void SendPropackStatus(bool enabled){
        SendPropackStatusMethod(enabled);
    }

    /// <summary>
    /// Sends nothing unless this copy owns the view.
    /// </summary>
    void SendPropackStatusMethod(bool enabledPropack)
    {
        if(((IPlayerParticipant)this).IsLocalPlayer()){
            photonView.RPC(receivePropackStatusMethodName, PhotonTargets.All, enabledPropack);
        }
    }

    void Start(){
        _isLocalPlayer = photonView.isMine;
    }
}
