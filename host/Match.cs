// The LAN lobby and match: the LAN panels of the menu, the lobby stand-in that hosts and starts the match, the maze of the
// chosen map and the player object the lobby spawns.
using System;
using System.Linq;
using com.ixnenor.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using PathologicalGames;
using Prototype.NetworkLobby;
using RootMotion.FinalIK;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The LAN panels: dashboard, mode and game set-up, host list, and the lobby's player list with the ready button.
        /// The lobby, kept across scenes, lists its players here and tells this dashboard when the game is lost.
        /// </summary>
        static com.ixnenor.mazemilitia.UIManager Lan(GameObject canvas)
        {
            com.ixnenor.mazemilitia.UIManager ui = canvas.AddComponent<com.ixnenor.mazemilitia.UIManager>();
            LANCreateJoinPanel dashboard = ui.lan_CreateJoinPanel = Add<LANCreateJoinPanel>(canvas, "LANCreateJoinPanel", false);
            Button(dashboard.gameObject, "HostButton", dashboard.OnPrivateButtonClicked);
            Button(dashboard.gameObject, "JoinButton", dashboard.OnJoinButtonClicked);

            LANModeSelectPanel modes = ui.lan_ModeSelectPanel = Add<LANModeSelectPanel>(canvas, "LANModeSelectPanel", false);
            modes.ModeButtons = ModeButtons(modes.gameObject, modes.OnGamemodeShieldImage, modes.DescriptionModeWise, modes.OnClickNextButton);

            LANGameDataSetPanel data = ui.lan_GameDataSetPanel = Add<LANGameDataSetPanel>(canvas, "LANGameDataSetPanel", false);
            Button(data.gameObject, "RoundTimeNextButton", () => data.OnNextButtonClicked("roundtime"));
            Button(data.gameObject, "RoundTimePreviousButton", () => data.OnPreviousButtonClicked("roundtime"));
            Button(data.gameObject, "MapNextButton", () => data.PlusMapNumber(1));
            Button(data.gameObject, "MapPreviousButton", () => data.PlusMapNumber(-1));
            Button(data.gameObject, "CreateButton", data.OnCreateButtonClicked);

            LANJoinGamePanel join = ui.lan_JoinGamePanel = Add<LANJoinGamePanel>(canvas, "LANJoinGamePanel", false);
            join.searchingArea = (RectTransform)Panel(Panel(join.gameObject, "HostList"), "SearchingArea", true).transform;
            for (int slot = 1; slot <= 6; slot++)
                Panel(join.searchingArea.gameObject, "Slot" + slot, true);
            join.hostPrefab = Object("HostCard").AddComponent<HostData>();
            Blanks.Fill(join.hostPrefab);
            Button(join.hostPrefab.gameObject, "JoinButton", join.hostPrefab.OnJoinButtonClicked);
            Engine.MakeAsset(join.hostPrefab.gameObject);

            LANPlayerListPanel players = ui.lan_PlayerListPanel = Add<LANPlayerListPanel>(canvas, "LANPlayerListPanel", false);
            players.readyButton = Button(players.gameObject, "ReadyButton", () => LobbyManager.s_Singleton.SendReadyToBeginMessage()).gameObject;

            LobbyManager lobby = LobbyManager.s_Singleton;
            if (lobby == null)
            {
                lobby = Object("LobbyManager", typeof(LobbyDiscovery)).AddComponent<LobbyManager>();
                lobby.discovery = lobby.GetComponent<LobbyDiscovery>();
                lobby.lobbyScene = Constants.LobbySceneName;
                lobby.playScene = Constants.LanSceneName;
                lobby.gamePlayerPrefab = Engine.MakeAsset(Player());
            }
            lobby.playerListContentTransform = (RectTransform)Panel(players.gameObject, "Players", true).transform;
            lobby.clientDisconnected = dashboard.OnClientDisconnected;
            lobby.discovery.serverDetected = join.OnServerDetected;
            lobby.broadcastData = joined =>
            {
                BroadcastData broadcast = Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.broadcastData;
                broadcast.JoinedPlayerCount = joined;
                broadcast.AvailablePlayerCount = broadcast.maxPlayers - joined;
                return Newtonsoft.Json.JsonConvert.SerializeObject(broadcast);
            };
            return ui;
        }

        /// <summary>
        /// The online panels: the dashboard (quick play or a room of one's own), the mode panel, the room's set-up
        /// with the maze vote, the popup of play invitations that the main menu's invitations button opens, and the
        /// room's player list, opened while the match waits for others, with the friends panel that invites to the
        /// room. The player object every player of a room spawns is kept by the NetworkManager.
        /// </summary>
        static void Online(GameObject canvas, com.ixnenor.mazemilitia.UIManager ui)
        {
            OnlineCreateJoinPanel dashboard = ui.online_CreateJoinPanel = Add<OnlineCreateJoinPanel>(canvas, "OnlineCreateJoinPanel", false);
            Button(dashboard.gameObject, "QuickJoinButton", dashboard.OnQuickJoinButtonClicked);
            Button(dashboard.gameObject, "CreateButton", dashboard.OnCreateButtonClicked);

            OnlineModeSelectPanel modes = ui.online_ModeSelectPanel = Add<OnlineModeSelectPanel>(canvas, "OnlineModeSelectPanel", false);
            modes.ModeButtons = ModeButtons(modes.gameObject, modes.OnGamemodeShieldImage, modes.DescriptionModeWise, modes.OnClickNextButton);

            OnlineGameDataSetPanel data = ui.online_GameDataSetPanel = Add<OnlineGameDataSetPanel>(canvas, "OnlineGameDataSetPanel", false);
            OnlineMazeVotingPanel vote = Add<OnlineMazeVotingPanel>(data.gameObject, "MazeVote");
            foreach (string maze in new[] { "canyon", "forest", "desert", "industry", "snow", "military", "arabic", "warehouse" })
                Button(vote.gameObject, maze, () => vote.MazeName = maze);
            Button(data.gameObject, "CreateButton", data.OnCreateButtonClicked);

            OnlineJoinPopupPanel invitations = Add<OnlineJoinPopupPanel>(canvas, "OnlineJoinPopupPanel", false);
            invitations.content = Object("Content", null, invitations.gameObject).transform;
            invitations.noPendingInvitationText = Add<Text>(invitations.gameObject, "NoPendingInvitationText");
            invitations.declineAllButton = Button(invitations.gameObject, "DeclineAllButton", invitations.OnDeclineAllButtonClicked);
            Button(invitations.gameObject, "CloseButton", () => invitations.gameObject.SetActive(false));
            JoinButton row = Object("InvitedFriend").AddComponent<JoinButton>();
            Add<Text>(row.gameObject, "Name");
            Add<Text>(row.gameObject, "Mode");
            Button(row.gameObject, "YesButton", row.YesButtonClicked);
            Button(row.gameObject, "NoButton", row.NoButtonClicked);
            invitations.InvitedFriendPrefab = Engine.MakeAsset(row.gameObject);
            Button(canvas.GetComponent<MainMenuManager>().mainMenuUi, "InvitationsButton", () => invitations.gameObject.SetActive(true));

            OnlineInviteFriendPanel invite = Add<OnlineInviteFriendPanel>(canvas, "OnlineInviteFriendPanel", false);
            invite.content = Object("Content", null, invite.gameObject).transform;
            InvitableFriendToggle friend = Object("InvitableFriend").AddComponent<InvitableFriendToggle>();
            Blanks.Fill(friend);
            friend.toggle.onValueChanged.AddListener(friend.OnToggleChanged);
            invite.InvitableFriendPrefab = Engine.MakeAsset(friend.gameObject);
            invite.ClearSearch = Button(invite.gameObject, "ClearSearchButton", invite.OnClearSearchBarButtonClicked);
            Button(invite.gameObject, "SearchButton", invite.OnSearch);
            Button(invite.gameObject, "SyncButton", invite.OnClickSyncFriendsList);
            Button(invite.gameObject, "InviteAllButton", invite.OnInviteAllButtonClicked);
            Button(invite.gameObject, "SendButton", invite.OnSendButtonClicked);
            Button(invite.gameObject, "CancelButton", invite.OnCancelButtonClicked).onClick.AddListener(invite.onSendButtonDisable);
            ui.online_JoinGamePanel = Panel(canvas, "OnlineJoinGamePanel");
            ui.online_preStatusHandler = FireBaseHandler.Instance;
            OnlinePlayerListPanel players = ui.online_playerListPanel = Add<OnlinePlayerListPanel>(canvas, "OnlinePlayerListPanel", false);
            players.playerNames = Add<Text>(players.gameObject, "PlayerNames");
            players.inviteFriendPanel = invite;
            Button(players.gameObject, "InviteButton", players.OnInviteButtonClicked);
            Button(players.gameObject, "CloseButton", () => players.gameObject.SetActive(false));
            InGamePlayUI screen = canvas.GetComponent<MainMenuManager>().inGamePlayui;
            screen.waitingForOthers = Panel(screen.gameObject, "waitingForOthers");
            Button(screen.waitingForOthers, "PlayersButton", players.OnEnableInUI);

            if (NetworkManager.Instance.onlinePlayerPrefab == null)
                NetworkManager.Instance.onlinePlayerPrefab = Engine.MakeAsset(Player(true));
        }

        /// <summary>
        /// The match screen's options: auto fire, sound effects and auto aim, each toggle showing the match's setting
        /// when the options button opens the panel.
        /// </summary>
        static void Options(InGamePlayUI screen)
        {
            GameObject options = screen.optionMenuPanel = Panel(screen.gameObject, "OptionMenuPanel");
            Toggle autoFire = Add<Toggle>(options, "AutoFireToggle");
            Toggle sfx = Add<Toggle>(options, "SfxToggle");
            Toggle autoAim = Add<Toggle>(options, "AutoAimToggle");
            Button(screen.gameObject, "OptionsButton", () =>
            {
                Ixnenor.MazeMilitia.Gameplaycode.GameManager match = Ixnenor.MazeMilitia.Gameplaycode.GameManager.Instance;
                (autoFire.isOn, sfx.isOn, autoAim.isOn) = (match.AutoFireOn, match.SfxOn, match.AutoAimOn);
                options.SetActive(true);
            });
            autoFire.onValueChanged.AddListener(on => Ixnenor.MazeMilitia.Gameplaycode.GameManager.Instance.OnAutoFirePropertyChanged(on));
            sfx.onValueChanged.AddListener(on => Ixnenor.MazeMilitia.Gameplaycode.GameManager.Instance.OnSfxChanged(on));
            autoAim.onValueChanged.AddListener(on => Ixnenor.MazeMilitia.Gameplaycode.GameManager.Instance.AutoAimOn = on);
            Button(options, "CloseButton", () => options.SetActive(false));
        }

        /// <summary>
        /// The room's chat: always listening, its window opened by the chat button of the match and respawn screens
        /// (shown in an online room), the latest message shown on either screen.
        /// </summary>
        static void Chat(GameObject canvas, MainMenuManager menu)
        {
            ChatPanel chat = Add<ChatPanel>(canvas, "Chat");
            GameObject window = Panel(chat.gameObject, "Window");
            chat.messageInputField = Add<InputField>(window, "MessageInputField");
            Button(window, "SendButton", chat.SendMessageButtonClicked);
            Button(window, "CloseButton", () => window.SetActive(false));
            foreach (GameObject screen in new[] { menu.inGamePlayui.gameObject, menu.inGameRespawn.gameObject })
            {
                GameObject chatButton = Button(screen, "ChatButton", () => window.SetActive(true)).gameObject;
                chatButton.SetActive(false);
                Text log = Add<Text>(screen, "ChatMessageLog", false);
                if (screen == menu.inGamePlayui.gameObject)
                    (menu.inGamePlayui.chatButton, menu.inGamePlayui.chatMessageLog) = (chatButton, log);
                else
                    (menu.inGameRespawn.chatButton, menu.inGameRespawn.chatMessageLog) = (chatButton, log);
            }
        }

        /// <summary>
        /// A mode panel's buttons: each is named after its mode, its first child marks it chosen, and it shows the mode's
        /// description (listed survival, deathmatch, hardcore); then the panel's next button.
        /// </summary>
        static Button[] ModeButtons(GameObject panel, Action<string> choose, Action<int> describe, UnityEngine.Events.UnityAction next)
        {
            string[] descriptionOrder = { "SurvivalMatch", "DeathMatch", "HardcoreMode" };
            Button[] buttons = descriptionOrder.Select(mode =>
            {
                Button button = Button(panel, mode, () => choose(mode));
                button.onClick.AddListener(() => describe(Array.IndexOf(descriptionOrder, mode)));
                Panel(button.gameObject, "Chosen");
                return button;
            }).ToArray();
            Button(panel, "NextButton", next);
            return buttons;
        }

        /// <summary>
        /// The online match: a match's scene with the spawner of the room's players and the chat's peer, each on a
        /// view of the scene. Its match screen shows from the start, where the room's first player waits for others.
        /// </summary>
        static void OnlineMultiplayer()
        {
            GameObject spawner = Object("PhotonPlayerInstantiation", typeof(PhotonView));
            spawner.GetComponent<PhotonView>().viewID = 1;
            spawner.AddComponent<PhotonPlayerInstantiation>();
            GameObject chat = Object("PhotonChatPeer", typeof(PhotonView));
            chat.GetComponent<PhotonView>().viewID = 2;
            chat.AddComponent<torrelio.networking.mazemilitia.PhotonChatPeer>();
            Match(false);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += ShowMatchScreen;
        }

        static void ShowMatchScreen(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= ShowMatchScreen;
            MainMenuManager.Instance.PlayerIsInGamePlayScene();
        }

        /// <summary>The LAN match: the menu's canvas with its match screens, the maze of the chosen map, the match's managers and the top-view camera.</summary>
        static void LANMultiPlayer()
        {
            Match(true);
        }

        /// <summary>
        /// A match's scene. The match manager's round messages go over UNet on a LAN, over Photon online. The ammo
        /// clip and the weapon pickup find their player when the scene starts, so they lie only in a LAN match's maze,
        /// whose players the lobby spawns with the scene; an online room's come two seconds later.
        /// </summary>
        static void Match(bool lan)
        {
            Menu();
            SpawnPool pool = BulletPool();
            Object("MazeManager").AddComponent<MazeManager>();
            GameObject manager = Object("MatchManager");
            if (lan)
            {
                manager.AddComponent<NetworkIdentity>();
                manager.AddComponent<GameManagerUnet>();
            }
            else
            {
                manager.AddComponent<PhotonView>().viewID = 3;
                manager.AddComponent<GameManagerPhoton>();
            }
            Ixnenor.MazeMilitia.Gameplaycode.GameManager match = manager.AddComponent<Ixnenor.MazeMilitia.Gameplaycode.GameManager>();
            match.maze = Maze(Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.gameStartData.MazeName, lan ? pool : null);
            TopViewCameraFollow topView = Add<TopViewCameraFollow>(Object("TopView"), "TopViewCamera", false);
            topView.camera2D = topView.gameObject.AddComponent<Camera>();
            topView.transform.position = new Vector3(0f, topView.topViewCameraHeight, 0f);
            topView.transform.eulerAngles = new Vector3(90f, 0f, 0f);
            match.minimap = Object("Minimap").AddComponent<bl_MiniMap>();
            Object("MinimapCamera", typeof(Camera), match.minimap.gameObject).transform.localEulerAngles = new Vector3(90f, 0f, 0f);
            match.minimap.gameObject.AddComponent<MinimapCameraController>();
            CameraManager cameras = Object("CameraManager").AddComponent<CameraManager>();
            cameras.playerCamera2D = topView;
            Object("AudioListener").AddComponent<AudioListenerInstance>();
            Blanks.Fill();
        }

        /// <summary>
        /// The menu's background: a maze with a gate at its entrance, and the camera that runs in past the gate along
        /// the first path's points, then circles the maze.
        /// </summary>
        static void Background(MainMenuManager menu)
        {
            GameObject centre = Object("BackgroundMaze");
            centre.transform.position = new Vector3(0f, 0f, 200f);
            GameObject gate = Object("Gate", null, centre);
            GateController controller = gate.AddComponent<GateController>();
            controller.timeToOpen = 2f;
            controller.gateDoors = Object("Doors", null, gate).transform;
            UIBackgroundCameraController camera = menu.backgroundCamera = Object("BackgroundCamera", typeof(Camera), centre).AddComponent<UIBackgroundCameraController>();
            camera.transform.localPosition = new Vector3(0f, 5f, -30f);
            camera.path1ParentTransform = Object("Path1", null, centre).transform;
            camera.path2ParentTransform = Object("Path2", null, centre).transform;
            foreach (Transform path in new[] { camera.path1ParentTransform, camera.path2ParentTransform })
                for (int i = 0; i < 4; i++)
                    Object("Point" + i, null, path.gameObject).transform.localPosition = new Vector3(i % 2 == 0 ? -5f : 5f, 5f, -30f + i * 10f);
            camera.gateController = controller;
        }

        /// <summary>
        /// A maze: a floor and four walls as colliders, a wall across the middle, spawn points "1" to "8", and a watch
        /// tower whose foot takes a player up to its platform and whose platform edge takes it down.
        /// </summary>
        static Maze Maze(string name, SpawnPool pickups)
        {
            Maze maze = Object(name).AddComponent<Maze>();
            Block(maze.gameObject, "Floor", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 60f));
            Block(maze.gameObject, "NorthWall", new Vector3(0f, 2f, 30f), new Vector3(60f, 4f, 1f));
            Block(maze.gameObject, "SouthWall", new Vector3(0f, 2f, -30f), new Vector3(60f, 4f, 1f));
            Block(maze.gameObject, "EastWall", new Vector3(30f, 2f, 0f), new Vector3(1f, 4f, 60f));
            Block(maze.gameObject, "WestWall", new Vector3(-30f, 2f, 0f), new Vector3(1f, 4f, 60f));
            Block(maze.gameObject, "MiddleWall", new Vector3(0f, 2f, 0f), new Vector3(30f, 4f, 1f));
            GameObject spawnPoints = Object("SpawnPoints", null, maze.gameObject);
            for (int i = 0; i < 8; i++)
                Object((i + 1).ToString(), null, spawnPoints).transform.position = new Vector3(i % 2 == 0 ? -20f : 20f, 0f, -24f + i * 6f);

            GameObject tower = Object("WatchTower", null, maze.gameObject);
            tower.transform.position = new Vector3(24f, 0f, 24f);
            Block(tower, "Platform", new Vector3(0f, 5.5f, 0f), new Vector3(4f, 1f, 4f));
            Transform top = Object("Top", null, tower).transform;
            top.localPosition = new Vector3(0f, 6f, 0f);
            Transform foot = Object("Foot", null, tower).transform;
            foot.localPosition = new Vector3(-4f, 0f, -4f);
            WatchTowerClimbHelper up = Climb(tower, "ClimbUp", new Vector3(-2.5f, 1f, 0f), new Vector3(1f, 2f, 2f));
            up.climbingUp = true;
            up.climbUpTeleportPoint = top;
            Climb(tower, "ClimbDown", new Vector3(1.5f, 7f, 1.5f), new Vector3(1f, 2f, 1f)).climbDownTeleportPoint = foot;

            // Along the north wall: a saw that hurts whoever touches it, the sea, and the gate to the target.
            GameObject saw = Object("SawTrap", null, maze.gameObject);
            saw.transform.localPosition = new Vector3(-10f, 1f, 24f);
            BoxCollider blade = saw.AddComponent<BoxCollider>();
            blade.isTrigger = true;
            triggerdamage sawDamage = saw.AddComponent<triggerdamage>();
            sawDamage.setOn = true;
            sawDamage.damage = 20f;
            sawDamage.owner = saw;
            GameObject sea = Object("Sea", typeof(Sea), maze.gameObject);
            sea.transform.localPosition = new Vector3(10f, 0.5f, 24f);
            BoxCollider water = sea.AddComponent<BoxCollider>();
            water.size = new Vector3(6f, 1f, 6f);
            water.isTrigger = true;
            GameObject gate = Object("Gate", null, maze.gameObject, typeof(bl_MiniMapItem));
            gate.transform.localPosition = new Vector3(0f, 0f, 18f);
            GateController controller = gate.AddComponent<GateController>();
            controller.gateType = GateController.GateType.Simple;
            controller.timeToOpen = 1f;
            controller.gateDoors = Object("Doors", null, gate).transform;
            controller.gateDoors.gameObject.tag = Constants.GateTag;
            controller.gateDoors.localPosition = new Vector3(0f, 2f, 0f);
            controller.gateDoors.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 0.5f);
            gate.AddComponent<MinimapMaGateNuBhavishya>();

            // A clip of 30 rounds for the first weapon (the P26), from the pool that takes it back when it is picked up,
            // and the minigun (a weapon number is its place in the table, as the player's weapons are in that order).
            if (pickups != null)
            {
                TriggerClip ammo = Pickup<TriggerClip>(null, "AmmoClip", Vector3.zero);
                ammo.ammo = 30;
                Blanks.LeftEmpty.Add(pickups.Spawn(Engine.MakeAsset(ammo.gameObject), new Vector3(0f, 0.5f, -10f), Quaternion.identity).GetComponent<TriggerClip>());
                Pickup<TriggerWeapon>(maze.gameObject, "WeaponPickup", new Vector3(-10f, 0.5f, -10f)).weaponNumber = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf("M61Vulcan").weaponId;
            }
            Enemies(maze.gameObject);
            return maze;
        }

        /// <summary>
        /// An enemy patrolling four way points in the north-west corner, out of the way between spawn points: it sees a player
        /// within 6 m and its field of view, chases and fires small rockets, and dies of the players' rockets. The gun's
        /// looping clip reloads it at its end, every 3 s.
        /// </summary>
        static void Enemies(GameObject maze)
        {
            EnemyManager manager = Object("Enemies", typeof(EnemyManager), maze).GetComponent<EnemyManager>();
            manager.wayPoints = Object("WayPoints", null, manager.gameObject).transform;
            foreach (Vector3 point in new[] { new Vector3(-26f, 1f, 26f), new Vector3(-22f, 1f, 26f), new Vector3(-22f, 1f, 22f), new Vector3(-26f, 1f, 22f) })
                Object("Point", null, manager.wayPoints.gameObject).transform.localPosition = point;
            GameObject enemy = Panel(manager.gameObject, "Enemy");
            enemy.transform.localPosition = new Vector3(-26f, 1f, 26f);
            SphereCollider range = enemy.AddComponent<SphereCollider>();
            range.isTrigger = true;
            range.radius = 6f;
            enemy.AddComponent<UnityEngine.AI.NavMeshAgent>().stoppingDistance = 0.5f;
            EnemySight sight = enemy.AddComponent<EnemySight>();
            EnemyAI ai = enemy.AddComponent<EnemyAI>();
            Wire(sight, ai);
            EnemyHealth health = enemy.AddComponent<EnemyHealth>();
            health.trigger = enemy.AddComponent<BoxCollider>();
            health.trigger.isTrigger = true;
            ai.gun = Add<BasicLauncherWeapon>(enemy, "Gun");
            ai.gun.muzzle = Object("Muzzle", null, ai.gun.gameObject).transform;
            ai.gun.muzzle.localPosition = new Vector3(0f, 0f, 1f);
            ai.gun.bullet = Projectile<rocket>("EnemyRocket");
            ai.gun.gameObject.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/EnemyGun");
            ai.gun.gameObject.AddComponent<Autoreloader>().gun = ai.gun;
            rocket bullet = ai.gun.bullet.GetComponent<rocket>();
            bullet.damage = 5f;
            bullet.radiusOfEffect = 1f;
            enemy.SetActive(true);
        }

        /// <summary>A pickup taken on contact, which finds its player itself.</summary>
        static T Pickup<T>(GameObject parent, string name, Vector3 localPosition) where T : MonoBehaviour
        {
            GameObject pickup = Object(name, null, parent);
            pickup.transform.localPosition = localPosition;
            pickup.AddComponent<BoxCollider>().isTrigger = true;
            T trigger = pickup.AddComponent<T>();
            Blanks.LeftEmpty.Add(trigger);
            return trigger;
        }

        static void Block(GameObject parent, string name, Vector3 localPosition, Vector3 size)
        {
            GameObject block = Object(name, null, parent);
            block.transform.localPosition = localPosition;
            block.AddComponent<BoxCollider>().size = size;
        }

        static WatchTowerClimbHelper Climb(GameObject tower, string name, Vector3 localPosition, Vector3 size)
        {
            GameObject trigger = Object(name, null, tower);
            trigger.transform.localPosition = localPosition;
            BoxCollider box = trigger.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
            return trigger.AddComponent<WatchTowerClimbHelper>();
        }

        /// <summary>
        /// The player the lobby spawns: a capsule body on the floor with the head's collider on top, the first-person view
        /// (head pitch, camera, arms animator), the third-person camera and model, the laser and one weapon for each gun of
        /// the weapon table.
        /// </summary>
        static GameObject Player(bool online = false)
        {
            GameObject root = Object("Player", online ? typeof(PhotonView) : typeof(NetworkIdentity));
            root.tag = Constants.PlayerTag;
            root.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
            PlayerManager player = root.AddComponent<PlayerManager>();
            (player.playerId = root.AddComponent<PlayerId>()).player = player;
            (player.playerHealth = root.AddComponent<PlayerHealth>()).playerManager = player;
            (player.propackEffector = root.AddComponent<PropackEffector>()).player = player;
            (player.playerDetector = root.AddComponent<PlayerDetector>()).player = player;
            (player.animationController = root.AddComponent<PlayerAnimationController>()).playerManager = player;
            player.playerBoneColliderManager = root.AddComponent<PlayerBoneColliderManager>();
            player.gamePlayEventSync = root.AddComponent<GamePlayEventSync>();
            playercontroller controller = player.playercontroller = root.AddComponent<playercontroller>();
            controller.player = player;
            controller.body = root.AddComponent<Rigidbody>();
            controller.movementSounds = new[] { Add<AudioSource>(root, "Footsteps") };

            player.playerVerticalRotation = Add<PlayerVerticalRotation>(root, "Head");
            player.playerVerticalRotation.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            player.fpsCamera = Camera(player.playerVerticalRotation.gameObject, "FPSCamera", CameraMode.FPS, Vector3.zero);
            controller.headAnimator = Add<Animator>(player.fpsCamera.gameObject, "Arms");
            controller.headAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/FirstPerson");
            Arms(controller.headAnimator.gameObject, player.fpsCamera);
            player.thirdPersonCamera = Camera(root, "ThirdPersonCamera", CameraMode.ThirdPerson, new Vector3(0f, 2.5f, -3f));
            player.thirdPersonCamera.gameObject.SetActive(false);

            player.playerBody = Object("Body", null, root);
            ThirdPersonAnimationController model = player.thirdPersonAnimationController = Add<ThirdPersonAnimationController>(player.playerBody, "Model");
            model.player = player;
            model.animator = model.gameObject.AddComponent<Animator>();
            model.overrideController = Resources.Load<AnimatorOverrideController>("Animators/ThirdPerson");
            (model.aimIk = model.gameObject.AddComponent<AimIK>()).solver.transform = model.transform;
            model.aimTargets = Object("AimTargets", null, model.gameObject).transform;
            model.rootBone = Object("RootBone", null, model.gameObject).transform;
            model.rightHandWeapons = Object("RightHandWeapons", null, model.gameObject).transform;
            model.rightHandWeapons.localPosition = new Vector3(0.3f, 1.4f, 0.7f);
            model.leftHandWeapons = Object("LeftHandWeapons", null, model.gameObject).transform;
            Items(player, model);
            RendererVisibilityManager visibility = root.AddComponent<RendererVisibilityManager>();
            (visibility.animator, visibility.aimik, visibility.player) = (model.animator, model.aimIk, player);
            player.miniMapItem = root.AddComponent<bl_MiniMapItem>();
            Wire(root.AddComponent<MinimapsItemsController>(), player);
            BoxCollider head = Add<BoxCollider>(model.rootBone.gameObject, "HeadBone");
            head.tag = Constants.HeadTag;
            head.transform.localPosition = new Vector3(0f, 2.1f, 0f);
            head.size = new Vector3(0.3f, 0.3f, 0.3f);
            player.playerBoneColliderManager.boneColliders.Add(head);

            WeaponManager weapons = player.weaponManager = root.AddComponent<WeaponManager>();
            weapons.playerManager = player;
            (weapons.laserBeam = Add<LaserBeam>(player.fpsCamera.gameObject, "LaserBeam")).weaponManager = weapons;
            Weapons(player, model);
            // Online, each part's Photon relay carries it between the room's copies of the player.
            if (online)
            {
                foreach (Type relay in new[] { typeof(PlayerIdPhoton), typeof(PlayerHealthPhoton), typeof(PlayerAnimationControllerPhoton), typeof(WeaponManagerPhoton), typeof(PropackEffectorPhoton), typeof(GamePlayEventSyncPhoton), typeof(PlayerManagerPhoton), typeof(TransformSyncPhoton), typeof(PlayerConfigPhoton) })
                    root.AddComponent(relay);
                root.AddComponent<TransformSync>().playerManager = player;
            }
            Blanks.Fill(player.fpsCamera);
            Blanks.Fill(player.thirdPersonCamera);
            return root;
        }

        /// <summary>The first-person arms: two hands on the gun, kept there by full-body IK while looking down the sight.</summary>
        static void Arms(GameObject arms, CameraController camera)
        {
            CharacterBodyControllerUsingIK body = arms.AddComponent<CharacterBodyControllerUsingIK>();
            body.sightWeight = 0f;
            body.fbbIk = arms.AddComponent<FullBodyBipedIK>();
            body.fbbIk.solver.leftHandEffector.bone = body.fbbIk.references.leftHand = Object("LeftHand", null, arms).transform;
            body.fbbIk.solver.rightHandEffector.bone = body.fbbIk.references.rightHand = Object("RightHand", null, arms).transform;
            body.aimIk = arms.AddComponent<AimIK>();
            body.bipedIk = arms.AddComponent<BipedIK>();
            body.currentCamera = camera.gameObject.AddComponent<RootMotion.CameraControllerFPS>();
            body.currentGun = Object("Gun", null, arms).transform;
            body.currentGun.localPosition = new Vector3(0.2f, -0.2f, 0.5f);
            body.gunTarget = Object("GunTarget", null, arms).transform;
            body.gunTarget.localPosition = new Vector3(0f, -0.1f, 0.4f);
            body.aimTarget = Object("AimTarget", null, arms).transform;
        }

        /// <summary>
        /// The model's worn items: a part for each item of the customisation catalogue (body parts with their inner
        /// part), each in a plain material until the player's texture is put on; the config that keeps the worn ones.
        /// </summary>
        static void Items(PlayerManager player, ThirdPersonAnimationController model)
        {
            // On the player's own object, where its Photon relay and view are.
            PlayerConfig config = player.playerConfig = player.gameObject.AddComponent<PlayerConfig>();
            config.player = player;
            config.meshcombiner = model.gameObject.AddComponent<SkinnedMeshCombiner>();
            player.playerHighlighter = model.gameObject.AddComponent<PlayerHighlighter>();
            foreach (PlayerCustomizableItem item in PlayerCustomizableItemsHolder.Instance.playerCustomizableItemList)
            {
                SkinnedMeshRenderer part = Add<SkinnedMeshRenderer>(model.gameObject, "Item" + item.itemId, false);
                part.sharedMaterial = new Material { name = "plain" };
                if (item.category == ItemCategory.body)
                    Add<SkinnedMeshRenderer>(part.gameObject, "Inner").sharedMaterial = new Material { name = "plain" };
                config.bodyItems.Add(new PlayerItem { item = part, texturePrefix = item.category + "_", itemId = item.itemId });
            }
        }

        static CameraController Camera(GameObject parent, string name, CameraMode mode, Vector3 localPosition)
        {
            CameraController camera = Add<CameraController>(parent, name);
            camera.transform.localPosition = localPosition;
            camera.cameraType = mode;
            camera.playerCamera = camera.gameObject.AddComponent<Camera>();
            return camera;
        }
    }
}
