/*
 * Networks one player's launcher shooting. The owning client broadcasts fire info, bullet spawn
 * position and rotation, and hit counts as Photon RPCs, and every other client's copy hands them
 * to its Mediator. Ownership is read from photonView.isMine once, in Start. Until Start has run,
 * IsLocalPlayer is false, so Send methods do nothing and incoming RPCs are forwarded.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class BasicLauncherShooterPhoton : Photon.PunBehaviour, IBasicLauncherShooterParticipant
    {
        #region IBasicLauncherShooterParticipant implementation
        public Transform myTransform;

        bool _isLocalPlayer;

        public BasicLauncherShooterMediator Mediator {
            get;
            set;
        }

        public bool IsAI {
            get;
            set;
        }
        #endregion

        #region IPlayerParticipant implementation
        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }
        #endregion

        /// <summary>
        /// These strings must equal the [PunRPC] method names below, since Photon finds the
        /// receiver by name.
        /// </summary>
        string onReceiveBulletHitMethodName = "OnReceiveBulletHit";
        string onSyncBulletMethodName = "OnSyncBulletDirectionAndPositionListener";
        string fireSendMethodName = "OnSendFireInfoListener";

        [PunRPC]
        public void OnSendFireInfoListener(int tId, byte aNo){
            // PhotonTargets.All also delivers the RPC back to the sender, so the owner drops its
            // own echo here and only remote copies reach the Mediator.
            if(((IPlayerParticipant)this).IsLocalPlayer()){
                return;
            }
            ((IBasicLauncherShooterParticipant)this).Mediator.OnSendFireInfoListener(tId,aNo);
        }

        [PunRPC]
        public void OnSyncBulletDirectionAndPositionListener(Vector3 bop, Quaternion bd){
            if(((IPlayerParticipant)this).IsLocalPlayer()){
                return;
            }
            ((IBasicLauncherShooterParticipant)this).Mediator.OnSyncBulletDirectionAndPositionListener(bop,bd);
        }

        [PunRPC]
        public void OnReceiveBulletHit(int tId, byte hitCount){
            if(((IPlayerParticipant)this).IsLocalPlayer()){
                return;
            }

            ((IBasicLauncherShooterParticipant)this).Mediator.OnReceiveBulletHit(tId, hitCount);
        }

        /// <summary>
        /// Only the owning copy sends; on any other copy the call does nothing.
        /// </summary>
        public void SendBulletHit(int tId, byte hitCount){
            if(((IPlayerParticipant)this).IsLocalPlayer()){
                photonView.RPC(onReceiveBulletHitMethodName, PhotonTargets.All, tId, hitCount);
            }
        }

        public void SendBulletDirectionAndPosition(Vector3 bop, Quaternion bd){
            if(((IPlayerParticipant)this).IsLocalPlayer()){
                photonView.RPC(onSyncBulletMethodName, PhotonTargets.All, bop, bd);
            }
        }

        public void SendFireInfo(int tId, byte aNo){
            if(((IPlayerParticipant)this).IsLocalPlayer()){
                photonView.RPC(fireSendMethodName, PhotonTargets.All, tId,aNo);
            }
        }

        void Awake(){
            myTransform = transform;
        }

        /// <summary>
        /// This is the only place the flag is assigned, so ownership is fixed from here on.
        /// </summary>
        void Start(){
            _isLocalPlayer = photonView.isMine;
        }

    }
}
