/*
 * Holds a player's network identity (name, id, colour, avatar name and profile id) and registers
 * the player with the GameManager. Property setters store a value and forward it through the
 * Mediator, while the SetReceived methods called from the server write the backing fields
 * directly. Receiving the name is the key step: it renames the GameObject to UniqueId and
 * registers under that key. For the local player it runs the initialization chain the first time
 * and resends its state three seconds after each later call. UniqueId must stay the same between
 * RegisterToGameManager and UnRegisterFromGameManager, since both use it as the key.
 */
using com.ixnenor.mazemilitia;
using MovementEffects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Player identity displaying views.
    /// </summary>
    public partial class PlayerId : MonoBehaviour, IPlayerIdParticipant {
        public PlayerManager player;

        /// <summary>
        /// Player Profile Pic
        /// </summary>
        private Texture _profilePic;

        /// <summary>
        /// true if player is an AI
        /// </summary>
        [SerializeField]
        private bool _isAi = false;

        private string _playerName = string.Empty;

        private string _playerAvatarName = string.Empty;

        private string _fbId = string.Empty;


        /// <summary>
        /// Set by the first name received for the local player, so later names take the resend
        /// branch instead of initialization.
        /// </summary>
        private bool _isInitializedOnce = false;

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        public System.Action<string, System.Action<Texture>> fbIdSet;

        public System.Action startInitialization;

        public System.Action playerNameReceived;

        public System.Action initializeAgain;

        public PlayerIdMediator Mediator { get;  set; }

        /// <summary>
        /// UniqueId contains complete identity of the player.
        /// </summary>
        public string UniqueId {
            get {
                // The name followed by the Mediator's Id, so "Alpha" and 7 give "Alpha7". It is
                // also the GameObject name and the GameManager key.
                return PlayerName + Id;
            }
        }

        /// <summary>
        /// Name of the player.
        /// </summary>
        public string PlayerName {
            get {
                return _playerName;
            }
            set {
                _playerName = value;
                // Every set also sends the name out. SetReceivedPlayerName writes _playerName
                // directly, so received names are not sent back.
                SendPlayerNameClientMethod(_playerName);
            }
        }

        /// <summary>
        /// Id of the player, For local player, value is assigned at last.
        /// </summary>
        public int Id {
            get {
                // Read from the Mediator on each access, so a Mediator must exist. Awake or
                // SetReceivedPlayerName creates one.
                return Mediator.Id;
            }
        }

        /// <summary>
        /// Color of the player's fog
        /// </summary>
        public Color PlayerColor {
            get {
                return _color;
            }
            set {
                _color = value;
                SendPlayerColorClientMethod(_color);
            }
        }

        //This the getter setter of the avatar name of the player The avatar name is read from the PlayerCustomization.cs .
        public string PlayerAvatarName {
            get {
                return _playerAvatarName;
            }
            set {
                _playerAvatarName = value;
                SendPlayerAvatarNameClientMethod(_playerAvatarName);
            }
        }

        //This the getter setter of the fbid name of the player 
        public string FbId {
            get {
                return _fbId;
            }
            set {
                _fbId = value;
                // An empty value is stored but is not sent and changes no picture.
                if (string.IsNullOrEmpty(_fbId)) {
                    return;
                }
                SendPlayerFbId(_fbId);
                // The local player shows the guest picture for "n" and its own profile picture
                // otherwise. A remote player gets the guest picture only for "n" and is otherwise
                // left unchanged.
                if (IsLocalPlayer()) {
                    if (_fbId == "n" || string.IsNullOrEmpty(_fbId)) {//Set Guest Profile
                        ProfilePic = UserProfileInfo.GuestPicture;
                    }
                    else {//Setting Facebook Profiel Pic
                        ProfilePic = UserProfileInfo.ProfilePicture;
                    }
                }
                else {
                    if (_fbId == "n" || string.IsNullOrEmpty(_fbId)) {
                        ProfilePic = UserProfileInfo.GuestPicture;
                    }
                }
            }
        }

        /// <summary>
        /// Returns profile pic of the player
        /// </summary>
        public Texture ProfilePic {
            get {
                return _profilePic;
            }
            set {
                _profilePic = value;
            }
        }

        private void OnFbIdSet(string fbId, System.Action<Texture> action) {
            if (fbIdSet != null) {
                fbIdSet(fbId,action);
            }
        }

        public void OnStartInitialization() {
            if (startInitialization != null) {
                startInitialization();
            }
        }

        public void OnPlayerNamerReceived() {
            if (playerNameReceived != null) {
                playerNameReceived();
            }
        }

        private void OnInitializeAgain() {
            if (initializeAgain != null) {
                initializeAgain();
            }
        }

        #region Player Events
        
        public void OnPlayerDied()
        {
            enabled = false;
        }

        public void OnGameRestart()
        {
            enabled = true;
        }

        public void OnPlayerSpawned()
        {
            OnGameRestart();
        }
        #endregion

        public bool IsLocalPlayer()
        {
            return Mediator.IsLocalPlayer();
        }

        /// <summary>
        /// Unregister the player, Delete it
        /// </summary>
        public void UnRegisterFromGameManager()
        {
            DebugHelper.Log("UnRegistering player : " + _playerName, GetType().Name);
            // The bool cast uses Unity's object check, which also treats a destroyed GameManager
            // as absent.
            if ((bool) GameManager.Instance)
            {
                // Uses the same UniqueId key as registration, so the name and Id must not have
                // changed since then.
                GameManager.Instance.UnRegisterPlayer(UniqueId);
            }
        }

        public void SendPlayerNameClientMethod(string playerName) {
            Mediator.SendPlayerNameClientMethod(playerName);
        }

        public void SendPlayerIdClientMethod(int playerId) {
            Mediator.SendPlayerIdClientMethod(playerId);
        }

        public void SendPlayerColorClientMethod(Color playerColor) {
            Mediator.SendPlayerColorClientMethod(playerColor);
        }

        public void SendPlayerAvatarNameClientMethod(string playerAvatarName) {
            Mediator.SendPlayerAvatarNameClientMethod(playerAvatarName);
        }

        public void SendPlayerFbId(string fbId) {
            Mediator.SendPlayerFbId(fbId);
        }

        ///Called from server.
        public void SetReceivedPlayerFbId(string fbId)
        {
            FbId = fbId;
        }

        /// <summary>
        /// Called from server.
        /// </summary>
        /// <param name="playerName"></param>
        public void SetReceivedPlayerName(string playerName) {
            if (Mediator == null) {
                // Creates the Mediator if none exists yet, because IsLocalPlayer and Id below read
                // from it.
                PlayerIdMediator.CreateInstance(this);
            }
            _playerName = playerName;
            // Registration renames the GameObject to UniqueId, which is the name other code uses
            // to look this player up.
            RegisterToGameManager();
            OnPlayerNamerReceived();
            if (IsLocalPlayer()) {
                // The first name starts the local setup in this order: player, weapons, bone
                // colliders, propack, then this component.
                if (!_isInitializedOnce) {
                    _isInitializedOnce = true;
                    player.Initialization();
                    player.weaponManager.Initialization();
                    player.playerBoneColliderManager.Initialization();
                    player.propackEffector.Initialization();
                    Initialization();
                }
                else {
                    DebugHelper.Log("Sending Data again into network after 3 seconds because new player joined");
                    // Each later call, logged as a new player joining, resends equipped items,
                    // weapon and propack status after 3 seconds. The resend is cancelled if this
                    // object is destroyed.
                    this.InvokeActionCancelOnDestroy(() =>
                    {
                        player.InitializeAgain();
                        player.weaponManager.SendCurrentWeaponName();
                        player.propackEffector.SendPropackStatusAgain();
                    }, 3f);
                }
                
            }
        }

        /// <summary>
        /// Called from server.
        /// </summary>
        /// <param name="playerId"></param>
        public void SetReceivedPlayerId(int playerId) {
        }

        /// <summary>
        /// Called from server.
        /// </summary>
        /// <param name="playerColor"></param>
        public void SetReceivedPlayerColor(Color playerColor) {
            // Stored without sending, unlike the PlayerColor setter.
            _color = playerColor;
        }

        /// <summary>
        /// Called from server.
        /// </summary>
        /// <param name="playerAvatarName"></param>
        public void SetReceivedPlayerAvatarName(string playerAvatarName) {
            // Stored without sending, unlike the PlayerAvatarName setter.
            _playerAvatarName = playerAvatarName;
        }

        /// <summary>
        /// Initializations after starting the player.
        /// </summary>
        public void Initialization() {
            // Starts CallAfterSomeTime, which only waits one second, and cancels it if this object
            // is destroyed.
            MovementEffects.Timing.RunCoroutine(CallAfterSomeTime().CancelWithDestroy(gameObject));
        }

        /// <summary>
        /// Registers to game manager.
        /// </summary>
        public void RegisterToGameManager() {
            // The name is set now, before the coroutine starts, while registration itself may
            // happen in a later frame.
            gameObject.name = UniqueId;
            MovementEffects.Timing.RunCoroutine(GameManagerRegister().CancelWithDestroy(gameObject));
        }

        private void SetIdentity() {
        }

        private void Awake() {
            // Skipped when SetReceivedPlayerName has already created a Mediator.
            if (Mediator == null) {
                PlayerIdMediator.CreateInstance(this);
            }
        }

        private IEnumerator Start() {
            // Restart events are handled only after this two second wait.
            yield return new WaitForSeconds(2);
            GameManager.gameRestart += OnGameRestart;
            if (IsLocalPlayer()) {
            }
        }

        private void OnDestroy() {
            // If the object is destroyed during the first two seconds, the handler was never added
            // and removing it leaves the event unchanged.
            GameManager.gameRestart -= OnGameRestart;
        }


        /// <summary>
        /// Prevents a second RegisterToGameManager call from starting another polling loop while
        /// one is running. A call during that time only renames the object.
        /// </summary>
        private bool _isRegistering = false;

        //Waits one second after initialization.
        private IEnumerator<float> CallAfterSomeTime() {
            yield return Timing.WaitForSeconds(1f);
        }

        //Register's to game manager.
        private IEnumerator<float> GameManagerRegister() {
            if (!_isRegistering)
            {
                _isRegistering = true;

                // Polls every 0.02 seconds until a GameManager exists, then registers with the
                // UniqueId current at that moment and ends.
                while (true)
                {
                    if (GameManager.Instance != null)
                    {
                        DebugHelper.Log("Trying to register : " + gameObject.name + " With id " + Id);
                        GameManager.Instance.RegisterPlayer(UniqueId,
                            GetComponent<PlayerManager>());
                        _isRegistering = false;
                        yield break;
                    }
                    yield return Timing.WaitForSeconds(0.02f);
                }
            }
        }
    }
}
