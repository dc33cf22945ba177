// The scene builders: each creates a scene's objects, adds their components and wires them as the scene file would.
using System;
using System.Linq;
using System.Reflection;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public const string First = "Logo";

        /// <summary>
        /// Menu, lobby, LAN and online scene names each map to the method that builds that scene.
        /// The first scene is keyed under First, so the constructor's load of Scenes.First finds
        /// its builder here.
        /// </summary>
        public static void Register()
        {
            Engine.SceneBuilders[First] = Logo;
            Engine.SceneBuilders[Constants.MainMenuSceneName] = Mainmenu;
            // The LAN lobby's scene, where a LAN game that ended comes back to, is the menu too.
            Engine.SceneBuilders[Constants.LobbySceneName] = Mainmenu;
            Engine.SceneBuilders[Constants.LanSceneName] = LANMultiPlayer;
            Engine.SceneBuilders[Constants.OnlineMultiPlayerSceneName] = OnlineMultiplayer;
            // The gun the armory shows; the art is blank.
            foreach (WeaponUpgradeData gun in WeaponUpgradeDataHolder.Instance.weaponUpgradeDataList)
                Resources.Prefabs["Guns/" + gun.name] = () => new GameObject("Gun", typeof(AssetUnloader));
        }

        /// <summary>
        /// Pairs of display name and language code. The language buttons appear in this order, and
        /// each button passes its own pair to the localisation manager.
        /// </summary>
        static readonly string[][] Languages =
        {
            new[] { "English", "en" }, new[] { "Spanish", "es" }, new[] { "French", "fr" },
            new[] { "German", "de" }, new[] { "Portuguese", "pt" }, new[] { "Russian", "ru" }
        };

        /// <summary>The first scene: the save data, the screen fader, the logo and the language picker.</summary>
        static void Logo()
        {
            // These managers are created first, as plain root objects, before the UI that calls
            // into them is built.
            Object("DataManager").AddComponent<Ixnenor.MazeMilitia.Gameplaycode.DataManager>();
            Object("UpdateChecker").AddComponent<Ixnenor.MazeMilitia.Gameplaycode.UpdateChecker>();
            Object("AudioManager").AddComponent<Ixnenor.MazeMilitia.Gameplaycode.AudioManager>();
            Object("HeyzapAdManager").AddComponent<HeyzapAdManager>();
            // The fader's fadeGroup is set to the CanvasGroup created on its own object.
            // GameObject.Find can reach it because the object was just created active.
            Object("ScreenFader", typeof(CanvasGroup)).AddComponent<torrelio.ui.mazemilitia.ScreenFader>().fadeGroup =
                GameObject.Find("ScreenFader").GetComponent<CanvasGroup>();

            Object("GameModeManager").AddComponent<Ixnenor.MazeMilitia.Gameplaycode.GameModeManager>();
            GameObject aws = Object("AWSManager", typeof(Ixnenor.MazeMilitia.Gameplaycode.AWSCognitoDatabaseManager));
            aws.AddComponent<Ixnenor.MazeMilitia.Gameplaycode.AWSManager>().identityPoolID = "us-east-2:game";
            Object("SendToDB").AddComponent<com.ixnenor.mazemilitia.SendToDB>();
            Object("Server").AddComponent<com.ixnenor.mazemilitia.Server>();
            // The Object helper can add several components: the type in the second argument, then
            // each type after the null parent. All three end up on the one object.
            Object("MyFB", typeof(com.ixnenor.mazemilitia.MyFB), null, typeof(com.ixnenor.mazemilitia.FireBaseHandler), typeof(com.ixnenor.mazemilitia.FBAppRequestReader));
            Object("ClanManager", typeof(com.clans.server.ClanManager), null, typeof(com.clans.support.ClanTimer));
            // The online player object is built with the menu, which the armory's data makes ready.
            Blanks.LeftEmpty.Add(Object("NetworkManager").AddComponent<NetworkManager>());
            StartGameUI start = Object("StartGameUI").AddComponent<StartGameUI>();
            // The popup starts inactive. Its retry and close buttons call back into StartGameUI,
            // and the popup keeps those buttons' objects.
            NoInternetPopup popup = start.noInternetPopup = Add<NoInternetPopup>(start.gameObject, "InternetPopup", false);
            popup.messageText = Add<Text>(popup.gameObject, "Message");
            popup.retryButton = Button(popup.gameObject, "RetryButton", start.OnRetryButtonClicked).gameObject;
            popup.closeButton = Button(popup.gameObject, "CloseButton", start.OnCloseButtonClicked).gameObject;

            GameObject boxObject = Object("SelectLanguageBox");
            // The box is deactivated before its component is added. Unity does not run Awake or
            // OnEnable on an inactive object until it is activated, so the box stays dormant until
            // something shows it.
            boxObject.SetActive(false);
            SelectLanguageBox box = boxObject.AddComponent<SelectLanguageBox>();
            // The list's content is a child of the box, and the language buttons are created under
            // it.
            box.content = (RectTransform)Object("content", null, boxObject).transform;
            foreach (string[] language in Languages)
            {
                Button button = Object(language[0], null, box.content.gameObject, typeof(Image)).AddComponent<Button>();
                // The name and code are copied into locals, so each button's closures keep their
                // own language.
                string name = language[0], code = language[1];
                // Listeners run in the order they were added: the box first handles the button
                // press, and then the language is set.
                button.onClick.AddListener(() => box.LanguageButtonClick(button));
                button.onClick.AddListener(() => LocalizationManager.SetLanguageAndCode(name, code));
            }
            Object("OkButton", null, boxObject, typeof(Image)).AddComponent<Button>().onClick.AddListener(box.OnOkButtonClicked);

            LogoVideoPlayer logo = Object("LogoVideoPlayer").AddComponent<LogoVideoPlayer>();
            logo.selectLanguageBox = boxObject;
            // The logo player and the box each hold a reference to the other, so either one can
            // hand over to the other.
            box.logoVideoPlayer = logo;
            // Blanks.Fill runs last, after this method has set every field it wires by hand.
            Blanks.Fill();
        }

        /// <summary>The main menu.</summary>
        static void Mainmenu()
        {
            // The main menu is the shared menu canvas with nothing added, and the lobby scene uses
            // it as well.
            Menu();
            Blanks.Fill();
        }

        /// <summary>
        /// The menu's canvas, the same in every scene after the first: heading, popups, armory, store,
        /// customisation, news, LAN panels and the match's own screens. The game's settings (GameManager: mode and maze)
        /// are made with the first and kept across scenes, as its one instance.
        /// </summary>
        static MainMenuManager Menu()
        {
            // The settings GameManager survives scene loads through DontDestroyOnLoad. Later menu
            // scenes find the existing instance and skip this block, so only one copy ever exists.
            if (com.ixnenor.mazemilitia.GameManager.Instance == null)
            {
                GameObject settings = Object("GameManager", typeof(com.ixnenor.mazemilitia.GameManager));
                UnityEngine.Object.DontDestroyOnLoad(settings);
                // Until a maze is chosen or voted for, the game plays the warehouse, the maze type it starts with.
                settings.GetComponent<com.ixnenor.mazemilitia.GameManager>().Mazename = "WarehouseMaze";
            }
            GameObject canvas = Object("MainMenuCanvas");
            MainMenuManager menu = canvas.AddComponent<MainMenuManager>();
            menu.mainMenuHeading = Add<MainMenuHeading>(canvas, "MainMenuHeading");
            InviteFriendGunSelect invite = InviteFriends(canvas);
            // The invite button's lambda reaches the panel through the invite variable, so tapping
            // it shows the panel built just above.
            menu.mainMenuHeading.inviteButton = Button(menu.mainMenuHeading.gameObject, "InviteButton", () => invite.gameObject.SetActive(true)).gameObject;

            menu.errorPopup = Add<ErrorPopup>(canvas, "ErrorPopup", false);
            Button(menu.errorPopup.gameObject, "OkButton", menu.errorPopup.OnOkButtonClicked);

            menu.rewardFromServerPopup = Add<RewardFromServerPopup>(canvas, "RewardFromServerPopup", false);
            // The reward images are created in the order Cash, Gold, Diamond, and that order fixes
            // each one's index in the images array. All three start hidden.
            menu.rewardFromServerPopup.images = new[] { "Cash", "Gold", "Diamond" }
                .Select(n => Add<Image>(menu.rewardFromServerPopup.gameObject, n, false)).ToArray();
            Button(menu.rewardFromServerPopup.gameObject, "CollectButton", menu.rewardFromServerPopup.OnCollectButtonClicked);

            menu.dailyBonusRewardPopup = Add<DailyBonusRewardPopup>(canvas, "DailyBonusRewardPopup", false);
            menu.dailyBonusRewardPopup.flashAnimation = Add<FlashAnimation>(menu.dailyBonusRewardPopup.gameObject, "Panel");
            Button(menu.dailyBonusRewardPopup.gameObject, "CollectButton", menu.dailyBonusRewardPopup.OnCollectButtonClicked);

            menu.rewardPopup = Add<RewardPopup>(canvas, "RewardPopup", false);
            menu.rewardPopup.flashAnimation = Add<FlashAnimation>(menu.rewardPopup.gameObject, "Panel");
            Button(menu.rewardPopup.gameObject, "CloseButton", menu.rewardPopup.OnCloseButtonClicked);

            WatchVideoRewardsPopup video = menu.watchVideoRewardsPopup = Add<WatchVideoRewardsPopup>(canvas, "WatchVideoRewardsPopup", false);
            video.watchedRewardCash = Panel(video.gameObject, "Cash");
            video.cashFlashAnimation = video.watchedRewardCash.AddComponent<FlashAnimation>();
            video.cashYouGotValue = Add<Text>(Panel(video.watchedRewardCash, "YouGot", true), "Value");
            video.watchedRewardGold = Panel(video.gameObject, "Gold");
            video.goldFlashAnimation = video.watchedRewardGold.AddComponent<FlashAnimation>();
            video.goldYouGotValue = Add<Text>(Panel(video.watchedRewardGold, "YouGot", true), "Value");
            video.watchedReward1Diamond = Panel(video.gameObject, "Diamond");
            video.diamondFlashAnimation = video.watchedReward1Diamond.AddComponent<FlashAnimation>();
            video.diamondYouGotValue = Add<Text>(Panel(video.watchedReward1Diamond, "YouGot", true), "Value");
            Button(video.gameObject, "CloseButton", video.OnCloseButtonClicked);

            VideoNotAvailablePopup noVideo = menu.videoNotAvailablePopup = Add<VideoNotAvailablePopup>(canvas, "VideoNotAvailablePopup", false);
            Button(noVideo.gameObject, "RetryButton", noVideo.OnRetryButtonClicked);
            Button(noVideo.gameObject, "LeaveButton", noVideo.OnLeaveButtonClicked);

            ClaimDiamondOfferPopup claim = Add<ClaimDiamondOfferPopup>(canvas, "ClaimDiamondOffer");
            claim.claimDiamondPopup = Panel(claim.gameObject, "ClaimDiamondPopup");
            Button(claim.claimDiamondPopup, "WatchVideoButton", claim.WatchVideoGetFreeDiamond);
            Button(claim.claimDiamondPopup, "CloseButton", claim.OnCloseButtonClicked);
            claim.opportunityPopup = Panel(claim.gameObject, "OpportunityPopup");
            Button(claim.opportunityPopup, "LeaveButton", claim.OnLeaveButtonClicked);

            PopupSequencer sequencer = Add<PopupSequencer>(canvas, "PopupSequencer");
            // Sequence numbers 1 to 3 rank the queued popups: the server reward, then the daily
            // bonus, then the ordinary reward.
            sequencer.Sequences.Add(new PopupSequencer.PopupDetails { popupName = "ServerReward", sequenceNo = 1, popupPanel = menu.rewardFromServerPopup.gameObject });
            sequencer.Sequences.Add(new PopupSequencer.PopupDetails { popupName = "DailyBonus", sequenceNo = 2, popupPanel = menu.dailyBonusRewardPopup.gameObject });
            sequencer.Sequences.Add(new PopupSequencer.PopupDetails { popupName = "Reward", sequenceNo = 3, popupPanel = menu.rewardPopup.gameObject });

            menu.notEnoughCashPopup = Add<NotEnoughCashPopup>(canvas, "NotEnoughCashPopup", false);
            Button(menu.notEnoughCashPopup.gameObject, "CloseButton", menu.notEnoughCashPopup.OnCloseButtonClicked);
            Button(menu.notEnoughCashPopup.gameObject, "WatchVideoButton", menu.notEnoughCashPopup.WatchVideoToGetFreeCash);
            // Each shortfall popup gets one button for every matching pack method of its own
            // component. See Buttons below.
            Buttons(menu.notEnoughCashPopup, "Cash", menu.notEnoughCashPopup.gameObject);
            menu.notEnoughGoldPopup = Add<NotEnoughGoldPopup>(canvas, "NotEnoughGoldPopup", false);
            Button(menu.notEnoughGoldPopup.gameObject, "CloseButton", menu.notEnoughGoldPopup.OnCloseButtonClicked);
            Button(menu.notEnoughGoldPopup.gameObject, "WatchVideoButton", menu.notEnoughGoldPopup.WatchVideoToGetFreeGold);
            Buttons(menu.notEnoughGoldPopup, "Gold", menu.notEnoughGoldPopup.gameObject);
            menu.notEnoughDiamondPopup = Add<NotEnoughDiamondPopup>(canvas, "NotEnoughDiamondPopup", false);
            Button(menu.notEnoughDiamondPopup.gameObject, "CloseButton", menu.notEnoughDiamondPopup.OnCloseButtonClicked);
            Button(menu.notEnoughDiamondPopup.gameObject, "WatchVideoButton", menu.notEnoughDiamondPopup.WatchVideoGetFreeDiamond);
            Buttons(menu.notEnoughDiamondPopup, "Diamond", menu.notEnoughDiamondPopup.gameObject);
            menu.cashAnim = Add<FlashAnimation>(menu.mainMenuHeading.gameObject, "Cash");
            menu.goldAnim = Add<FlashAnimation>(menu.mainMenuHeading.gameObject, "Gold");
            IAPurchaser packs = Object("IAPurchaser").AddComponent<IAPurchaser>();

            GameObject timers = Panel(canvas, "Timers", true);
            timers.AddComponent<TimerConnection>();
            timers.AddComponent<TimerUpgrader>();
            // The pro-pack timer and the bonus timer are the same BoostTimer component.
            menu.propackTimer = menu.xpandBonusTimer = timers.AddComponent<BoostTimer>();
            menu.profilePanel = Add<ProfilePanel>(canvas, "ProfilePanel", false);
            menu.inGamePlayui = Add<InGamePlayUI>(canvas, "InGamePlayUI", false);
            menu.inGamePlayui.gunStatus = Add<GunStatus>(menu.inGamePlayui.gameObject, "GunStatus");
            menu.inGamePlayui.respawningUiPanel = Add<RespawningUiPanel>(menu.inGamePlayui.gameObject, "RespawningUiPanel", false);
            // The event banner and its image sit under the in-game UI, so they show only while
            // that UI is active.
            InGameEvents events = Add<InGameEvents>(menu.inGamePlayui.gameObject, "InGameEvents");
            events.inGamePlayEvents = Panel(events.gameObject, "Banner");
            events.inGamePlayEventImage = Add<Image>(events.inGamePlayEvents, "Image");
            Add<Text>(events.inGamePlayEventImage.gameObject, "Name");
            menu.inGameRespawn = Add<InGameRespawn>(canvas, "InGameRespawn", false);
            menu.scoreboardPanel = Scoreboard(canvas);
            menu.globalRank = Add<GlobalRank>(canvas, "GlobalRank", false);

            menu.mainMenuUi = Panel(canvas, "MainMenuUi", true);
            // The armory must be assigned before the next line, because
            // menu.gunSelectScript.EnableInUi binds to that instance when the line runs, not when
            // the button is tapped.
            menu.gunSelectScript = Armory(canvas);
            // The armory button has two listeners, run in order: first the camera moves, then the
            // armory panel opens.
            Button(menu.mainMenuUi, "ArmoryButton", menu.OnWeaponCameraMovement).onClick.AddListener(menu.gunSelectScript.EnableInUi);
            menu.backButton = Button(canvas, "BackButton", menu.OnBackButtonPressed).gameObject;
            com.ixnenor.mazemilitia.UIManager lan = Lan(canvas);
            lan.clanPanel = Clans(canvas);
            // The lambda reads lan.lan_CreateJoinPanel only when tapped. It hides the main menu
            // before opening the LAN create/join panel, so only one of the two is shown.
            Button(menu.mainMenuUi, "LANButton", () =>
            {
                menu.mainMenuUi.SetActive(false);
                lan.lan_CreateJoinPanel.EnableInUi();
            });
            // Online fills in lan's online panels. The online button below reads
            // lan.online_CreateJoinPanel only at tap time, so that panel must exist before the
            // first tap.
            Online(canvas, lan);
            Button(menu.mainMenuUi, "OnlineButton", () =>
            {
                menu.mainMenuUi.SetActive(false);
                lan.online_CreateJoinPanel.EnableInUi();
            });
            Chat(canvas, menu);
            Button(menu.inGamePlayui.gameObject, "CameraButton", () => CameraManager.Instance.GotoNextCameraMode());
            Button(menu.inGamePlayui.gameObject, "LeaveButton", menu.inGamePlayui.OnDisconnectButton);
            Options(menu.inGamePlayui);
            Button(menu.inGamePlayui.gameObject, "MedkitButton", menu.inGamePlayui.OnMedkitButton);
            // The local player is looked up from the gameplay GameManager at tap time. The button
            // is usable only once a match has a local player.
            Button(menu.inGamePlayui.gameObject, "RemoteC4Button", () => Ixnenor.MazeMilitia.Gameplaycode.GameManager.Instance.LocalPlayer.weaponManager.UseRemoter());
            // The store is built here, and its EnableInUI method is bound to the button at the
            // same moment.
            Button(menu.mainMenuUi, "StoreButton", Store(canvas, packs).EnableInUI);
            Customization(canvas, menu);
            Background(menu);
            // Customization has already set menu.playerCustomization and menu.uiCameraController.
            // On a tap, the menu hides, the customisation panel opens and the camera turns to the
            // character, in that order.
            Button(menu.mainMenuUi, "CustomizeButton", () =>
            {
                menu.mainMenuUi.SetActive(false);
                menu.playerCustomization.EnableInUi();
                menu.uiCameraController.SwitchedToCharacterCustomization();
            });
            Button(menu.mainMenuUi, "ProfileButton", () => menu.profilePanel.gameObject.SetActive(true));
            TwoButtonPopup twoButtons = Add<TwoButtonPopup>(canvas, "TwoButtonPopup");
            twoButtons.connectFBPopup = Panel(twoButtons.gameObject, "ConnectFBPopup");
            twoButtons.Earn5DiamondIcon = Panel(twoButtons.connectFBPopup, "Earn5DiamondIcon");
            // Each two-button popup's buttons sit inside its own panel. The main menu and the
            // profile panel open these panels through the popup component.
            Button(twoButtons.connectFBPopup, "ConnectButton", twoButtons.OnConnectButtonClicked);
            Button(twoButtons.connectFBPopup, "LeaveButton", twoButtons.OnLeaveButtonClicked);
            twoButtons.logOutPopup = Panel(twoButtons.gameObject, "LogOutPopup");
            Button(twoButtons.logOutPopup, "YesButton", twoButtons.OnYesButtonClicked);
            Button(twoButtons.logOutPopup, "NoButton", twoButtons.OnNoButtonClicked);
            Button(menu.mainMenuUi, "ConnectFBButton", twoButtons.OpenConnectFBPopup);
            Button(menu.profilePanel.gameObject, "LogOutButton", twoButtons.OpenLogOutPopup);
            menu.newsFeedUiPanel = NewsFeed(canvas);
            // The news button also hides the heading, and opens the feed through its own
            // OnEnableUI instead of by activating the object.
            Button(menu.mainMenuUi, "NewsButton", () =>
            {
                menu.mainMenuUi.SetActive(false);
                menu.mainMenuHeading.gameObject.SetActive(false);
                menu.newsFeedUiPanel.OnEnableUI();
            });
            Object("MainMenuRecommendItem").AddComponent<MainMenuRecommendItem>();

            menu.cratePanelScript = Add<CratePanel>(canvas, "CratePanel");
            // The ad crate button claims with argument 2.
            Button adCrate = Button(menu.cratePanelScript.gameObject, "AdCrate", () => menu.cratePanelScript.OnPressedClaimButton(2));
            RentCrateTimer rentCrate = Add<CrateTimer>(menu.cratePanelScript.gameObject, "RentCrateTimer");
            // CrateButtons has two entries: index 0 is the ad crate and index 1 the rent crate.
            // The button at index 1 is put on the timer's own object.
            menu.cratePanelScript.CrateButtons = new[] { adCrate, rentCrate.gameObject.AddComponent<Button>() };
            // The timer's rentCrateButton is the same Button as CrateButtons[1], so both
            // references affect one control.
            rentCrate.rentCrateButton = menu.cratePanelScript.CrateButtons[1];
            rentCrate.rentCrateButton.onClick.AddListener(rentCrate.ClaimCreate);
            // The money object starts shown and the timer object starts hidden.
            rentCrate.moneyObject = Panel(rentCrate.gameObject, "Money", true);
            rentCrate.TimerObject = Panel(rentCrate.gameObject, "Timer");
            rentCrate.rentCrateTimerText = Add<Text>(rentCrate.TimerObject, "TimerText");
            return menu;
        }

        /// <summary>Inviting Facebook friends for cash: a row a friend, search, invite all, send.</summary>
        static InviteFriendGunSelect InviteFriends(GameObject canvas)
        {
            InviteFriendGunSelect invite = Add<InviteFriendGunSelect>(canvas, "InviteFriendPanel", false);
            // isCashGold is set to true on the invite panel.
            invite.isCashGold = true;
            invite.content = Object("Content", null, invite.gameObject).transform;
            // The friend row is built as a scene object first. It is filled, wired and shown, and
            // only then turned into the template that each listed friend copies.
            FreeFriendInvite row = Object("FriendRow").AddComponent<FreeFriendInvite>();
            // This comes before row.toggle and row.cashImage are used, because this method sets
            // neither field itself.
            Blanks.Fill(row);
            row.toggle.onValueChanged.AddListener(row.OnToggleChanged);
            row.cashImage.SetActive(true);
            // Every listener and state set on the row before this line is part of the template, so
            // every row made from it arrives with them.
            invite.InitObject = Engine.MakeAsset(row.gameObject);
            invite.ClearSearch = Button(invite.gameObject, "ClearSearchButton", invite.OnClearSearchBarButtonClicked);
            Button(invite.gameObject, "SearchButton", invite.OnSearch);
            Button(invite.gameObject, "InviteAllButton", invite.OnInviteAllButtonClicked);
            Button(invite.gameObject, "SendButton", invite.OnSendButtonClicked);
            Button(invite.gameObject, "CloseButton", () => invite.gameObject.SetActive(false));
            return invite;
        }

        /// <summary>The clan screen: header buttons, the join panel, the player's clan and its war.</summary>
        static com.clans.UI.ClanPanel Clans(GameObject canvas)
        {
            // The panel starts hidden, and the UIManager keeps it as its clanPanel. Only the clan
            // war panel is inactive inside it.
            com.clans.UI.ClanPanel clans = Add<com.clans.UI.ClanPanel>(canvas, "ClanPanel", false);
            clans.headerButtonPanel = Add<com.clans.UI.ClanHeaderButtonPanel>(clans.gameObject, "HeaderButtonPanel");
            clans.joinClanPanel = Add<com.clans.UI.JoinClanPanel>(clans.gameObject, "JoinClanPanel");
            clans.myClanWarPanel = Add<com.clans.UI.MyClanWarPanel>(clans.gameObject, "MyClanWarPanel", false);
            return clans;
        }

        /// <summary>The end-of-round scoreboard: a row for each player, the rewards, the 2x bonus, Play Again and its reminder.</summary>
        static ScoreboardPanel Scoreboard(GameObject canvas)
        {
            ScoreboardPanel board = Add<ScoreboardPanel>(canvas, "ScoreboardPanel", false);
            // The container is cast to RectTransform. The player rows are created under it, below
            // the header added next.
            board.containerTransform = (RectTransform)Panel(board.gameObject, "Players", true).transform;
            // The rows' header: the container's first child, which emptying the rows keeps.
            Panel(board.containerTransform.gameObject, "Header", true);
            board.scoreboardPlayerPrefab = Object("ScoreboardPlayer").AddComponent<ScoreboardPlayer>();
            Blanks.Fill(board.scoreboardPlayerPrefab);
            // The row is filled and then made a template. Each player's row at the end of a round
            // is made from it.
            Engine.MakeAsset(board.scoreboardPlayerPrefab.gameObject);
            // The reward animations are ordered XP, Gold, Cash, and that order fixes their indices
            // in the array.
            board.animations = new[] { Add<FlashAnimation>(board.gameObject, "RewardXp"), Add<FlashAnimation>(board.gameObject, "RewardGold"), Add<FlashAnimation>(board.gameObject, "RewardCash") };
            board.playAgainButton = Button(board.gameObject, "PlayAgainButton", board.PlayAgainButtonClicked);
            board.twoXClaimButton = Button(board.gameObject, "TwoXClaimButton", board.OnX2ClaimButtonClicked);
            // The restart notice starts hidden inside its panel. The board keeps only the text.
            board.gameRestartText = Add<Text>(Panel(board.gameObject, "GameRestart"), "Text");
            // The popup holds two panels: an offer to claim the 2x bonus, and a notice shown after
            // claiming.
            DidNotClaimBonusPopup popup = board.didNotClaimBonusPopup = Add<DidNotClaimBonusPopup>(board.gameObject, "DidNotClaimBonusPopup", false);
            popup.opportunityPopup = Panel(popup.gameObject, "OpportunityPopup");
            Button(popup.opportunityPopup, "Claim2xButton", popup.OnClaim2xButtonClicked);
            Button(popup.opportunityPopup, "LeaveButton", popup.OnLeaveButtonClick);
            popup.afterClaimBonusPopup = Panel(popup.gameObject, "AfterClaimBonusPopup");
            Button(popup.afterClaimBonusPopup, "CloseButton", popup.OnCloseButtonClick);
            return board;
        }

        /// <summary>The news feed: four slides with their dots, the offer list and the offer item prefab.</summary>
        static NewsFeedPanel NewsFeed(GameObject canvas)
        {
            NewsFeedPanel news = Add<NewsFeedPanel>(canvas, "NewsFeedPanel", false);
            // Enumerable.Range(1, 4) gives 1, 2, 3, 4, so the slides are named Slide1 to Slide4
            // and stored at indices 0 to 3. The dots follow the same scheme.
            news.slidePanel = Enumerable.Range(1, 4).Select(i => Panel(news.gameObject, "Slide" + i)).ToArray();
            GameObject dots = Panel(news.gameObject, "Dots", true);
            news.panelSlider = Enumerable.Range(1, 4).Select(i => Add<Image>(dots, "Dot" + i)).ToArray();
            news.selecterSliderImage = Add<Image>(dots, "Selector");
            news.content = Panel(news.gameObject, "Content", true).transform;
            Button(news.gameObject, "NextSlideButton", news.NextSlide);
            Button(news.gameObject, "PreviousSlideButton", news.PreviousSlide);
            Button(news.gameObject, "BackButton", news.BackButton);
            Button(news.gameObject, "FacebookButton", news.FacebookButtonClicked);
            Button(news.gameObject, "InstagramButton", news.InstagramButtonCalled);
            Button(news.gameObject, "ForumButton", news.ForumButtonClicked);
            Button(news.gameObject, "WebsiteButton", news.GameWebsiteButtonClicked);
            Button(news.gameObject, "YoutubeButton", news.YoutubeChannelButtonClicked);
            Button(news.gameObject, "SupportButton", news.SupportButtonClicked);
            for (int i = 0; i < news.slidePanel.Length; i++)
            {
                // A slide's newsScreen is its 1-based number, so the index i matches the slide
                // named "Slide" + (i + 1).
                NewsScreens slide = news.slidePanel[i].AddComponent<NewsScreens>();
                slide.newsScreen = i + 1;
                slide.titleText = Add<Text>(news.slidePanel[i], "Title");
                slide.descriptionText = Add<Text>(news.slidePanel[i], "Description");
                slide.youtubLogo = Add<Image>(news.slidePanel[i], "Logo");
                // The watch button's icon and its two texts are children of the button, so they
                // show and hide with it.
                Button watch = Button(news.slidePanel[i], "WatchButton", slide.OnWatchButtonClick);
                slide.youtubeIcon = Add<Image>(watch.gameObject, "Icon");
                slide.watchButtonText = Add<Text>(watch.gameObject, "Text");
                slide.iconLessWatchButtonText = Add<Text>(watch.gameObject, "IconLessText");
            }
            news.notificationPrefab = Object("NotificationPrefab").AddComponent<NotificationPrefab>();
            // The notification item is filled and then made a template, which the feed's content
            // copies for each offer.
            Blanks.Fill(news.notificationPrefab);
            Engine.MakeAsset(news.notificationPrefab.gameObject);
            return news;
        }

        // Each gun's class, in the armory's order: primary, secondary, equipment.
        static readonly string[] GunClasses =
        {
            "SMG", "Assault Rifle", "Assault Rifle", "SMG", "Shotgun", "Assault Rifle", "Assault Rifle", "Shotgun", "Assault Rifle",
            "Shotgun", "Assault Rifle", "Bow", "Crossbow", "Grenade Launcher", "Grenade Launcher", "Sniper", "Rocket Launcher",
            "Machine Gun", "Minigun", "Sniper", "Grenade Launcher", "Sniper", "Pistol", "Pistol", "Pistol", "Revolver", "Shield",
            "Revolver", "Grenade", "Explosive", "Health"
        };

        /// <summary>The armory: tabs, the gun's stats and prices, its buttons and the upgrade popup.</summary>
        static GunSelectScripts Armory(GameObject canvas)
        {
            GameObject panel = Panel(canvas, "GunSelect");
            GunSelectScripts guns = panel.AddComponent<GunSelectScripts>();
            // The classes are appended to gunClassInfo in the array's order.
            guns.gunClassInfo.AddRange(GunClasses);
            guns.primaryWeapon = Button(panel, "PrimaryTab", guns.OnPrimaryWeaponButtonClicked);
            guns.secondaryWeapon = Button(panel, "SecondaryTab", guns.OnSecondaryWeaponButtonClicked);
            guns.equipment = Button(panel, "EquipmentTab", guns.OnEquipmentButtonClicked);
            guns.nextButton = Button(panel, "NextButton", guns.NextGunButtonSelect);
            guns.previousButton = Button(panel, "PreviousButton", guns.PreviousGunButtonSelect);
            guns.buyButton = Button(panel, "BuyButton", guns.OnBuyButtonPressed);
            guns.rentButton = Button(panel, "RentButton", guns.OnRentButtonPressed);
            guns.upgradeButton = Button(panel, "UpgradeButton", guns.OnUpgradeButtonPressed);
            // The free upgrade button runs the same handler as the paid one.
            guns.freeUpgradeButton = Button(panel, "FreeUpgradeButton", guns.OnUpgradeButtonPressed);
            guns.rentTimerCircle = Add<Image>(panel, "RentTimerCircle", false);
            guns.rentTimer = Add<Text>(panel, "RentTimer", false);
            guns.upgradeTimerCircle = Add<Image>(panel, "UpgradeTimerCircle", false);
            guns.upgradeTimer = Add<Text>(guns.upgradeTimerCircle.gameObject, "UpgradeTimer");
            guns.skip10Min = Button(guns.upgradeTimerCircle.gameObject, "Skip10MinButton", guns.OnSkip10MinuteButtonPressed);
            guns.instantDelivery = Button(guns.upgradeTimerCircle.gameObject, "InstantDeliveryButton", guns.OnInstantDeliveryButtonPressed);
            guns.instantDeliveryPrice = Add<Text>(guns.instantDelivery.gameObject, "Price");
            guns.equipButton = Button(panel, "EquipButton", guns.OnEquipButtonPressed);
            guns.freeCashGold = Button(panel, "FreeCashGoldButton", guns.OnFreeButtonClicked);
            GameObject stats = Panel(panel, "Stats", true);
            // Every stat has a "Now" slider and a "Next" slider under one shared panel. The Next
            // slider's parent is taken from the Now slider, so the two always sit together.
            guns.power = Add<Slider>(Panel(stats, "Power", true), "Now");
            guns.power2 = Add<Slider>(guns.power.transform.parent.gameObject, "Next");
            guns.clip = Add<Slider>(Panel(stats, "Clip", true), "Now");
            guns.clip2 = Add<Slider>(guns.clip.transform.parent.gameObject, "Next");
            guns.fireRate = Add<Slider>(Panel(stats, "FireRate", true), "Now");
            guns.fireRate2 = Add<Slider>(guns.fireRate.transform.parent.gameObject, "Next");
            guns.reload = Add<Slider>(Panel(stats, "Reload", true), "Now");
            guns.reload2 = Add<Slider>(guns.reload.transform.parent.gameObject, "Next");
            guns.gunUpgradeLevelNo = Add<Text>(Panel(stats, "UpgradeLevel", true), "Value");
            guns.afterGunPurchasePanel = Panel(panel, "AfterGunPurchase");
            Add<Image>(guns.afterGunPurchasePanel, "GunImage");
            Add<Text>(guns.afterGunPurchasePanel, "GunName", false);
            // The OK button is hidden, so only the gun image and the name remain in the
            // after-purchase panel.
            Button(guns.afterGunPurchasePanel, "OkButton", guns.OnOkButtonClick).gameObject.SetActive(false);
            guns.afterGunPurchasePanel.AddComponent<FlashAnimation>();

            // The popup's equip button is the only one the popup keeps in a field. The close
            // button is just wired.
            GunUpgradePopup popup = guns.gunUpgradePopup = Add<GunUpgradePopup>(panel, "GunUpgradePopup", false);
            Panel(popup.gameObject, "Panel", true);
            popup.equipedButton = Button(popup.gameObject, "EquipButton", popup.EquipedButtonClick);
            Button(popup.gameObject, "CloseButton", popup.OnCloseButtonClick);
            guns.checkRentTimer = panel.AddComponent<CheckRentTimer>();
            guns.checkUpgradeTimer = panel.AddComponent<CheckUpgradeTimer>();
            panel.AddComponent<SortingGunsButton>();
            return guns;
        }

        /// <summary>The store: four tabs, each showing its list; the offer tab asks a guest to sign in to buy.</summary>
        static InAppPurchaseUI Store(GameObject canvas, IAPurchaser packs)
        {
            InAppPurchaseUI store = Add<InAppPurchaseUI>(canvas, "Store", false);
            // The local function takes the store fields as out parameters. Each call fills that
            // tab's highlighted and normal images directly.
            Button Tab(string name, UnityEngine.Events.UnityAction onClick, out Image highlighted, out Image normal)
            {
                Button tab = Button(store.gameObject, name, onClick);
                highlighted = Add<Image>(tab.gameObject, "Highlighted");
                normal = Add<Image>(tab.gameObject, "Normal");
                return tab;
            }
            store.offerButton = Tab("OfferTab", store.OnOfferButtonClicked, out store.offerButtonH, out store.offerButtonN);
            store.cashButton = Tab("CashTab", store.OnCashButtonClicked, out store.cashButtonH, out store.cashButtonN);
            store.goldButton = Tab("GoldTab", store.OnGoldButtonClicked, out store.goldButtonH, out store.goldButtonN);
            store.diamondButton = Tab("DiamondTab", store.OnDiamondButtonClicked, out store.diamondButtonH, out store.diamondButtonN);
            store.offerRect = Add<ScrollRect>(store.gameObject, "OfferList");
            store.cashRect = Add<ScrollRect>(store.gameObject, "CashList");
            Button(store.cashRect.gameObject, "FreeCashButton", store.WatchVideoToGetFreeCash);
            // Cash and gold pack buttons come from the purchaser's methods, but diamond pack
            // buttons come from the store's own methods.
            Buttons(packs, "Cash", store.cashRect.gameObject);
            store.goldRect = Add<ScrollRect>(store.gameObject, "GoldList");
            Button(store.goldRect.gameObject, "FreeGoldButton", store.WatchVideoToGetFreeGold);
            Buttons(packs, "Gold", store.goldRect.gameObject);
            store.diamondRect = Add<ScrollRect>(store.gameObject, "DiamondList");
            Button(store.diamondRect.gameObject, "FreeDiamondButton", store.WatchVideoGetFreeDiamond);
            Buttons(store, "Diamond", store.diamondRect.gameObject);
            InAppPopup popup = Add<InAppPopup>(store.gameObject, "InAppPopup", false);
            popup.androidButtons = Panel(popup.gameObject, "Buttons", true);
            Button(popup.androidButtons, "LoginFbToBuyButton", popup.OnLoginFbToBuyButtonClick);
            Button(popup.androidButtons, "LaterButton", popup.OnClickLaterButtonClicked);
            // Tapping the sign-in button on the offer list only activates the in-app popup. The
            // popup's own buttons do the rest.
            Button(store.offerRect.gameObject, "LoginToBuyButton", () => popup.gameObject.SetActive(true));
            Button(store.gameObject, "CloseButton", store.DisableInUI);
            return store;
        }

        /// <summary>A button for each "Get…" method of the component that ends in the currency: its packs.</summary>
        static void Buttons(Component target, string currency, GameObject parent)
        {
            // Only public methods with no parameters whose names start with "Get" and end with the
            // currency are matched. For example, a method GetSmallCash gives a child button named
            // GetSmallCashButton, which calls that method on the same component.
            foreach (MethodInfo get in target.GetType().GetMethods().Where(m => m.Name.StartsWith("Get") && m.Name.EndsWith(currency) && m.GetParameters().Length == 0))
                Button(parent, get.Name + "Button", (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), target, get));
        }

        /// <summary>
        /// Character customisation: the model with a part for each catalogue item, the camera that turns to it, and
        /// the lists to preview, buy and equip items and textures.
        /// </summary>
        static void Customization(GameObject canvas, MainMenuManager menu)
        {
            var catalogue = PlayerCustomizableItemsHolder.Instance.playerCustomizableItemList;
            PlayerBodyReference model = Object("Character").AddComponent<PlayerBodyReference>();
            // The parts list gets one slot for each id from 0 to the largest item id, so a part
            // can be stored at its id. Ids 0, 3 and 7 give 8 slots, 5 of them left null. An empty
            // catalogue makes Max throw.
            model.playerBodyParts.AddRange(new PlayerItem[catalogue.Max(item => item.itemId) + 1]);
            foreach (PlayerCustomizableItem item in catalogue)
            {
                GameObject part = Object("Item" + item.itemId, typeof(SkinnedMeshRenderer), model.gameObject);
                if (item.category == ItemCategory.body)
                    Object("Inner", typeof(SkinnedMeshRenderer), part);
                // The texture prefix is the category's enum name followed by an underscore, for
                // example "body_".
                model.playerBodyParts[item.itemId] = new PlayerItem { item = part.GetComponent<SkinnedMeshRenderer>(), texturePrefix = item.category + "_", itemId = item.itemId };
            }

            GameObject pivot = Object("CameraPivot", typeof(Orbit_Camera));
            UiCameraController camera = menu.uiCameraController = Object("UiCamera", null, pivot).AddComponent<UiCameraController>();
            // The orbiter is the Orbit_Camera on the camera's parent pivot.
            camera.cameraOrbiter = pivot.GetComponent<Orbit_Camera>();
            // The camera touch pad starts hidden.
            camera.cameraTouchPad = Panel(canvas, "CameraTouchPad");
            // The character screen position is (0, 1, -3).
            camera.characterScreenPosition = new Vector3(0f, 1f, -3f);

            PlayerCustomization custom = menu.playerCustomization = Add<PlayerCustomization>(canvas, "PlayerCustomization", false);
            custom.playerBodyReference = model;
            // The four texture values give the texture rows ids 1 to 4, one row for each entry.
            custom.texturesValueStore = new[] { 2, 3, 4, 5 };
            GameObject lists = Panel(custom.gameObject, "ItemLists", true);
            ScrollRect List(GameObject parent, string name)
            {
                ScrollRect list = Add<ScrollRect>(parent, name);
                list.content = (RectTransform)Panel(list.gameObject, "Content", true).transform;
                return list;
            }
            void Row(ScrollRect list, string name, int id, UnityEngine.Events.UnityAction onClick)
            {
                // Each row is a button carrying an ItemManager with that id. Its selected image
                // and equipped mark start hidden, and the locked mark starts shown.
                ItemManager row = Button(list.content.gameObject, name + id, onClick).gameObject.AddComponent<ItemManager>();
                row.itemID = id;
                row.selectedItem = Add<Image>(row.gameObject, "Selected", false);
                row.lockedMark = Panel(row.gameObject, "Locked", true);
                row.equippedMark = Panel(row.gameObject, "Equipped");
            }
            custom.headScrollView = List(lists, "HeadList");
            custom.bodyScrollView = List(lists, "BodyList");
            custom.pantScrollView = List(lists, "PantList");
            foreach (PlayerCustomizableItem item in catalogue)
            {
                // Body and head items get their own lists. Every other category goes into the pant
                // list.
                ScrollRect list = item.category == ItemCategory.body ? custom.bodyScrollView : item.category == ItemCategory.head ? custom.headScrollView : custom.pantScrollView;
                Row(list, "Item", item.itemId, () => custom.OnClickedItem(item.itemId));
            }
            custom.textureScrollView = List(Panel(custom.gameObject, "TextureList", true), "Textures");
            for (int id = 1; id <= custom.texturesValueStore.Length; id++)
            {
                // A for loop shares one variable across iterations. Without this copy every
                // closure would see the final id and pass 5 instead of 1 to 4.
                int texture = id;
                Row(custom.textureScrollView, "Texture", texture, () => custom.OnClickedTextureItem(texture));
            }
            custom.headViewButton = Button(custom.gameObject, "HeadTab", custom.OnHeadButtonClick);
            custom.bodyViewButton = Button(custom.gameObject, "BodyTab", custom.OnBodyButtonClick);
            custom.pantViewButton = Button(custom.gameObject, "PantTab", custom.OnPantButtonClick);
            custom.headInfoBtn = Button(custom.gameObject, "HeadInfoButton", custom.OnHeadInformationButtonClick);
            custom.bodyInfoBtn = Button(custom.gameObject, "BodyInfoButton", custom.OnBodyInformationButtonClick);
            custom.pantInfoBtn = Button(custom.gameObject, "PantInfoButton", custom.OnPantInformationButtonClick);
            // The texture info button is given an image and no listener.
            custom.textureInfoBtn = Add<Image>(custom.gameObject, "TextureInfoButton").gameObject.AddComponent<Button>();
            // Buy, equip and the equipped mark show once an item is picked.
            Button Hidden(string name, UnityEngine.Events.UnityAction onClick)
            {
                // This local function shares the top-level Button helper's name. It is inside its
                // own body, so it calls that helper and not itself.
                Button button = Button(custom.gameObject, name, onClick);
                button.gameObject.SetActive(false);
                return button;
            }
            custom.headBuyBtn = Hidden("HeadBuyButton", custom.OnHeadBuyButtonClicked);
            custom.bodyBuyBtn = Hidden("BodyBuyButton", custom.OnBodyBuyButtonClicked);
            custom.pantBuyBtn = Hidden("PantBuyButton", custom.OnPantBuyButtonClicked);
            custom.textureBuyBtn = Hidden("TextureBuyButton", custom.OnTextureBuyButtonClicked);
            custom.headEquipBtn = Hidden("HeadEquipButton", custom.OnHeadEquipButtonClicked);
            custom.bodyEquipBtn = Hidden("BodyEquipButton", custom.OnBodyEquipButtonClicked);
            custom.pantEquipBtn = Hidden("PantEquipButton", custom.OnPantEquipButtonClicked);
            custom.textureEquipBtn = Hidden("TextureEquipButton", custom.OnTextureEquipButtonClicked);
            custom.headEquipedImg = Add<Image>(custom.gameObject, "HeadEquipped", false);
            custom.bodyEquipedImg = Add<Image>(custom.gameObject, "BodyEquipped", false);
            custom.pantEquipedImg = Add<Image>(custom.gameObject, "PantEquipped", false);
            custom.textureEquipedImg = Add<Image>(custom.gameObject, "TextureEquipped", false);
            custom.fullScreenButton = Button(custom.gameObject, "FullScreenButton", custom.FullScreenButtonClicked);
            custom.informationPanel = Panel(custom.gameObject, "InformationPanel");
            custom.informationCanvasGroup = Add<CanvasGroup>(custom.informationPanel, "Lines");
            for (int line = 1; line <= 3; line++)
                Add<Text>(custom.informationCanvasGroup.gameObject, "Line" + line, false);
        }

        /// <summary>A child object with a component of that type.</summary>
        public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
        {
            // The state is set before AddComponent, so when active is false the new component's
            // Awake waits until the object is activated.
            GameObject go = Object(name, null, parent);
            go.SetActive(active);
            return go.AddComponent<T>();
        }

        /// <summary>A child panel, inactive unless asked.</summary>
        public static GameObject Panel(GameObject parent, string name, bool active = false)
        {
            // Unlike Add, a panel starts inactive, so shown panels must pass true.
            GameObject go = Object(name, null, parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>A child button whose tap runs the action, as the scene wires it.</summary>
        public static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
        {
            Button button = Add<Button>(parent, name);
            // The Image is added after the Button.
            button.gameObject.AddComponent<Image>();
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>A new object, under a parent when one is given, with the components named.</summary>
        public static GameObject Object(string name, Type component = null, GameObject parent = null, params Type[] more)
        {
            GameObject go = new GameObject(name);
            // With worldPositionStays false, the child keeps its local position and scale under
            // the parent.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (component != null) go.AddComponent(component);
            // The extra component types are added in order after the one in the second argument.
            // Either one may be left out.
            foreach (Type t in more) go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// Two-argument calls make a root object with one component.
        /// </summary>
        static GameObject Object(string name, Type component) { return Object(name, component, null); }
    }
}
