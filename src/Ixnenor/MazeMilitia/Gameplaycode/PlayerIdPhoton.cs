/*
 * Networks a player's identity: the view id, avatar name, FbId, player id and display name. The
 * owner sends each with PhotonTargets.AllBuffered, so Photon keeps the RPC in the room and replays
 * it to clients who join later. Non-owning copies forward each value to the Mediator. The display
 * name works differently: the master client may also send it, and every copy, the owner included,
 * forwards it. Ownership is cached from photonView.isMine in Start.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Photon;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerIdPhoton : Photon.PunBehaviour, IPlayerIdParticipant
    {
        #region IPlayerIdParticipant implementation
        /// <summary>
        /// The id is the Photon view id, so it is the same on every client for this player object.
        /// </summary>
        public int Id {
            get { return photonView.viewID; }
        }

        public PlayerIdMediator Mediator {
            get;
            set;
        }
        public bool IsAI {
            get;
            set;
        }

        public Transform myTransform;

        bool _isLocalPlayer;

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }
        #endregion

        #region IPlayerParticipant implementation

        /// <summary>
        /// True on whichever client is currently the Photon master client, regardless of who owns
        /// this view.
        /// </summary>
        public bool IsServer(){
            return PhotonNetwork.isMasterClient;
        }

        #endregion

        string setPlayerAvatarNameMethodName = "SetReceivedPlayerAvatarName";
        string setPlayerFbIdMethodName = "SetReceivedPlayerFbId";
        string setPlayerIdMethodName = "SetReceivedPlayerId";
        string setPlayerNameMethodName = "SetReceivedPlayerName";

        public void SendPlayerAvatarNameClientMethod(string playerAvatarName){
            if(IsLocalPlayer()){
                photonView.RPC(setPlayerAvatarNameMethodName, PhotonTargets.AllBuffered, playerAvatarName);
            }
        }

        public void SendPlayerColorClientMethod(Color playerColor){}

        public void SendPlayerFbId(string fbId){
            if(IsLocalPlayer()){
                photonView.RPC(setPlayerFbIdMethodName, PhotonTargets.AllBuffered, fbId);
            }
        }

        public void SendPlayerIdClientMethod(int playerId){
            if(IsLocalPlayer()){
                photonView.RPC(setPlayerIdMethodName, PhotonTargets.AllBuffered, playerId);
            }
        }

        /// <summary>
        /// Unlike the other senders, this lets the master client broadcast the name for a player
        /// object it does not own.
        /// </summary>
        public void SendPlayerNameClientMethod(string playerName){
            if(IsLocalPlayer() || IsServer()){
                photonView.RPC(setPlayerNameMethodName, PhotonTargets.AllBuffered, playerName);
            }
        }

        [PunRPC]
        public void SetReceivedPlayerAvatarName(string playerAvatarName){
            if(IsLocalPlayer()){
                return;
            }
            
            Mediator.SetReceivedPlayerAvatarName(playerAvatarName);
        }

        public void SetReceivedPlayerColor(Color playerColor){}

        [PunRPC]
        public void SetReceivedPlayerFbId(string fbId){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.SetReceivedPlayerFbId(fbId);
        }

        [PunRPC]
        public void SetReceivedPlayerId(int playerId){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.SetReceivedPlayerId(playerId);
        }

        /// <summary>
        /// There is no owner check here, so the owner's Mediator also gets the name it sent, and a
        /// name sent by the master client reaches every copy.
        /// </summary>
        [PunRPC]
        public void SetReceivedPlayerName(string playerName){
            Mediator.SetReceivedPlayerName(playerName);
        }

        void Awake(){
            myTransform = transform;
        }

        void Start(){
            _isLocalPlayer = photonView.isMine;
        }
    }
}
