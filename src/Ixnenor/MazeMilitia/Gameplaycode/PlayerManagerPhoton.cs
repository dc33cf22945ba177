/*
 * Networks one player's match state and movement actions: kill, death and headshot counts,
 * respawns, availability, crouching, jumping, climbing and game restarts. The owning client
 * broadcasts each with a Photon RPC to all clients, and non-owning copies forward it to the
 * Mediator while the owner skips its own echo. A restart is different: it goes only to the master
 * client, which calls GameManager. Ownership is copied from photonView.isMine in Start, so every
 * Send method does nothing before that.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerManagerPhoton : Photon.PunBehaviour, IPlayerManagerParticipant
    {
        #region IPlayerManagerParticipant implementation
        public Transform myTransform;

        bool _isLocalPlayer;

        public PlayerManagerMediator Mediator {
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

        public bool IsServer(){
            return PhotonNetwork.player.IsMasterClient;
        }

        #endregion

        /// <summary>
        /// Must equal RespawnPlayerRpc, which Photon looks up by this name.
        /// </summary>
        string respawnRpcMethodName = "RespawnPlayerRpc";
        public void RespawnPlayer(){
            if(IsLocalPlayer()){
                photonView.RPC(respawnRpcMethodName, PhotonTargets.All);
            }
        }

        /// <summary>
        /// This is not an RPC itself. RespawnPlayerRpc calls it on each client, and it returns on
        /// the owner, so only remote copies respawn through the Mediator.
        /// </summary>
        public void RespawnPlayerReceived(){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.RespawnPlayerReceived();
        }


        /// <summary>
        /// Each string names a [PunRPC] method on this class below; renaming either side breaks the
        /// call.
        /// </summary>
        string receiveKillCountMethodName = "ReceiveKillCount";
        string receiveDeathCountMethodName = "ReceiveDeathCount";
        string receiveHeadShotCountMethodName = "ReceiveHeadShotCount";
        string restartGameRpcMethodName = "RestartGameRpc";
        string sendAvailabilityMessageMethod = "ReceivedAvailabilityMessage";
        string crouchingMethod = "CrouchingReceived";
        string jumpMethod = "JumpReceived";
        string climbingMethod = "ClimbingReceived";


        public void SendKillCount(int killCount){
            if(IsLocalPlayer()){
                photonView.RPC(receiveKillCountMethodName, PhotonTargets.All, killCount);
            }
        }

        public void SendDeathCount(int deathCount){
            if(IsLocalPlayer()){
                photonView.RPC(receiveDeathCountMethodName, PhotonTargets.All, deathCount);
            }
        }

        public void SendHeadShotCount(int headshotCount){
            if(IsLocalPlayer()){
                photonView.RPC(receiveHeadShotCountMethodName, PhotonTargets.All, headshotCount);
            }
        }

        /// <summary>
        /// Sent only by the owner, and only to the master client; RestartGameRpc then checks
        /// IsServer before restarting.
        /// </summary>
        public void RestartGame(){
            if(IsLocalPlayer()){
                photonView.RPC(restartGameRpcMethodName, PhotonTargets.MasterClient);
            }
        }

        /// <summary>
        /// Carries no data; remote copies only notify their Mediator that this player sent it.
        /// </summary>
        public void SendAvailabilityMessage(){
            if(IsLocalPlayer()){
                photonView.RPC(sendAvailabilityMessageMethod, PhotonTargets.All);
            }
        }

        [PunRPC]
        public void ReceivedAvailabilityMessage(){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.ReceivedAvailabilityMessage();
        }

        /// <summary>
        /// The start flag is passed through unchanged to remote Mediators through
        /// CrouchingReceived.
        /// </summary>
        public void Crouching(bool start){
            if(IsLocalPlayer()){
                photonView.RPC(crouchingMethod, PhotonTargets.All, start);
            }
        }

        public void Jump() {
            if(IsLocalPlayer()){
                photonView.RPC(jumpMethod, PhotonTargets.All);
            }
        }

        public void Climbing(bool start){
            if(IsLocalPlayer()){
                photonView.RPC(climbingMethod, PhotonTargets.All, start);
            }
        }

        [PunRPC]
        public void CrouchingReceived(bool start){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.CrouchingReceived(start);
        }

        [PunRPC]
        public void JumpReceived(){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.JumpReceived();
        }

        [PunRPC]
        public void ClimbingReceived(bool start){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.ClimbingReceived(start);
        }

        [PunRPC]
        public void RestartGameRpc(){
            // IsServer reads PhotonNetwork.player.IsMasterClient, so only the master client
            // restarts, even if the RPC reaches another client.
            if(IsServer()){
                GameManager.Instance.RpcRestartGame();
            }
        }

        [PunRPC]
        public void RespawnPlayerRpc(){
            // Runs on every client, the owner too; the owner check is inside
            // RespawnPlayerReceived.
            RespawnPlayerReceived();
        }

        /// <summary>
        /// The owner returns early, so its own count is never overwritten by the echo.
        /// </summary>
        [PunRPC]
        public void ReceiveDeathCount(int deathCount){
            if(IsLocalPlayer()){
                return;
            }

            Mediator.ReceiveDeathCount(deathCount);
        }

        [PunRPC]
        public void ReceiveHeadShotCount(int headshotCount){
            if(IsLocalPlayer()){
                return;
            }
            Mediator.ReceiveHeadShotCount(headshotCount);
        }

        [PunRPC]
        public void ReceiveKillCount(int killCount){
            if(IsLocalPlayer()){
                return;
            }
            Mediator.ReceiveKillCount(killCount);
        }//	ReceiveKillCount fn()

        void Awake(){
            myTransform = transform;

        }

        void Start(){
            // Logs ownership and the instance id, then caches ownership; IsLocalPlayer reads only
            // this cached value.
            DebugHelper.Log("Calling Awake from photon Script : "+photonView.isMine+" : "+gameObject.GetInstanceID());
            _isLocalPlayer = photonView.isMine;
        }
    }//	PlayerManagerPhoton
}//	namespace
