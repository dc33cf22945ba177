/*
 * Relays named game-event counts between copies of a networked player. The owning client
 * broadcasts a count to every client with a Photon RPC, and each non-owning copy passes it to its
 * Mediator.
 */
using Photon;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class GamePlayEventSyncPhoton : Photon.PunBehaviour, IGamePlayEventSyncParticipant
{
    #region IGamePlayEventSyncParticipant implementation
    public GamePlayEventSyncMediator Mediator {
        get; set;
    }
    public bool IsAI{
        get;set;
    }

    public bool IsLocalPlayer(){
        return photonView.isMine;
    }
    #endregion


    /// <summary>
    /// Must equal the RPC method name below, because Photon finds the receiving method by this
    /// string.
    /// </summary>
    string receiveEventMethod = "ReceiveGameEventCount";
    [PunRPC]
    public void ReceiveGameEventCount(string eventName, int count){
        if(IsLocalPlayer()){
            return;
        }

        Mediator.ReceiveGameEventCount(eventName, count);
    }

    public void SendGameEventCount(string eventName, int count){
        if(IsLocalPlayer()){
            photonView.RPC(receiveEventMethod, PhotonTargets.All, eventName, count);
        }
    }   
}
