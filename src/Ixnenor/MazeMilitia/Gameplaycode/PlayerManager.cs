using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The player's root: holds its parts, its cameras, its tallies and whether it is alive, and is
    /// registered with the GameManager through its PlayerId.
    /// </summary>
    public class PlayerManager : MonobehaviorBase, IPlayerManagerParticipant
    {
        public PlayerId playerId;
        public PlayerHealth playerHealth;
        public PropackEffector propackEffector;
        public WeaponManager weaponManager;
        public playercontroller playercontroller;
        public PlayerVerticalRotation playerVerticalRotation;
        public PlayerAnimationController animationController;
        public ThirdPersonAnimationController thirdPersonAnimationController;
        public WeaponsInputTrigger inputTrigger;
        public PlayerDetector playerDetector;
        public PlayerBoneColliderManager playerBoneColliderManager;
        public CameraController fpsCamera;
        public CameraController thirdPersonCamera;
        public GameObject playerBody;                   // The character model the others see.
        public bool isInTutorial;
        public float respawnTime = 5f;                  // Seconds from death to the next life, outside a survival match.

        public DamageHandler damageHandler = new DamageHandler();
        public PlayerConfig playerConfig;
        public PlayerHighlighter playerHighlighter;
        public bl_MiniMapItem miniMapItem;
        public GamePlayEventSync gamePlayEventSync;
        /// <summary>The other players the local player's camera sees now, as RendererVisibilityManager reports them.</summary>
        public readonly HashSet<GameObject> visiblePlayers = new HashSet<GameObject>();
        public Action killedEnemy;
        public Action playerDied;
        public Action playerRespawned;
        public Action<float> verticalRotationReceived;   // The aim's pitch, in degrees.

        public GameModePlayerAbilityParameters playerAbilityParameters = new GameModePlayerAbilityParameters();
        public IPlayerObjectProvider playerObjectProvider = new PlayerObjectProviderFromGameManager();
        public PlayerProgress playerMissionProgress = new PlayerProgress();   // The whole match.
        public PlayerProgress playerRoundProgress = new PlayerProgress();     // The current round.

        [SerializeField]
        private bool _isAi;
        private bool _isAlive = true;
        private int _killStreak;    // Kills since the last death, this round.

        public PlayerManagerMediator Mediator { get; set; }

        /// <summary>The first-person controller: the same component as playercontroller.</summary>
        public playercontroller fpsController
        {
            get { return playercontroller; }
        }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        public bool IsServer()
        {
            return Mediator.IsServer();
        }

        public bool IsLocalPlayer()
        {
            return Mediator.IsLocalPlayer();
        }

        /// <summary>The player's body is not shown.</summary>
        public bool isPlayerHidden
        {
            get { return !playerBody.activeSelf; }
        }

        /// <summary>Another player came into the camera's sight (or left it).</summary>
        public void PlayerVisible(GameObject player, bool visible)
        {
            if (visible)
            {
                visiblePlayers.Add(player);
            }
            else
            {
                visiblePlayers.Remove(player);
            }
        }

        public bool IsAlive()
        {
            return _isAlive;
        }

        /// <summary>A round is won by reaching the target.</summary>
        public bool HasWonRound()
        {
            return playerRoundProgress.NoOfWins > 0;
        }

        /// <summary>
        /// The local player is known. In a Photon room the GameManager keeps it until the master
        /// client starts the match; on a LAN it takes it now, and the server starts the match.
        /// </summary>
        public void Initialization()
        {
            playerConfig.Initialize();
            GameManager.Instance.SetLocalPlayer(!PhotonNetwork.inRoom);
        }

        /// <summary>A player joined: the tallies are sent again so that it sees them.</summary>
        public void InitializeAgain()
        {
            SendKillCount(playerMissionProgress.NoOfKills);
            SendDeathCount(playerMissionProgress.NoOfDeaths);
        }

        public void ResetPlayerPosition(int spawnIndex)
        {
            myTransform.position = GameManager.Instance.GetSpawnPositionAt(spawnIndex);
        }

        public Transform GetCurrentCamera()
        {
            CameraController camera = CameraManager.Instance.cameraMode == CameraMode.ThirdPerson ? thirdPersonCamera : fpsCamera;
            return camera.playerCamera.transform;
        }

        public void EnableFPSCamera(bool enable)
        {
            fpsCamera.gameObject.SetActive(enable);
        }

        public void EnableThirdPersonCamera(bool enable)
        {
            thirdPersonCamera.gameObject.SetActive(enable);
        }

        /// <summary>The top view is the camera manager's; the player's own cameras go.</summary>
        public void EnableTopViewCamera()
        {
            EnableFPSCamera(false);
            EnableThirdPersonCamera(false);
        }

        public void SwitchOnLaser(bool on)
        {
            weaponManager.laserBeam.gameObject.SetActive(on);
        }

        /// <summary>The laser's auto fire for the held weapon: on only while the match setting has it on.</summary>
        public void SwitchOnAutoShoot(bool on)
        {
            weaponManager.laserBeam.IsAutoFireOn = on && GameManager.Instance.AutoFireOn;
        }

        public void ShowPlayer()
        {
            playerBody.SetActive(true);
        }

        /// <summary>Tells the other players that this one is in the game again.</summary>
        public void ShowPlayerToOthersOnly()
        {
            SendAvailabilityMessage();
        }

        public void MakePlayerDead(bool headshot)
        {
            _isAlive = false;
            _killStreak = 0;
            playerMissionProgress.NoOfDeaths++;
            playerRoundProgress.NoOfDeaths++;
            playerId.OnPlayerDied();
            playerHealth.OnPlayerDied();
            if (playerDied != null)
            {
                playerDied();
            }
            if (IsLocalPlayer())
            {
                DataManager.Instance.Gamedata.Deaths++;
                SendDeathCount(playerMissionProgress.NoOfDeaths);
            }
            GameManager.Instance.CheckForNotification();
            // A survival match has no second life: the last one standing may reach the target.
            if (IsLocalPlayer() && GameModeManager.Instance.gameMode != GameMode.SurvivalMatch)
            {
                MainMenuManager.Instance.inGamePlayui.respawningUiPanel.EnableInUi();
                this.InvokeActionCancelOnDestroy(RespawnPlayer, respawnTime);
            }
        }

        /// <summary>The next life starts at a spawn point far from every player, with full health.</summary>
        public void RespawnPlayer()
        {
            _isAlive = true;
            myTransform.position = GameManager.Instance.GetSpawnPositionAt(GameManager.Instance.GetNextSpawnPositionOnRespawn());
            playerHealth.OnPlayerSpawned();
            playerId.OnPlayerSpawned();
            if (playerRespawned != null)
            {
                playerRespawned();
            }
            if (IsLocalPlayer())
            {
                MainMenuManager.Instance.inGamePlayui.respawningUiPanel.DisableInUi();
                GameManager.Instance.OnLocalPlayerRespawn();
            }
        }

        /// <summary>A player the mode lets open the gate, once the match allows it, opens it by walking into it.</summary>
        private void OnCollisionEnter(Collision collision)
        {
            if (IsLocalPlayer() && collision.gameObject.tag == Constants.GateTag
                && playerAbilityParameters.CanPlayerOpenGate() && GameManager.Instance.IsPlayerAllowedToOpenGate())
            {
                collision.gameObject.GetComponentInParent<GateController>().OpenGate();
            }
        }

        public void YouKilledEnemy(Transform victim, bool headshot)
        {
            playerMissionProgress.NoOfKills++;
            playerRoundProgress.NoOfKills++;
            if (headshot)
            {
                playerMissionProgress.NoOfHeadShots++;
            }
            if (killedEnemy != null)
            {
                killedEnemy();
            }
            // A streak of two kills or more without dying is an award (double kill and up).
            gamePlayEventSync.EventKillSet(++_killStreak);
            if (IsLocalPlayer())
            {
                if (GameManager.Instance.playerList.Values.Sum(p => p.playerRoundProgress.NoOfKills) == 1)
                {
                    InGameEvents.Instance.FirstBloodEventCall();
                }
                if (headshot)
                {
                    InGameEvents.Instance.HeadShotKillEventCall();
                }
                InGameEvents.Instance.EventKill = _killStreak;
                DataManager.Instance.Gamedata.Kills++;
                weaponManager.currentWeapon.UpdateKillCounter();
                SendKillCount(playerMissionProgress.NoOfKills);
                SendHeadShotCount(playerMissionProgress.NoOfHeadShots);
            }
        }

        /// <summary>Another device's player came back to life there: it lives again here.</summary>
        public void RespawnPlayerReceived()
        {
            RespawnPlayer();
        }

        /// <summary>Another device's player's tallies, as its device counts them.</summary>
        public void ReceiveKillCount(int killCount)
        {
            playerMissionProgress.NoOfKills = killCount;
        }

        public void ReceiveDeathCount(int deathCount)
        {
            playerMissionProgress.NoOfDeaths = deathCount;
        }

        public void ReceiveHeadShotCount(int headShotCount)
        {
            playerMissionProgress.NoOfHeadShots = headShotCount;
        }

        /// <summary>The player jumped: the model others see jumps too.</summary>
        public void Jump()
        {
            thirdPersonAnimationController.Jump();
        }

        /// <summary>The aim's pitch, in degrees, for the model others see.</summary>
        public void SetVerticalRotationForThirdPersonPlayer(float verticalRotation)
        {
            if (verticalRotationReceived != null)
            {
                verticalRotationReceived(verticalRotation);
            }
        }

        /// <summary>The player crouched or stood up: so does the model others see.</summary>
        public void Crouching(bool crouching)
        {
            thirdPersonAnimationController.Crouching(crouching);
        }

        public void SendKillCount(int killCount)
        {
            Mediator.SendKillCount(killCount);
        }

        public void SendDeathCount(int deathCount)
        {
            Mediator.SendDeathCount(deathCount);
        }

        public void SendHeadShotCount(int headShotCount)
        {
            Mediator.SendHeadShotCount(headShotCount);
        }

        public void SendAvailabilityMessage()
        {
            Mediator.SendAvailabilityMessage();
        }

        /// <summary>A new round: everyone plays again with a fresh round tally.</summary>
        public void OnGameRestart()
        {
            _isAlive = true;
            _killStreak = 0;
            playerRoundProgress = new PlayerProgress();
        }

        private void Awake()
        {
            PlayerManagerMediator.CreateInstance(this);
        }

        private IEnumerator Start()
        {
            thirdPersonAnimationController.Initialize();
            // A LAN player is named as the lobby spawned it: this device's own player by its
            // profile, another device's player by the name it joined with. As a name from the
            // server would, it comes after every part's Start, so the item perks build on the
            // health's maximum.
            yield return null;
            if (GetComponent<NetworkIdentity>() != null)
            {
                playerId.SetReceivedPlayerName(IsLocalPlayer() ? DataManager.Instance.Gamedata.playerProfile.playerName : gameObject.name);
            }
            yield return new WaitForSeconds(2);
            GameManager.gameRestart += OnGameRestart;
        }

        private void OnDestroy()
        {
            GameManager.gameRestart -= OnGameRestart;
        }
    }
}
