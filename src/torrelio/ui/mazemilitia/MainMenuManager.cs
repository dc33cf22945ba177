using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The main menu: its heading, panels and popups, the back button, the in-match screens it
	/// hands over to, and sprites loaded from Resources for its images.
	/// </summary>
	public class MainMenuManager : MonoBehaviour
	{
		public static MainMenuManager Instance;

		[Header("Heading and popups")]
		public MainMenuHeading mainMenuHeading;
		public ErrorPopup errorPopup;
		public RewardFromServerPopup rewardFromServerPopup;
		public DailyBonusRewardPopup dailyBonusRewardPopup;
		public RewardPopup rewardPopup;
		public WatchVideoRewardsPopup watchVideoRewardsPopup;
		public VideoNotAvailablePopup videoNotAvailablePopup;
		public NotEnoughCashPopup notEnoughCashPopup;
		public NotEnoughGoldPopup notEnoughGoldPopup;
		public NotEnoughDiamondPopup notEnoughDiamondPopup;
		public FlashAnimation cashAnim;
		public FlashAnimation goldAnim;

		[Header("Match allowances")]
		public int defaultUsageLimit = 2;
		public int fragGrenadeUsageLimit = 2;
		public int remoterUsageLimit = 2;

		[Header("Panels")]
		public GameObject mainMenuUi;
		public GunSelectScripts gunSelectScript;
		public ProfilePanel profilePanel;
		public PlayerCustomization playerCustomization;
		public UiCameraController uiCameraController;
		public Ixnenor.MazeMilitia.Gameplaycode.UIBackgroundCameraController backgroundCamera;
		public NewsFeedPanel newsFeedUiPanel;
		public CratePanel cratePanelScript;
		public BoostTimer propackTimer;
		public BoostTimer xpandBonusTimer;
		public bool useFaderForBackButton = true;
		public GameObject backButton;
		/// <summary>Whether friends' online status is being checked; the online friends panel clears it on closing.</summary>
		public bool checkPreOnlineStatus;

		[Header("In match")]
		public InGamePlayUI inGamePlayui;
		public InGameRespawn inGameRespawn;
		public ScoreboardPanel scoreboardPanel;
		public GlobalRank globalRank;

		/// <summary>What the back button does next; null when it does nothing.</summary>
		public Action backButtonDelegate;

		/// <summary>The armory's weapons by name: the same dictionary as the gun-select screen's.</summary>
		public Dictionary<string, GunWeaponUpgrader> weaponUpgraderDictionary
		{
			get { return gunSelectScript.gunWeaponUpgraders; }
		}

		void Awake()
		{
			Instance = this;
			gunSelectScript.InitWeaponData();
		}

		/// <summary>Behind the menu, the camera runs through the maze past its opening gate.</summary>
		void Start()
		{
			backgroundCamera.StartCameraRun();
		}

		public void EnableInUi()
		{
			mainMenuUi.SetActive(true);
		}

		/// <summary>The view turns to the weapons, so the main menu's own panel goes.</summary>
		public void OnWeaponCameraMovement()
		{
			mainMenuUi.SetActive(false);
		}

		/// <summary>Multiplayer is played under the Facebook account: signs the player in and hands the account to the cloud save.</summary>
		public void OnMultiplayerButtonPressed()
		{
			com.ixnenor.mazemilitia.MyFB.Instance.LoginTOAWSCognito(true);
		}

		/// <summary>Signed out and off the network: the main menu comes back as a guest's, its heading read from the save data again.</summary>
		public void Trahimam()
		{
			mainMenuHeading.OnEnable();
			EnableInUi();
		}

		/// <summary>A molotov, pulse or grenade was used: the match screen shows the count left.</summary>
		public void OnNonLauncherWeaponFired(string weaponName)
		{
			inGamePlayui.gunStatus.SetGunAmmoText();
		}

		/// <summary>Adds bought ammo to the weapon's count and saves it under Gamedata.ammoCount.</summary>
		public void OnWeaponAmmoPurchased(string gunName, int count)
		{
			GunWeaponUpgrader weapon = weaponUpgraderDictionary[gunName];
			weapon.ammo += count;
			DataManager.Instance.Gamedata.ammoCount[gunName] = weapon.ammo;
			DataManager.Instance.SaveGameData();
		}

		public void EnableBackButton(bool enable)
		{
			backButton.SetActive(enable);
		}

		/// <summary>The back button shows while it has something to do.</summary>
		public void ManageBackButton()
		{
			EnableBackButton(backButtonDelegate != null);
		}

		/// <summary>The back button, the LAN dashboard and the main menu's own panel, each shown or hidden.</summary>
		public void EnableMainUiObjects(bool showBackButton, bool showLanDashboard, bool showMainMenu)
		{
			EnableBackButton(showBackButton);
			if (showLanDashboard)
				com.ixnenor.mazemilitia.UIManager.Instance.lan_CreateJoinPanel.EnableInUi();
			else
				com.ixnenor.mazemilitia.UIManager.Instance.lan_CreateJoinPanel.DisableInUi();
			mainMenuUi.SetActive(showMainMenu);
		}

		public void IncreaseFragGrenadeUsageLimitBy(int count)
		{
			fragGrenadeUsageLimit += count;
		}

		public void IncreaseRemoterUsageLimitBy(int count)
		{
			remoterUsageLimit += count;
		}

		/// <summary>A match's grenade and remote C4 allowances, which the item perks raise, start again from the default.</summary>
		public void ResetUsageLimits()
		{
			fragGrenadeUsageLimit = remoterUsageLimit = defaultUsageLimit;
			DataManager.Instance.medKitUsageLimit = defaultUsageLimit;
		}

		/// <summary>What the back button does next, through the screen fader unless useFader is false.</summary>
		public void SetBackButtonPressEvent(Action onBackButtonPress, bool useFader = true)
		{
			backButtonDelegate = onBackButtonPress;
			useFaderForBackButton = useFader;
		}

		public void OnBackButtonPressed()
		{
			Action onBack = backButtonDelegate;
			if (onBack == null)
				return;
			backButtonDelegate = null;
			if (useFaderForBackButton)
				ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null, onBack);
			else
				onBack();
		}

		public void PanelScaleOne(GameObject panel)
		{
			panel.transform.localScale = Vector3.zero;
			LeanTween.scale(panel, Vector3.one, 0.25f);
		}

		/// <summary>The match has started: the menu gives the screen to the match's own UI.</summary>
		public void PlayerIsInGamePlayScene()
		{
			mainMenuUi.SetActive(false);
			mainMenuHeading.gameObject.SetActive(false);
			inGamePlayui.gameObject.SetActive(true);
		}

		/// <summary>The save data came from the cloud, so the armory reads its weapons again.</summary>
		public void CongnitoResetGunSelectNEquipmentPanels()
		{
			gunSelectScript.InitWeaponData();
		}

		public void LoadSprite(Image image, string resourcesPath)
		{
			image.sprite = Resources.Load<Sprite>(resourcesPath);
		}

		public void UnloadResourceImage(Image image)
		{
			image.sprite = null;
		}

		public void UnloadResourceImages(Image[] images)
		{
			for (int i = 0; i < images.Length; i++)
				UnloadResourceImage(images[i]);
		}
	}
}
