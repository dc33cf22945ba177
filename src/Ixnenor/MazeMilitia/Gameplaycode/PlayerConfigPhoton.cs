/*
 * Shares a player's avatar id and equipped-item string with other clients. The owner broadcasts
 * each over a Photon RPC, and non-owning copies pass it to the Mediator. Ownership is cached from
 * photonView.isMine in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using torrelio.ui.mazemilitia;
using Photon;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerConfigPhoton : Photon.PunBehaviour, IPlayerConfigParticipant
    {
        #region IPlayerConfigParticipant implementation

        bool _isLocalPlayer;

        public PlayerConfigMediator Mediator {
            get;
            set;
        }
        public bool IsAI {
            get;
            set;
        }

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }
        #endregion

        string _receivePlayerAvatarIdMethodName = "ReceivePlayerAvatarId";

        [PunRPC]
        public void ReceivePlayerAvatarId(byte playerId){
            // The owner also receives this RPC through PhotonTargets.All; only remote copies
            // forward it.
            if(!IsLocalPlayer()){
                Mediator.ReceivePlayerAvatarId(playerId);
            }
        }

        /// <summary>
        /// Names the RPC that SendEquippedItems calls; it must match ReceiveEquippedItems exactly.
        /// </summary>
        string _receiveEquippedItemsMethodName = "ReceiveEquippedItems";

        public void SendPlayerAvatarId(byte playerId){
            if(IsLocalPlayer()){
                photonView.RPC(_receivePlayerAvatarIdMethodName, PhotonTargets.All, playerId);
            }
        }

        /// <summary>
        /// The item list travels as one string and reaches remote Mediators unchanged.
        /// </summary>
        public void SendEquippedItems(string pItems){
            if(IsLocalPlayer()){
                photonView.RPC(_receiveEquippedItemsMethodName, PhotonTargets.All, pItems);
            }
        }

        [PunRPC]
        public void ReceiveEquippedItems(string pItems){
            if(!IsLocalPlayer()){
                Mediator.ReceiveEquippedItems(pItems);
            }
        }

        void Start(){
            _isLocalPlayer = photonView.isMine;
        }
    }
}
