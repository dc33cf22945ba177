/*
 * Applies the pro pack to one player. When the pack is on, it activates the replacement objects,
 * hides the removable ones and, for the local player, sets kevlar health to 100 and adds the
 * Landmine layer to both cameras. Every status change goes through PropackStatusChanged, which
 * stores the flag, broadcasts it through the Mediator when the player is local, and reapplies the
 * effect. IsLocalPlayer asks the Mediator, so the Mediator must be set before any of these paths
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PropackEffector : MonoBehaviour, IPropackEffectParticipant
    {
        [SerializeField]
        bool _isAi;

        #region IPropackEffectParticipant implementation
        public PropackEffectorMediator Mediator {
            get; set;
        }

        public bool IsAI{
            get{return _isAi;}
            set{ _isAi = value; }
        }
        #endregion
        /// <summary>
        /// Raised from EnableLandmineVisibility with the visibility just applied, even when it has
        /// not changed.
        /// </summary>
        public System.Action<bool> landmineVisibilityChanged;

        void OnLandmineVisibilityChanged(bool landmineVisible)
        {
            if (landmineVisibilityChanged != null)
            {
                landmineVisibilityChanged(landmineVisible);
            }
        }

        bool _isPropackPurchased;

        public PlayerManager player;
        public List<GameObject> propackReplacementObjects = new List<GameObject>();
        public List<GameObject> propackRemovableObjects = new List<GameObject>();

        public bool IsProPackAvailable()
        {
            return _isPropackPurchased;
        }

        public void PropackPurchased(){
            PropackStatusChanged(true);
        }

        /// <summary>
        /// The flag must be stored before ManagePropackEffect runs, because that method reads it
        /// through IsProPackAvailable. On a local player this also broadcasts the new status.
        /// </summary>
        public void PropackStatusChanged(bool isEnabled){
            _isPropackPurchased = isEnabled;
            if(IsLocalPlayer()){
                DebugHelper.Log("save Propack info : "+gameObject.name); 
                SendPropackStatus(isEnabled);
            }
            ManagePropackEffect();
        }

        public  void OnPropackTimerStart(){ //Propack enabled
            PropackStatusChanged(true);
        }

        /// <summary>
        /// If the profile has hasPropackPurchased set, the status stays on when the timer stops;
        /// otherwise it is turned off.
        /// </summary>
        public void OnPropackTimerStop() {      //Propack disabled
            if (!torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
            {
                PropackStatusChanged(false);
            }
        }

        public void SendPropackStatus(bool enabled){
            Mediator.SendPropackStatus(enabled);
        }

        /// <summary>
        /// Resends the status from the profile: on if the pack was purchased or activated.
        /// </summary>
        public void SendPropackStatusAgain(){
            SendPropackStatus(torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased || torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.hasProPackActivated);
        }

        public void ReceivePropackStatus(bool enabled){
            DebugHelper.Log("Receiving Propack Availability : "+gameObject.name);
            PropackStatusChanged(enabled);
        }

        public bool IsLocalPlayer(){
            return Mediator.IsLocalPlayer();
        }

        void EnableLandmineVisibility(bool enable){
            if(enable){
                AddLayerToPlayerVisibility("Landmine");
                OnLandmineVisibilityChanged(true);
            }else{
                RemoveLayerFromPlayerVisibility("Landmine");
                OnLandmineVisibilityChanged(false);
            }
        }

        /// <summary>
        /// The first-person and third-person cameras get the same mask change, so the layer shows
        /// in either view.
        /// </summary>
        void AddLayerToPlayerVisibility(string layerName){
            player.fpsCamera.playerCamera.cullingMask = Utility.AddLayerToMask(player.fpsCamera.playerCamera.cullingMask, layerName);
            player.thirdPersonCamera.playerCamera.cullingMask = Utility.AddLayerToMask(player.thirdPersonCamera.playerCamera.cullingMask, layerName);
        }

        void RemoveLayerFromPlayerVisibility(string layerName){
            player.fpsCamera.playerCamera.cullingMask = Utility.RemoveLayerFromMask(player.fpsCamera.playerCamera.cullingMask, layerName);
            player.thirdPersonCamera.playerCamera.cullingMask = Utility.RemoveLayerFromMask(player.thirdPersonCamera.playerCamera.cullingMask, layerName);
        }

        /// <summary>
        /// Object swaps run on every copy, so all clients show the same look. Kevlar and landmine
        /// visibility are applied only on the local player: with the pack on, kevlar is set to 100,
        /// and with it off, to 0.
        /// </summary>
        void ManagePropackEffect(){
            if (IsProPackAvailable()){
                //	Add_ProPack_Decor
                EnablePropackReplacements(true);

                //	Add_ProPack_No_Kevlar
                EnablePropackRemovableObjects(false);
            }
            else{
                EnablePropackReplacements(false);
                EnablePropackRemovableObjects(true);
            }

            if(IsLocalPlayer()){
                player.playerHealth.SetKevlarHealth((byte)(IsProPackAvailable()?100:0));

                EnableLandmineVisibility(IsProPackAvailable());
            }
        }

        void EnablePropackReplacements(bool isEnable){
            for (int i = 0; i < propackReplacementObjects.Count; i++){
                propackReplacementObjects[i].SetActive(isEnable);
            }
        }

        void EnablePropackRemovableObjects(bool isEnable){
            for (int i = 0; i < propackRemovableObjects.Count; i++){
                propackRemovableObjects[i].SetActive(isEnable);
            }
        }

		/// <summary>
		/// Runs only on the local player. It reads the status from the profile, broadcasts it only
		/// when it is on, and applies the effect either way, so an off status is applied locally
		/// without a message.
		/// </summary>
		void CheckPropackStatus()
		{
            if(IsLocalPlayer()){
    			_isPropackPurchased = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.hasProPackActivated || torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased;

                if(_isPropackPurchased){
                    SendPropackStatus(_isPropackPurchased);
                }
			    ManagePropackEffect();
            }
		}

        void Awake()
        {
            PropackEffectorMediator.CreateInstance(this);
        }

        /// <summary>
        /// Hands CheckPropackStatus to InvokeActionCancelOnDestroy with the argument 3, instead of
        /// calling it directly here.
        /// </summary>
        public void Initialization(){
            this.InvokeActionCancelOnDestroy(CheckPropackStatus, 3);
        }
    }
}
