/*
 * Synchronises a player's health, kevlar health and the id of the last shooter. The owning client
 * broadcasts each value as a Photon RPC to all clients, and non-owning copies pass it on to the
 * Mediator. The owner stays the source of these values and never applies its own echo. Ownership
 * comes from photonView.isMine, copied in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerHealthPhoton : Photon.PunBehaviour, IPlayerHealthParticipant
    {
        #region IPlayerHealthParticipant implementation
        public PlayerHealthMediator Mediator {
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

        string setAmmoShooterMethodName = "SetLastAmmoShooter";
        string setHealthMethodName = "SetHealth";
        string setKevlarHealthMethodName = "SetKevlarHealth";

        /// <summary>
        /// The shooter travels as an int id, and SetLastAmmoShooter receives the same int.
        /// </summary>
        public void SendLastShooterName(int lastAmooShooterId){
            if(IsLocalPlayer()){
                photonView.RPC(setAmmoShooterMethodName, PhotonTargets.All, lastAmooShooterId);
            }
        }

        public void SendPlayerHealthData(float health){
            if(IsLocalPlayer()){
                photonView.RPC(setHealthMethodName, PhotonTargets.All, health);
            }
        }

        public void SendPlayerKevlarHealthData(float health){
            if(IsLocalPlayer()){
                photonView.RPC(setKevlarHealthMethodName, PhotonTargets.All, health);
            }
        }

        /// <summary>
        /// Runs on every client for each SendPlayerHealthData call, including the sender, which
        /// returns early.
        /// </summary>
        [PunRPC]
        public void SetHealth(float health){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.SetHealth(health);
        }

        [PunRPC]
        public void SetKevlarHealth(float health){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.SetKevlarHealth(health);
        }

        [PunRPC]
        public void SetLastAmmoShooter(int lastShooterId){
            if(IsLocalPlayer()){
                return;
            }
            Mediator.SetLastAmmoShooter(lastShooterId);
        }

        /// <summary>
        /// Caches the Transform in Awake, so it is set before Start and before any RPC arrives.
        /// </summary>
        void Awake(){
            myTransform = transform;
        }

        void Start(){
            _isLocalPlayer = photonView.isMine;
        }


    }

}
