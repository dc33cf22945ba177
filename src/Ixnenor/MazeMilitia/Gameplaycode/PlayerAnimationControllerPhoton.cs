/*
 * Mirrors one player's animation to other clients. The owner broadcasts animator triggers and the
 * horizontal and vertical blend values as Photon RPCs, and remote copies apply them through the
 * Mediator. IsLocalPlayer uses a flag copied from photonView.isMine in Start, so nothing is sent
 * before Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;


namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerAnimationControllerPhoton : Photon.PunBehaviour, IPlayerAnimationControllerParticipant
    {
        public PlayerAnimationControllerMediator Mediator { get; set; }
        public bool IsAI { get; set; }

        public Transform myTransform;

        bool _isLocalPlayer;

        /// <summary>
        /// Must equal the name of the ChangeAnimation RPC below; Photon matches RPCs by this
        /// string.
        /// </summary>
        string changeAnimationMethodName = "ChangeAnimation";

        [PunRPC]
        public void ChangeAnimation(string trigger){
            if(IsLocalPlayer()){
                return;         //	If it we don't need this from us
            }

            Mediator.ChangeAnimation(trigger);
        }

        string setParametersMethodName = "SetReceivedAnimationParameterValues";
        [PunRPC]
        public void SetReceivedAnimationParameterValues(float horizontal, float vertical){
            if(IsLocalPlayer()){
                return;
            }
            
            Mediator.SetReceivedAnimationParameterValues(horizontal, vertical);
        }

        public void ChangeAnimationClientMethod(string trigger){
            if(IsLocalPlayer()){
                photonView.RPC(changeAnimationMethodName, PhotonTargets.All, trigger);
            }
        }

        public bool IsLocalPlayer(){
            return _isLocalPlayer;
        }

        /// <summary>
        /// Sends both blend values in one RPC to all clients; the owner ignores its own copy when
        /// it arrives.
        /// </summary>
        public void SendAnimationParametersClientMethod(float horizontal, float vertical){
            if(IsLocalPlayer()){
                photonView.RPC(setParametersMethodName, PhotonTargets.All, horizontal, vertical);
            }
        }

        void Awake(){
            myTransform = transform;
        }

        void Start(){
            // Read once here; the flag stays false until this runs.
            _isLocalPlayer = photonView.isMine;
        }
    }

}
