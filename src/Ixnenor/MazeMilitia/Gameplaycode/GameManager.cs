/*
 * Runs one match scene: it keeps a registry of players, picks spawn points, switches the local
 * player's camera and drives each round through start, freeze time, timer, round end and restart.
 * Outgoing network actions are handed to Mediator, and the IGameManagerParticipant methods ending
 * in Received are the receiving side. Several of those answer by calling the next outgoing step;
 * for example, SendGameStartMessageReceived calls RpcStartGame, and RpcStartGameReceived runs
 * ActionOnGameStart. Local player setup in OnLocalPlayerSet runs once, is reached from the
 * LocalPlayer setter or from ActionOnGameStart, and starts the per-round coroutines. Awake clears
 * the player and spawn maps before Start fills the spawn map from the maze.
 */
using MovementEffects;
using UnityEngine;
using System.Collections.Generic;
using System;
using Amazon.CognitoSync.SyncManager;
using com.ixnenor.mazemilitia;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GameManager : MonoBehaviour, IGameManagerParticipant
    {    
        public delegate void GameEvent();

        /// <summary>
        /// Set by the first GameManager whose Awake runs; later instances leave it pointing at the
        /// first one, and nothing here sets it back to null.
        /// </summary>
        private static GameManager _instance;

        public bl_MiniMap minimap;
        public Transform target;

        /// <summary>
        /// InitializeMazeData replaces this with the current maze's spawn parent, or with the scene
        /// object named SpawnPoints when the maze gives none; each child becomes one spawn point.
        /// </summary>
        public Transform spawnPointsParent;

        [SerializeField]
        private PlayerManager _localPlayer;

        /// <summary>
        /// Both dictionaries hold the same PlayerManagers, one keyed by the registration string and
        /// one by playerId.Id. RegisterPlayer and UnRegisterPlayer change them together, and
        /// ResetAllData clears both.
        /// </summary>
        public Dictionary<string, PlayerManager> playerList = new Dictionary<string, PlayerManager>();
        public Dictionary<int, PlayerManager> playerListWithId = new Dictionary<int, PlayerManager>();

        /// <summary>
        /// Set by CheckForNotification and cleared on local respawn and on restart;
        /// IsPlayerAllowedToOpenGate reads it.
        /// </summary>
        public bool isNotificationGiven;
        /// <summary>
        /// Whole seconds left in the round. Awake and round end set it to the configured round
        /// minutes times 60, ReceiveRemainingTime overwrites it, and StartRound and
        /// WaitForServerToStartGame read it.
        /// </summary>
        public int secondsRemainingInRound;

        public CameraMode defaultCameraMode = CameraMode.FPS;
        public Maze maze;
        public List<WeaponCategory> switchableWeaponCategories = new List<WeaponCategory>() { WeaponCategory.Primary, WeaponCategory.Secondary };

        /// <summary>
        /// These hold the chosen settings even before a local player exists; OnLocalPlayerSet
        /// passes them to the player through the property setters.
        /// </summary>
        private bool _autoFireOn = true;
        private bool _sfxOn = true;
        private bool _autoAimOn = true;

        private int _noOfRoundsPlayed;
        private DateTime timeWhenGoingInBackground;
        [SerializeField]
        private int _playerCounterForNotification = 1;

        /// <summary>
        /// Keyed by the spawn child's name. GetSpawnPositionAt looks up index plus one as a string,
        /// so children are expected to be named "1", "2" and so on.
        /// </summary>
        private Dictionary<string, Transform> spawnPoints = new Dictionary<string, Transform>();

        [Space]
        protected bool _running = true;

        /// <summary>
        /// Lets RoundTimeUpdated request the global rank at most once per round;
        /// OnGameRestartListener clears it.
        /// </summary>
        private bool gotGlobalRank;
        /// <summary>
        /// Set when a position message for the local player arrives, so OnLocalPlayerSet skips
        /// picking its own random spawn.
        /// </summary>
        private bool _startPositionReceivedForLocalPlayer;
        /// <summary>
        /// Becomes true in OnLocalPlayerSet. It keeps that setup from running twice, blocks later
        /// position messages from moving the local player, and gates CallRestartEvent.
        /// </summary>
        private bool _isLocalPlayerSet;

        private static bool applicationIsQuitting = false;

        public GameManagerMediator Mediator { get; set; }

        public static GameManager Instance
        {
            get { return _instance; }
        }        

        #region Class_Property
        public PlayerManager LocalPlayer
        {
            get
            {
                return _localPlayer;
            }
            // Every assignment calls OnLocalPlayerSet, but that method only acts the first time it
            // sees a non-null player.
            set
            {
                _localPlayer = value;
                DebugHelper.Log("Local Player ni property set thai atyare");
                OnLocalPlayerSet();
            }
        }

        public Transform CurrentPlayerCamera
        {
            // In top view it returns the 2D camera's transform when one exists. Otherwise it asks
            // the local player, so it needs LocalPlayer to be set.
            get
            {
                if (CameraManager.Instance.cameraMode == CameraMode.TopView)
                {
                    if (CameraManager.Instance.playerCamera2D != null)
                    {
                        return CameraManager.Instance.playerCamera2D.myTransform;
                    }
                }

                return LocalPlayer.GetCurrentCamera();
            }
        }

        public bool AutoFireOn
        {
            // The value is stored first and then passed to the laser beam when a local player with
            // a laser exists; without one, only the stored value changes.
            set
            {
                _autoFireOn = value;

                if (LocalPlayer && LocalPlayer.weaponManager.laserBeam != null)
                {
                    LocalPlayer.weaponManager.laserBeam.IsAutoFireOn = value;
                }

            }
            get
            {
                return _autoFireOn;
            }
        }

        public bool SfxOn
        {
            set
            {
                _sfxOn = value;

                if (LocalPlayer)
                {
                    LocalPlayer.playercontroller.OnSfxSettingsChanged(value);
                }

            }
            get
            {
                return _sfxOn;
            }
        }

        public bool AutoAimOn
        {
            get
            {
                return _autoAimOn;
            }
            set
            {
                _autoAimOn = value;

                if (LocalPlayer && LocalPlayer.playerDetector != null)
                {
                    LocalPlayer.playerDetector.isAutoAimEnabled = value;
                }

            }
        }

        public CameraMode CameraMode
        {
            // Falls back to defaultCameraMode while no CameraManager exists.
            get
            {
                if (CameraManager.Instance != null)
                {
                    return CameraManager.Instance.cameraMode;
                }

                return defaultCameraMode;
            }
        }
        #endregion
        #region Class_Events
        public GameEvent gameStart;
        /// <summary>
        /// gameRestart and cameraModeChanged are static and outlive this object, so Awake sets them
        /// to null to drop handlers added through an earlier GameManager. gameStart is per
        /// instance.
        /// </summary>
        public static GameEvent gameRestart;
        public static GameEvent cameraModeChanged;

        /// <summary>
        /// called when player won the mission
        /// </summary>
        public Action<bool> winMission;

        /// <summary>
        /// Called when a round completed in this game
        /// </summary>
        public Action roundLimitReached;

        /// <summary>
        /// Called when the freeze time passed for each round
        /// </summary>
        public Action freezeTimePassed;

        /// <summary>
        /// Called when the Freeze time is starting for a round
        /// </summary>
        public Action freezeTimeStart;

        /// <summary>
        /// Each of these raisers checks for subscribers first, so raising an event that nobody
        /// subscribed to does nothing.
        /// </summary>
        protected virtual void OnWinMission(bool won)
        {
            if (this.winMission != null)
            {
                this.winMission(won);
            }
        }

        private void OnRoundLimitReachedEvent()
        {
            if (this.roundLimitReached != null)
            {
                this.roundLimitReached();
            }
        }

        private void OnFreezeTimePassed()
        {
            if (this.freezeTimePassed != null)
            {
                this.freezeTimePassed();
            }
        }

        private void OnFreezeTimeStart()
        {
            if (this.freezeTimeStart != null)
            {
                this.freezeTimeStart();
            }
        }

        private static void OnCameraModeChanged()
        {
            if (cameraModeChanged != null)
            {
                GameManager.cameraModeChanged();
            }
        }

        private void OnGameStart()
        {
            if (gameStart != null)
            {
                gameStart();
            }
        }

        private static void OnGameRestart()
        {
            if (gameRestart != null)
            {
                gameRestart();
            }
        }
        #endregion
        #region Class_Events_Handlers


        public void OnAutoFirePropertyChanged(bool on)
        {
            AutoFireOn = on;
        }

        public void OnSfxChanged(bool on)
        {
            SfxOn = on;
        }

        /// <summary>
        /// Clears the gate notification so CheckForNotification can give it again after the local
        /// player returns.
        /// </summary>
        public void OnLocalPlayerRespawn()
        {
            isNotificationGiven = false;
        }

        /// <summary>
        /// Handle of the running RestartTimeout coroutine, kept so it can be killed before a new
        /// one starts or when the round ends.
        /// </summary>
        private CoroutineHandle _restarter;
        #endregion
        #region Class_EventHandlers(Photon_Events)

        /// <summary>
        /// Subscribed in OnEnable and run whenever CallRestartEvent raises gameRestart. It re-arms
        /// the once-per-round rank request and the gate notification. Only the server resets
        /// everyone's position, and both round coroutines are started again.
        /// </summary>
        private void OnGameRestartListener()
        {
            gotGlobalRank = false;
            DebugHelper.Log("AudioManager in GameRestartListener : " + AudioManager.Instance);
            AudioManager.Instance.PlayMusicThoughPlaying("Game Play Live Music");
   

            isNotificationGiven = false;
            DebugHelper.Log("LocalPlayer in GameRestartListener : "+LocalPlayer);
            if (LocalPlayer.IsServer())
            {
                ResetAllPlayersPosition();      
            }

            if (MainMenuManager.Instance != null)
            {
                MainMenuManager.Instance.inGamePlayui.StopNotificationText();
            }

            // CancelWithDestroy ties each coroutine to this GameObject, so destroying the manager
            // stops them.
            Timing.RunCoroutine(WaitTillFreezeTimeForEachRound().CancelWithDestroy(gameObject));
            Timing.RunCoroutine(WaitTillBuyTimeForEachRound().CancelWithDestroy(gameObject));
        }
        #endregion
        #region Class_Methods

        /// <summary>
        /// Destroys every registered PlayerManager component and then this manager's GameObject;
        /// the dictionaries are not cleared here.
        /// </summary>
        public void LeftRoom()
        {
            List<PlayerManager> tempPlayers = new List<PlayerManager>(playerList.Values);
            for (int i = 0; i < tempPlayers.Count; i++)
            {
                Destroy(tempPlayers[i]);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// These four lookups return null for an unknown id instead of throwing; the string
        /// overloads read playerList and the int overloads read playerListWithId.
        /// </summary>
        public GameObject GetPlayerObjectOfId(string uniqueId)
        {
            if (playerList.ContainsKey(uniqueId))
            {
                return playerList[uniqueId].gameObject;
            }

            return null;
        }

        public GameObject GetPlayerObjectOfId(int uniqueId)
        {
            if (playerListWithId.ContainsKey(uniqueId))
            {
                return playerListWithId[uniqueId].gameObject;
            }

            return null;
        }

        public PlayerManager GetPlayerOfId(string uniqueId)
        {
            if (playerList.ContainsKey(uniqueId))
            {
                return playerList[uniqueId];
            }

            return null;
        }

        public PlayerManager GetPlayerOfId(int uniqueId)
        {
            if (playerListWithId.ContainsKey(uniqueId))
            {
                return playerListWithId[uniqueId];
            }

            return null;
        }

        /// <summary>
        /// Does nothing until both a local player and a CameraManager exist. weaponId uses
        /// byte.MaxValue to mean the current weapon.
        /// </summary>
        public void SetCameraMode(CameraMode cameraMode, bool checkSupport = true, byte weaponId = byte.MaxValue)
        {
            if (LocalPlayer != null && CameraManager.Instance != null)
            {
                // Asking for the mode already active only raises cameraModeChanged again, so
                // listeners can refresh without cameras being toggled.
                if (CameraManager.Instance.cameraMode == cameraMode)
                {
                    OnCameraModeChanged();
                    return;
                }

                if (_localPlayer.weaponManager.currentWeapon)
                {
                    if (weaponId == byte.MaxValue)
                    {
                        weaponId = _localPlayer.weaponManager.currentWeapon.weaponId;
                    }

                    // If the weapon cannot use the requested mode, CameraManager moves to its next
                    // mode and this call returns without raising cameraModeChanged. When there is
                    // no current weapon, no support check is made.
                    if (checkSupport && !_localPlayer.weaponManager.SupportsCameraMode(weaponId, cameraMode))
                    {
                        CameraManager.Instance.GotoNextCameraMode();
                        return;
                    }
                }

                // The mode is recorded before the cameras are switched, so CurrentPlayerCamera and
                // the CameraMode property already report the new mode while the switch runs.
                CameraManager.Instance.cameraMode = cameraMode;

                switch (cameraMode)
                {
                    // Top view turns off both first- and third-person cameras and points the 2D
                    // camera, if present, at the local player before EnableTopViewCamera runs.
                    case CameraMode.TopView:
                        _localPlayer.EnableFPSCamera(false);
                        _localPlayer.EnableThirdPersonCamera(false);

                        if (CameraManager.Instance.playerCamera2D != null)
                        {
                            CameraManager.Instance.playerCamera2D.EnableCamera(true);
                            CameraManager.Instance.playerCamera2D.target = _localPlayer.myTransform;
                        }

                        _localPlayer.EnableTopViewCamera();
                        break;
                    case CameraMode.FPS:
                        //Enable firstperson camera
                        _localPlayer.EnableThirdPersonCamera(false);
                        _localPlayer.EnableFPSCamera(true);

                        if (CameraManager.Instance.playerCamera2D != null)
                        {
                            CameraManager.Instance.playerCamera2D.EnableCamera(false);
                        }

                        break;
                    case CameraMode.ThirdPerson:
                        //Enable Thirdperson camera
                        _localPlayer.EnableFPSCamera(false);
                        _localPlayer.EnableThirdPersonCamera(true);

                        if (CameraManager.Instance.playerCamera2D != null)
                        {
                            CameraManager.Instance.playerCamera2D.EnableCamera(false);
                        }

                        break;

                }

                OnCameraModeChanged();
            }
        }

        /// <summary>
        /// A repeated identifier is ignored, but the UI update below still runs. Adding a new
        /// player whose playerId.Id is already in playerListWithId throws from Dictionary.Add after
        /// playerList has taken the entry.
        /// </summary>
        public void RegisterPlayer(string uniqueIdentifier, PlayerManager pManager)
        {
            if (!playerList.ContainsKey(uniqueIdentifier))
            {
                DebugHelper.Log(pManager.playerId.PlayerName + " is registered in GameManager");

                // When the registering player is the server, its spawn message is sent one second
                // later through RpcSetPlayersPosition, with an index from
                // GetNextSpawnPositionIndex.
                if (pManager.IsServer())
                {
                    this.InvokeActionCancelOnDestroy(() =>
                    {
                        RpcSetPlayersPosition(pManager.playerId.Id, GetNextSpawnPositionIndex());
                    }
                    , 1f);
                }

                playerList.Add(uniqueIdentifier, pManager);
                playerListWithId.Add(pManager.playerId.Id, pManager);
            }

            PlayerListUpdatePostProcess();
        }
        /// <summary>
        /// For enabling/disabling waiting for other or chat buttons according to number of players in player list.
        /// </summary>
        private void PlayerListUpdatePostProcess()
        {
            // Only online inside a room: with one player or none, the waiting-for-others UI is
            // shown; otherwise it is hidden. Chat buttons are enabled in both cases.
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                if (playerList.Count <= 1)
                {
                    MainMenuManager.Instance.inGamePlayui.WaitingForOtherEnable();
                }
                else
                {
                    MainMenuManager.Instance.inGamePlayui.WaitingForOtherDisable();
                }

                MainMenuManager.Instance.inGamePlayui.EnableChatButton();
                MainMenuManager.Instance.inGameRespawn.EnableChatButton();
            }
        }

        public void UnRegisterPlayer(string uniqueIdentifier)
        {
            if (playerList.ContainsKey(uniqueIdentifier))
            {
                // The numeric id is read from the record still in playerList, so this removal has
                // to come before the playerList entry is removed.
                playerListWithId.Remove(playerList[uniqueIdentifier].playerId.Id);
                playerList.Remove(uniqueIdentifier);
            }

            PlayerListUpdatePostProcess();

        }

        /// <summary>
        /// index is zero-based, and the key is one higher; index 0 reads the child named "1". A
        /// missing key throws KeyNotFoundException, so spawn points must be loaded first.
        /// </summary>
        public Vector3 GetSpawnPositionAt(int index)
        {
            return spawnPoints[(index + 1) + string.Empty].position;
        }

        /// <summary>
        /// Tries random spawn points until one is at least UpdateChecker's SpawnDistance from every
        /// registered player, the local one included, dead or alive.
        /// </summary>
        public int GetNextSpawnPositionOnRespawn()
        {
            int index = UnityEngine.Random.Range(0, spawnPoints.Count);
            int count = 0;

            List<PlayerManager> tempPlayers = new List<PlayerManager>(playerList.Values);

            bool areWeFarEnough = true;

            // count rises before each try, so with 4 spawn points the loop runs 5 times. If none
            // is far enough, the last random index is returned unchecked.
            while (count <= spawnPoints.Count)
            {
                count++;
                areWeFarEnough = true;
                for (int i = 0; i < tempPlayers.Count; i++)
                {
                    float distance = FastImplementations.Distance(GetSpawnPositionAt(index), tempPlayers[i].myTransform.position);
                    if (distance < UpdateChecker.Instance.SpawnDistance)
                    {
                        areWeFarEnough = false;
                    }
                }

                if (areWeFarEnough)
                {
                    return index;
                }

                index = UnityEngine.Random.Range(0, spawnPoints.Count);
            }

            return index;

        }

        /// <summary>
        /// Indexes already given out in the current cycle, so GetNextSpawnPositionIndex does not
        /// repeat a point until all have been used.
        /// </summary>
        List<int> _positionIndexes = new List<int>();
        public int GetNextSpawnPositionIndex()
        {
            int index = UnityEngine.Random.Range(0, spawnPoints.Count);

            // The list is cleared when it is full, before the draw. With 3 points, calls 1 to 3
            // return three different indexes, and call 4 clears the list and may repeat any of
            // them. With no spawn points, Random.Range(0, 0) gives 0 and 0 is returned.
            if (_positionIndexes.Count >= spawnPoints.Count)
            {
                _positionIndexes.Clear();
            }

            // Redraws at random until it finds an unused index; the clear above always leaves one
            // unused when there is at least one point.
            while (_positionIndexes.Contains(index))
            {
                index = UnityEngine.Random.Range(0, spawnPoints.Count);
            }

            _positionIndexes.Add(index);
            return index;
        }

        public Vector3 GetNextSpawnPosition()
        {
            return GetSpawnPositionAt(GetNextSpawnPositionIndex());
        }

        /// <summary>
        /// Clears any notification text on screen, then raises the per-instance gameStart event.
        /// </summary>
        public void StartGame()
        {
            if (MainMenuManager.Instance != null)
            {
                MainMenuManager.Instance.inGamePlayui.StopNotificationText();
            }

            OnGameStart();
        }

        /// <summary>
        /// The gate may be opened once the notification was given, or when the local player is the
        /// only registered player.
        /// </summary>
        public bool IsPlayerAllowedToOpenGate()
        {
            return isNotificationGiven || playerList.Count == 1;
        }

        /// <summary>
        /// Checks if only 1 player is alive on the map then notification given to open the gate to user which is in minimap.
        /// </summary>
        public void CheckForNotification()
        {
            // Counts living players and stops counting once the count exceeds
            // _playerCounterForNotification, leaving isNotificationGiven as it was. Null entries
            // are skipped.
            List<PlayerManager> tempPlayers = new List<PlayerManager>(playerList.Values);
            int playerCounter = 0;
            for (int i = 0; i < tempPlayers.Count; i++)
            {
                if (tempPlayers[i] != null)
                {
                    if (tempPlayers[i].IsAlive())
                    {
                        playerCounter++;
                        if (playerCounter > _playerCounterForNotification)
                        {
                            return;
                        }
                    }
                }
            }
            // If nobody is alive in a match with more than one registered player, a local player
            // able to open the gate triggers RpcRedirectToGameRestart. The method then continues
            // and still sets the notification flag.
            if (playerCounter == 0 && playerList.Count > 1)
            {
                if ((LocalPlayer != null) && (LocalPlayer.playerAbilityParameters.CanPlayerOpenGate()))
                {
                    DebugHelper.Log("Calling Game Restart from CheckNotification in GameManager ");
                    RpcRedirectToGameRestart();
                }

            }

            // Reached when few enough players are alive. The blinking message is shown only to a
            // local player who is alive and allowed to open the gate.
            isNotificationGiven = true;

            if (LocalPlayer != null)
            {
                if (LocalPlayer.IsAlive())
                {
                    if (LocalPlayer.playerAbilityParameters.CanPlayerOpenGate())
                    {
                        if (MainMenuManager.Instance != null)
                        {
                            MainMenuManager.Instance.inGamePlayui.ShowNotificationBlink("Now you can reach target", 1, 3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no maze is assigned. It uses Dictionary.Add, so two spawn children
        /// with the same name, or a second call without ResetAllData first, throw
        /// ArgumentException.
        /// </summary>
        public void InitializeMazeData()
        {
            if (maze != null)
            {
                MazeManager.Instance.SetCurrentMaze(maze);

                spawnPointsParent = MazeManager.Instance.GetCurrenMazeSpawnPointsParent();

                if (spawnPointsParent == null)
                {
                    spawnPointsParent = GameObject.Find("SpawnPoints").transform;
                }

                for (int i = 0; i < spawnPointsParent.childCount; i++)
                {
                    spawnPoints.Add(spawnPointsParent.GetChild(i).name, spawnPointsParent.GetChild(i));
                }
            }
        }

        /// <summary>
        /// Writes the full round length to the room property, for example 3 minutes gives 180
        /// seconds; offline it does nothing.
        /// </summary>
        public void ResetOnlineTimer()
        {
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                PhotonPropertiesHelper.SetRoundTimeProperty(DataManager.Instance.gameStartData.roundTime * 60);
            }
        }

        #endregion
        #region Utility Methods

        public void RoundTimeUpdated(TimeSpan timeSpan)
        {
            // Converts the span to whole seconds before sending: 0 hours, 2 minutes and 5 seconds
            // gives 125.
            SendRemainingTime(timeSpan.Hours * 60 * 60 + timeSpan.Minutes * 60 + timeSpan.Seconds);

            //Only get rank real time data for multiplayer games since it will put too much load on servers
            if (PhotonNetwork.connected && NetworkManager.Instance.IsQuickJoin && !gotGlobalRank
            && timeSpan.Hours == 0 && timeSpan.Minutes == 0
            && timeSpan.Seconds <= 15)
            {
                gotGlobalRank = true;
                // Runs once per round, online, in quick join, with 15 seconds or fewer left. The
                // int Random.Range excludes 8, so the delay is 0 to 7, which spreads the rank
                // requests from different clients.
                this.InvokeActionCancelOnDestroy(AWSManager.Instance.GetGlobalRank, UnityEngine.Random.Range(0, 8));
            }
        }

        /// <summary>
        /// Besides answering, this adds one to Victories and sassonVictory when the result is a
        /// win, so each call that returns true counts another victory. Without a local player it
        /// returns false.
        /// </summary>
        public bool IsLocalPlayerWinner()
        {
            bool won = false;

            if (LocalPlayer)
            {
                won = LocalPlayer.HasWonRound();

                if (!won)
                {
                    List<PlayerManager> tempPlayers = new List<PlayerManager>(playerList.Values);

                    if (tempPlayers.Count > 0)
                    {
                        // The ordering comes from PlayerManagerOrderingClassOnKillCount; whoever
                        // it puts first is treated as the leader.
                        tempPlayers.Sort(new PlayerManagerOrderingClassOnKillCount());

                        won = (LocalPlayer == tempPlayers[0]);

                        // A local player who is not the leader and has a kill or a death still
                        // wins on a tie in kills with the leader, provided it has no more deaths
                        // than the leader.
                        if (!won && ((LocalPlayer.playerMissionProgress.NoOfDeaths > 0) || (LocalPlayer.playerMissionProgress.NoOfKills > 0)))
                        {
                            won = (LocalPlayer.playerMissionProgress.NoOfKills == tempPlayers[0].playerMissionProgress.NoOfKills && !(LocalPlayer.playerMissionProgress.NoOfDeaths > tempPlayers[0].playerMissionProgress.NoOfDeaths));
                        }
                        else
                        {
                            // This branch also runs when the local player is the leader, and its
                            // result replaces that win. With more than one player, any kill or
                            // death wins; a player with neither wins only with at least the
                            // runner-up's kills and fewer deaths, for example 0 kills against 0
                            // kills and 1 death. Alone, a kill is needed.
                            if (tempPlayers.Count > 1)
                            {
                                won = (LocalPlayer.playerMissionProgress.NoOfKills > 0 || (LocalPlayer.playerMissionProgress.NoOfDeaths > 0 || (LocalPlayer.playerMissionProgress.NoOfKills >= tempPlayers[1].playerMissionProgress.NoOfKills && LocalPlayer.playerMissionProgress.NoOfDeaths < tempPlayers[1].playerMissionProgress.NoOfDeaths)));
                            }
                            else
                            {
                                won = (LocalPlayer.playerMissionProgress.NoOfKills > 0);
                            }
                        }
                    }
                }

                if (won)
                {
                    torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Victories += 1;
                    torrelio.ui.mazemilitia.DataManager.Instance.sassonVictory++;
                }

            }

            return won;
        }

        /// <summary>
        /// The first random index is overwritten inside the loop. Clearing _positionIndexes first
        /// gives every player a different point as long as there are at least as many spawn points
        /// as players; beyond that the cycle restarts and indexes repeat.
        /// </summary>
        public void ResetAllPlayersPositionReceived()
        {   
            int index = UnityEngine.Random.Range(0, spawnPoints.Count);

            _positionIndexes.Clear();

            List<PlayerManager> tempPlayers = new List<PlayerManager>(playerList.Values);

            for (int i = 0; i < tempPlayers.Count; i++)
            {
                var player = tempPlayers[i];

                index = GetNextSpawnPositionIndex();

                RpcSetPlayersPosition(player.playerId.Id, index);
            }
        }
        #endregion

        #region IGameManagerParticipant implementation

        /// <summary>
        /// A received redirect does not restart directly; it sends RpcRestartGame, and
        /// RpcRestartGameReceived then runs RestartGame.
        /// </summary>
        public void RpcRedirectToGameRestartReceived()
        {
            RpcRestartGame();
        }

        public void LogRoundLimitReachedEventReceived()
        {
        }

        /// <summary>
        /// Ids not registered are ignored. Other players are always moved; the local player is
        /// moved only if its setup has not run yet, and in both local cases the flag is set so
        /// OnLocalPlayerSet skips its own random spawn.
        /// </summary>
        public void RpcSetPlayersPositionReceived(int id, int positionIndex)
        {
            if (playerListWithId.ContainsKey(id))
            {
                if (playerListWithId[id].playerId.IsLocalPlayer())
                {
                    if (!_isLocalPlayerSet)
                    {
                        //Local player started game before this 
                        playerListWithId[id].ResetPlayerPosition(positionIndex);
                    }

                    _startPositionReceivedForLocalPlayer = true;
                }
                else
                {
                    playerListWithId[id].ResetPlayerPosition(positionIndex);
                }
            }
        }

        public void RpcRestartGameReceived()
        {
            RestartGame();
        }

        /// <summary>
        /// The start message is answered by sending RpcStartGame, whose received form calls
        /// ActionOnGameStart.
        /// </summary>
        public void SendGameStartMessageReceived()
        {
            RpcStartGame();
        }

        public void RpcStartGameReceived()
        {
            ActionOnGameStart();
        }

        /// <summary>
        /// Overwrites the local countdown value; WaitForServerToStartGame waits for this to differ
        /// from the full round length.
        /// </summary>
        public void ReceiveRemainingTime(int seconds)
        {
            secondsRemainingInRound = seconds;
        }
        #endregion
        #region Cornerstone Implementation

        /// <summary>
        /// These methods pass the call on to Mediator, which has to be assigned before they are
        /// used.
        /// </summary>
        public void SendRemainingTime(int seconds)
        {
            Mediator.SendRemainingTime(seconds);
        }

        public void RpcGameRestartAfterRoundComplete()
        {
            Mediator.RpcGameRestartAfterRoundComplete();
        }


        public void ResetAllPlayersPosition()
        {
            Mediator.ResetAllPlayersPosition();
        }

        /// <summary>
        /// Online, any earlier RestartTimeout is killed and a new one polls the round clock.
        /// Offline, only the server forwards the redirect, and other players do nothing here.
        /// </summary>
        public void RpcRedirectToGameRestart()
        {
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                Timing.KillCoroutines(_restarter);
                _restarter = Timing.RunCoroutine(RestartTimeout().CancelWithDestroy(gameObject));
            }
            else if (LocalPlayer.IsServer())
            {
                Mediator.RpcRedirectToGameRestart();
            }
        }


        public void LogRoundLimitReachedEvent()
        {
            Mediator.LogRoundLimitReachedEvent();
        }

        public void RpcSetPlayersPosition(int id, int positionIndex)
        {
            Mediator.RpcSetPlayersPosition(id, positionIndex);
        }

        public void RpcRestartGame()
        {
            Mediator.RpcRestartGame();
        }

        /// <summary>
        /// Sends message to all computers playing the game that game has started. This is like a trigger
        /// to ask other clients to do what they need to do when game has started.
        /// </summary>
        public void SendGameStartMessage()
        {
            Mediator.SendGameStartMessage();
        }

        public void RpcStartGame()
        {
            Mediator.RpcStartGame();
        }

        #endregion

        /// <summary>
        /// Runs its setup once, when a local player exists and _isLocalPlayerSet is still false.
        /// The camera mode, minimap target and audio listener all need _localPlayer, so they follow
        /// the null check.
        /// </summary>
        private void OnLocalPlayerSet()
        {
            DebugHelper.Log("LocalPlayer set called ");
            if (_localPlayer != null && _isLocalPlayerSet == false)
            {
                DebugHelper.Log("LocalPlayer set ");
                if (MainMenuManager.Instance != null)
                {
                    //Enable Player Health Text
                    MainMenuManager.Instance.inGamePlayui.ShowHealth(false);
                    //Enable kevlar Health Text
                    MainMenuManager.Instance.inGamePlayui.ShowKevlarHealth();

                    //Set Ammo Magazine information
                    MainMenuManager.Instance.inGamePlayui.gunStatus.SetGunAmmoText();
                }

                if (minimap != null)
                {
                    minimap.m_Target = _localPlayer.myTransform;
                    minimap.SetMinimap();
                }

                // Applies the default camera mode, which passes through SetCameraMode's weapon
                // support check.
                SetCameraMode(defaultCameraMode);
  
                AudioListenerInstance.Instance.target = _localPlayer.transform;

                // The match's settings, chosen before there was a local player, reach it now.
                AutoFireOn = _autoFireOn;
                SfxOn = _sfxOn;
                AutoAimOn = _autoAimOn;

                // Both branches set _isLocalPlayerSet; only the server or the Photon master client
                // also announces the game start to the others.
                if (LocalPlayer.IsServer() || PhotonNetwork.isMasterClient)
                {
                    _isLocalPlayerSet = true;
                    DebugHelper.Log("Sending Game Start message from GameManager <<<<<<<<<<<<<<<<<<<----------------------------------");
                    SendGameStartMessage();
                }
                else
                {
                    _isLocalPlayerSet = true;
                }

                // Without a position received from the network, and outside the tutorial, the
                // local player takes a spawn from the usual no-repeat cycle.
                if (_startPositionReceivedForLocalPlayer == false && LocalPlayer.isInTutorial == false)
                {
                    LocalPlayer.ResetPlayerPosition(GetNextSpawnPositionIndex());
                }

                DebugHelper.Log("Local Player position received and closing loading panel");
                if (UIManager.Instance != null)
                {
                    UIManager.Instance.lan_PlayerListPanel.DisableThisPanel();
                }

                StartScreenUIManager.Instance.EnableLoadingScreen(false,onComplete:()=>{
                     AudioManager.Instance.PlayMusic("Game Play Live Music");
                });

                // The freeze and buy coroutines start here for the first round; later rounds start
                // them from OnGameRestartListener.
                Timing.RunCoroutine(WaitTillFreezeTimeForEachRound().CancelWithDestroy(gameObject));

                Timing.RunCoroutine(WaitTillBuyTimeForEachRound().CancelWithDestroy(gameObject));

            }
        }

        /// <summary>
        /// Takes the first PlayerManager whose id is local and leaves the field unchanged if none
        /// is found. Going through the property runs OnLocalPlayerSet; writing only the field
        /// leaves setup for ActionOnGameStart.
        /// </summary>
        public void SetLocalPlayer(bool setProperty = true)
        {
            PlayerManager[] players = FindObjectsOfType<PlayerManager>();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].playerId.IsLocalPlayer())
                {
                    // Once the game has started, the property is always used, so a local player
                    // found late still gets set up.
                    if (setProperty || _isGameStartedOnce)
                    {
                        DebugHelper.Log("Set Local Player mathi Property Set thai");
                        LocalPlayer = players[i];
                    }
                    else
                    {
                        DebugHelper.Log("Set Local Player mathi Local Variable Set thai");
                        _localPlayer = players[i];                        
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Set once by ActionOnGameStart and never reset here, so the start actions run once per
        /// GameManager.
        /// </summary>
        bool _isGameStartedOnce = false;

        /// <summary>
        /// Don't Write IGameManagerParticipant Methods inside this method since this method will be called by Master Client in the game (as soon as all clients receives message to start game)
        /// </summary>
        private void ActionOnGameStart()
        {
            DebugHelper.Log("Receiving GameStart call in GameManager<<<<<<<<<--------------------------------------------------- : " + _isGameStartedOnce);
            // Guarded so a repeated start message does nothing. The flag is set before
            // SetLocalPlayer, so that call goes through the property.
            if (_isGameStartedOnce           ==   false)
            {
                MainMenuManager.Instance.PlayerIsInGamePlayScene();

                _isGameStartedOnce = true;

                // With a local player already stored, its setup is run directly; otherwise
                // SetLocalPlayer finds it and the property setter runs the same setup.
                if (_localPlayer == null)
                {                    
                    DebugHelper.Log("Set LocalPlayer OnGameStart");
                    SetLocalPlayer();
                }
                else
                {
                    DebugHelper.Log("LocalPlayer Set OnGameStart");
                    OnLocalPlayerSet();
                }

                // * Tells the Manager to begin the game
                StartGame();

                // Only the master client of a quick-join room sets the rounds-played room
                // property, starting it at 1.
                if (PhotonNetwork.connected && PhotonNetwork.inRoom)
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        if (NetworkManager.Instance.IsQuickJoin)
                        {
                            DebugHelper.Log("Setting Round played property to 1 in room ");
                            PhotonPropertiesHelper.SetNoOfRoundsPlayedProperty(roundPlayed: 1);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Raises gameRestart only after the local player's setup, so OnGameRestartListener never
        /// runs against a missing LocalPlayer from this path.
        /// </summary>
        private void CallRestartEvent()
        {
            if (_isLocalPlayerSet)
            {
                OnGameRestart();
            }
        }


        /// <summary>
        /// Runs the end of a round. The countdown is reset to the full length, gamesForBonus goes
        /// up by one, subscribers hear the round end before the winner is decided, and the offline
        /// restart flags are cleared for the next handshake.
        /// </summary>
        private void OnRoundLimitReachedMethod()
        {
            MyFB.Instance.SaveMyScoreToFbLeaderboard(torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Kills);
            AudioManager.Instance.PlaySFX("Round Complete");
            if (LocalPlayer != null)
            {
                //Hide Laser Beam
                LocalPlayer.SwitchOnLaser(false);

                if (LocalPlayer.IsServer())
                {
                    Analytics.LogEvent("Mode_" + GameModeManager.Instance.GameMode);
                }
            }

            // Stops a pending RestartTimeout so it cannot send another redirect after the round
            // has ended.
            Timing.KillCoroutines(_restarter);

            //Reset NumberOfSecondsRemaining
            secondsRemainingInRound = DataManager.Instance.gameStartData.RoundTime * 60;

            MainMenuManager.Instance.inGamePlayui.respawningUiPanel.DisableInUi();


            PlayerPrefs.SetInt("gamesForBonus", PlayerPrefs.GetInt("gamesForBonus", 0) + 1);

            OnRoundLimitReachedEvent();

            // Stats are uploaded only online, when UpdateChecker allows it and the firstTime
            // preference equals 1. GamesPlayed is sent here before it is increased further down.
            if (PhotonNetwork.connected && UpdateChecker.Instance.UpdateRoundStatisticsAllowed && PlayerPrefs.HasKey("firstTime") && PlayerPrefs.GetInt("firstTime") == 1)
            {
                GameData gameData = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata;
                if (LocalPlayer != null)
                {
                    AWSManager.Instance.UpdateStats(gameData.GamesPlayed.ToString(), LocalPlayer.playerMissionProgress.NoOfKills.ToString(), gameData.Level.ToString(), gameData.Cash.ToString(), gameData.Gold.ToString(), gameData.Diamond.ToString(), gameData.equipedPrimaryGunName);
                }
            }

            // IsLocalPlayerWinner also adds to the victory counters, so it is called once per
            // round end.
            OnWinMission(IsLocalPlayerWinner());
            // Clearing both flags makes the next RestartRoundAgain wait for a fresh message from
            // the server on an offline client.
            _isServerInGame = false;
            _isPlayerInGame = false;
            if (PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
            {
                PhotonPropertiesHelper.SetGameStartProperty(false);
            }

            LogRoundLimitReachedEvent();

            torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.GamesPlayed++;

            //Free up memory here by unloading all unused assets
            Resources.UnloadUnusedAssets();

        }

        /// <summary>
        /// Offline server path of RestartRoundAgain: show the player, hide the scoreboard, tell
        /// clients the round restarted, then restart locally.
        /// </summary>
        private void ServerIsInGame()
        {

            LocalPlayer.ShowPlayerToOthersOnly();
            LocalPlayer.ShowPlayer();
            MainMenuManager.Instance.scoreboardPanel.gameObject.SetActive(false);

            RpcGameRestartAfterRoundComplete();

            CallRestartEvent();

        }

        bool _isServerInGame = false;
        /// <summary>
        /// Clients that already came back to the game restart now; otherwise only the flag is set,
        /// and a later RestartRoundAgain or WaitForServerToStartGame acts on it.
        /// </summary>
        public void RpcGameRestartAfterRoundCompleteReceived()
        {
            MainMenuManager.Instance.inGamePlayui.StopNotificationText();

            if (_isPlayerInGame)
            {
                LocalPlayer.ShowPlayer();
                CallRestartEvent();
                DebugHelper.Log("Server is Now becoming online");
            }
           
            _isServerInGame = true;
        }

        bool _isPlayerInGame = false;

        /// <summary>
        /// Online in a room, the restart is immediate, and the quick-join master adds one to the
        /// rounds-played property. Offline, the server starts half a second later through
        /// ServerIsInGame, and a client either restarts at once or waits for the server.
        /// </summary>
        public void RestartRoundAgain()
        {
            DebugHelper.Log("Restarting Round in Restartroundagain");

            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                MainMenuManager.Instance.scoreboardPanel.gameObject.SetActive(false);
                LocalPlayer.ShowPlayerToOthersOnly();
                LocalPlayer.ShowPlayer();

                CallRestartEvent();

                //Increase Round Played Count
                if (NetworkManager.Instance.IsQuickJoin && PhotonNetwork.isMasterClient)
                {
                    DebugHelper.Log("Setting Rounds Played : " + PhotonPropertiesHelper.GetNoOfRoundsPlayedProperty() + " + 1");
                    PhotonPropertiesHelper.SetNoOfRoundsPlayedProperty(PhotonPropertiesHelper.GetNoOfRoundsPlayedProperty() + 1);
                }
            }
            else if (LocalPlayer.IsServer())
            {
                this.InvokeActionCancelOnDestroy(ServerIsInGame,0.5f);
            }
            else
            {
                MainMenuManager.Instance.scoreboardPanel.gameObject.SetActive(false);

                _isPlayerInGame = true;

                if (_isServerInGame)
                {
                    DebugHelper.Log("Server is Online and player also online");
                    LocalPlayer.ShowPlayerToOthersOnly();
                    LocalPlayer.ShowPlayer();

                    CallRestartEvent();
                }
                else
                {
                    DebugHelper.Log("Server is not Online but player is Online ");
                    // The server has not announced the new round yet, so the client polls until it
                    // does.
                    Timing.RunCoroutine(WaitForServerToStartGame().CancelWithDestroy(gameObject));
                }

            }
        }

        /// <summary>
        /// Does nothing while the scoreboard panel is active in the hierarchy. This keeps a second
        /// restart from ending the round twice.
        /// </summary>
        private void RestartGame()
        {
            if (!MainMenuManager.Instance.scoreboardPanel.gameObject.activeInHierarchy)
            {
                if (InGameEvents.Instance)
                {
                    InGameEvents.Instance.ResetAllValues();
                }

                if (LocalPlayer != null)
                {
                    Analytics.LogCummulativeValue("Kills", LocalPlayer.playerRoundProgress.NoOfKills);
                }
                
                Analytics.LogEvent((PhotonNetwork.connected) ? "Round_Online" : "Round_LAN");

                AWSManager.Instance.SynchronizeCognitoData();

                DebugHelper.Log("Restart Called and RoundLimit is : " + DataManager.Instance.gameStartData.roundLimit + " : " + _noOfRoundsPlayed);

                if (MainMenuManager.Instance != null)
                {
                    MainMenuManager.Instance.inGamePlayui.StopRoundTimeCountDown();
                }

                if (PhotonNetwork.connected && PhotonNetwork.inRoom && NetworkManager.Instance.IsQuickJoin)
                {
                    DebugHelper.Log("No of Rounds in room Properties :" + PhotonPropertiesHelper.GetNoOfRoundsPlayedProperty() + " : " + torrelio.ui.mazemilitia.DataManager.Instance.continousRoundsInQuickPlay);
                    // When quick-join rounds reach the continuous limit, the client moves to
                    // another room, and the round-end work below still runs.
                    if (PhotonPropertiesHelper.GetNoOfRoundsPlayedProperty() >= torrelio.ui.mazemilitia.DataManager.Instance.continousRoundsInQuickPlay)
                    {
                        NetworkManager.Instance.JoinAnotherRoom();
                    }
                }

                // The return is the last statement of the guarded block, so both paths end after
                // the round-end work.
                OnRoundLimitReachedMethod();
            
                return;
            }
        }
        float GetFreezeTime()
        {
            return DataManager.Instance.gameStartData.freezeTime;
        }

        /// <summary>
        /// Online, remaining time comes from the room, so a player joining mid-round resumes the
        /// same clock; a value of 0 starts the timer with its default length. Offline, the locally
        /// held seconds are used in the same way.
        /// </summary>
        private void StartRound()
        {
            if (InGameEvents.Instance != null)
            {
                InGameEvents.Instance.ResetAllValues();
            }

            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                // Called before the room properties are read, so a client that has just become
                // master can also set the start property below.
                PhotonPropertiesHelper.MakeMeMasterClientIfNeeded();

                secondsRemainingInRound = PhotonPropertiesHelper.GetRemainingTimePropety();
                if (secondsRemainingInRound == 0)
                {
                    GameModeManager.Instance.StartRoundTimer();
                }
                else
                {
                    GameModeManager.Instance.StartRoundTimer(seconds: secondsRemainingInRound);
                }

                if (PhotonNetwork.isMasterClient)
                {
                    PhotonPropertiesHelper.SetGameStartProperty(true);
                }
            }
            else
            {
                if (secondsRemainingInRound == 0)
                {
                    GameModeManager.Instance.StartRoundTimer();
                }
                else
                {
                    GameModeManager.Instance.StartRoundTimer(seconds: secondsRemainingInRound);
                }
            }
   
        }

        IEnumerator<float> RestartTimeout()
        {
            while (true)
            {
                // * If the timer is running out...
                // * The Master client informs all others that the time has run out
                if (PhotonNetwork.isMasterClient && MainMenuManager.Instance!=null && MainMenuManager.Instance.inGamePlayui.remainingTime.Minutes == 0 && MainMenuManager.Instance.inGamePlayui.remainingTime.Seconds <= 2)
                {
                    // Only the master client sends the redirect, when the on-screen time shows 0
                    // minutes and 2 seconds or fewer; others keep polling once a second until
                    // killed or destroyed.
                    Mediator.RpcRedirectToGameRestart();
                    yield break;
                }

                yield return Timing.WaitForSeconds(1);
            }
        }
        
        /// <summary>
        /// Called first in Awake, so the spawn map is empty when Start fills it. It does not reset
        /// the local player or any flags.
        /// </summary>
        public void ResetAllData()
        {
            playerList.Clear();
            playerListWithId.Clear();
            spawnPoints.Clear();

            _positionIndexes.Clear();

        }

        IEnumerator<float> WaitForServerToStartGame()
        {
            LocalPlayer.ShowPlayer();
            // Waits until the server has announced the round and a new remaining time has replaced
            // the full length set at round end. Each pass yields twice before checking again.
            while (secondsRemainingInRound == DataManager.Instance.gameStartData.roundTime * 60 || !_isServerInGame)
            {
                yield return 0.0f;
                yield return 0.0f;
            }

            LocalPlayer.ShowPlayerToOthersOnly();

            _isServerInGame = true;
            _isPlayerInGame = true;

            CallRestartEvent();
        }

        /// <summary>
        /// Freeze time is read before StartRound starts the timer; with a freeze time of 5,
        /// freezeTimePassed is raised 5.5 seconds after the coroutine starts.
        /// </summary>
        IEnumerator<float> WaitTillFreezeTimeForEachRound()
        {
            yield return Timing.WaitForSeconds(0.5f);
            OnFreezeTimeStart();
            float freezeTime = GetFreezeTime();
            StartRound();
            yield return Timing.WaitForSeconds(freezeTime);
            OnFreezeTimePassed();
        }

        IEnumerator<float> WaitTillBuyTimeForEachRound()
        {
            yield return Timing.WaitForSeconds(0.5f);
            yield return Timing.WaitForSeconds(DataManager.Instance.gameStartData.buyTime);
        }

        private void Awake()
        {

            ResetAllData();

            // A second GameManager does not replace the first as Instance, but it still clears the
            // static events and creates a mediator for itself.
            if (_instance == null)
            {
                _instance = this;
            }

            // There is no local player yet, so the setter only stores the value until
            // OnLocalPlayerSet applies it.
            AutoFireOn = DataManager.Instance.gameStartData.autoFire;
            // Clearing the static events here drops handlers from an earlier instance; this runs
            // before OnEnable subscribes this one's listener.
            gameRestart = null;
            cameraModeChanged = null;

            //Initialize Mediator instance
            GameManagerMediator.CreateInstance(this);

            // A sleep timeout of -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on
            // during play.
            Screen.sleepTimeout = -1;

            // Full round length in seconds, for example 5 minutes gives 300;
            // WaitForServerToStartGame compares against the same value.
            secondsRemainingInRound = DataManager.Instance.gameStartData.RoundTime * 60;
        }

        private void OnEnable()
        {
            gameRestart += OnGameRestartListener;
            // A vSyncCount of 2 makes Unity present a frame every second vertical blank.
            QualitySettings.vSyncCount = 2;
        }

        private void OnDisable()
        {
            gameRestart -= OnGameRestartListener;
        }
        

        // * Use this for class initialization
        private void Start()
        {
            // Runs after Awake, so the spawn map has already been cleared when the maze's spawn
            // points are added.
            InitializeMazeData();
            Analytics.LogScreenView("InGamePlay");
        }

        public void OnDestroy()
        {
            applicationIsQuitting = true;
        }
    }
}
