/*
 * Drives the LAN entry panel of the main menu. The host path fades to the mode select panel, and
 * the join path fades to the host search panel; both check Wi-Fi first. It also restores the LAN
 * menus after a client disconnects. Shared state lives on the MainMenuManager,
 * StartScreenUIManager and UIManager singletons. Two sceneLoaded handlers carry work across a
 * scene change, and each removes itself on its first call.
 */
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine.SceneManagement;


namespace com.ixnenor.mazemilitia
{
    public class LANCreateJoinPanel : MonoBehaviour
    {
        public Image bgImage;

        private void OnEnable()
        {
            // The background sprite loaded here is released in OnDisable, so each enable and
            // disable pair loads it once and unloads it once.
            MainMenuManager.Instance.LoadSprite(bgImage, "UI/BG1");
            Analytics.LogScreenView ("LanDashBoard");
            // The heading is activated first, if needed, so it is showing before its invite button
            // check runs.
            if ((MainMenuManager.Instance.mainMenuHeading).gameObject.activeInHierarchy == false)
                (MainMenuManager.Instance.mainMenuHeading).gameObject.SetActive(true);
            MainMenuManager.Instance.mainMenuHeading.InviteButtonCheck();
        }

        private void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(bgImage);
        }

        public void EnableInUi()
        {
            // The back action returns to the main menu UI, hides this panel and loads the Mainmenu
            // scene. The sceneLoaded handler is added before the load starts, so it is in place
            // when that scene's load event fires.
            MainMenuManager.Instance.SetBackButtonPressEvent(delegate () {
                MainMenuManager.Instance.EnableInUi();
                DisableInUi();
                SceneManager.sceneLoaded += OnSceneChangedOnBackButton;
                Utility.LoadScene("Mainmenu");
            }, true);
            gameObject.SetActive(true);
            MainMenuManager.Instance.EnableBackButton(true);
        }

        void OnSceneChangedOnBackButton(Scene scene, LoadSceneMode mode)
        {
            // Removed at once, so the handler runs for one scene load only, whichever scene it is.
            // The loading screen is then shown and hidden only when that scene is Mainmenu.
            SceneManager.sceneLoaded -= OnSceneChangedOnBackButton;
            if (scene.name == "Mainmenu")
            {
                StartScreenUIManager.Instance.EnableLoadingScreen(true, null, 0.5f, 0.5f);
                StartScreenUIManager.Instance.DisableLodingScreen(1);
            }
        }

        public void DisableInUi() {
            DisaleUiAnimation();
        }
		
		public void DisaleUiAnimation ()
        {
            gameObject.SetActive (false);
        }

        /// <summary>
        /// There are two paths. In LobbyScene the panels are restored straight away under a loading
        /// screen. In any other scene a flag is set, and the loading screen is closed later by the
        /// sceneLoaded handler once LobbyScene loads.
        /// </summary>
        public void OnClientDisconnected()
        {
            if (SceneManager.GetActiveScene().name == "LobbyScene")
            {
                StartScreenUIManager.Instance.EnableLoadingScreen(true, null, 0.5f, 0.5f, () =>
                {
                    // Runs in the loading screen's callback, so the panels change while covered;
                    // DisableLoadingScreen follows after a delay of 2.
                    EnableLanPanels();
                    this.InvokeAction(DisableLoadingScreen, 2);
                });
            }
            else
            {
                // Stays true until DisableLoadingScreen clears it.
                StartScreenUIManager.Instance.disconnectedFromServerInLan = true;
                SceneManager.sceneLoaded += SceneChangedOnDisconnection;
                StartScreenUIManager.Instance.EnableLoadingScreen(true, null, 0f, 0f);
                // EnableLanPanels is the last callback of the fade, so the panels are reset at its
                // end.
                ScreenFader.Instance.StartFadeInOut(0, 1, null, null, EnableLanPanels);
            }

        }

        void EnableLanPanels()
        {
            // Clears any back action left over, then shows the heading and hides the scoreboard,
            // in-game UI, player list and settings panels.
            MainMenuManager.Instance.backButtonDelegate = null;
            MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
            MainMenuManager.Instance.scoreboardPanel.gameObject.SetActive(false);
            MainMenuManager.Instance.inGamePlayui.gameObject.SetActive(false);
            MainMenuManager.Instance.EnableMainUiObjects(true, true, false);
            UIManager.Instance.lan_PlayerListPanel.DisableInUi();
            MainMenuManager.Instance.mainMenuHeading.settingsPanel.gameObject.SetActive(false);
        }

        void SceneChangedOnDisconnection(Scene scene, LoadSceneMode loadSceneMode)
        {
            // The loading screen is closed only for LobbyScene, but the handler is removed after
            // any scene load.
            if (scene.name == "LobbyScene")
                this.InvokeAction(DisableLoadingScreen, 2);
            SceneManager.sceneLoaded -= SceneChangedOnDisconnection;
        }

        /// <summary>
        /// Final step of either disconnect path. It hides the option menu and loading screen,
        /// clears the disconnect flag, resets usage limits and shows the error popup keyed by SD.
        /// </summary>
        void DisableLoadingScreen()
        {
            MainMenuManager.Instance.inGamePlayui.optionMenuPanel.SetActive(false);
            StartScreenUIManager.Instance.EnableLoadingScreen(false, null, 0.5f, 0.5f);
            StartScreenUIManager.Instance.disconnectedFromServerInLan = false;
            MainMenuManager.Instance.ResetUsageLimits();
            MainMenuManager.Instance.errorPopup.OpenErrorPopup("SD");
            
        }
        public void OnPrivateButtonClicked()
        {
            // Hosting needs Wi-Fi as reported by IsWifiConnectedForAndroid; otherwise the
            // no-internet popup shows the TWIFI message.
            if (InternetConnectionChecker.Instance.IsWifiConnectedForAndroid())
            {
                ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f,null,()=> {
                    DisaleUiAnimation();
                    UIManager.Instance.lan_ModeSelectPanel.EnableInUi();
                }
                );
            }
            else
            {
                StartGameUI.Instance.noInternetPopup.SetTextMessage("TWIFI", true, false, true);
                StartGameUI.Instance.noInternetPopup.gameObject.SetActive(true);
            }
        }

        public void OnJoinButtonClicked()
        {
            // In the editor the Wi-Fi check is skipped.
            if (InternetConnectionChecker.Instance.IsWifiConnectedForAndroid() || Application.isEditor)
            {
                ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f,null, ()=> {
                    DisableInUi();
                    UIManager.Instance.lan_ModeSelectPanel.gameObject.SetActive(false);
                    UIManager.Instance.lan_JoinGamePanel.EnableInUi();
                    UIManager.Instance.lan_PlayerListPanel.EnableReadyButton(false);
                    // Added with += after the join panel's EnableInUi has set its back action, so
                    // leaving the join panel also stops discovery.
                    MainMenuManager.Instance.backButtonDelegate += () =>
                    {
                        Prototype.NetworkLobby.LobbyManager.s_Singleton.discovery.StopBroadcastOrReceiving();

                    };
                    UIManager.Instance.lan_JoinGamePanel.EnableHostList();
                
                    // Any broadcast or listening still running is stopped before listening starts,
                    // so discovery does only one of the two at a time.
                    Prototype.NetworkLobby.LobbyManager.s_Singleton.discovery.StopBroadcastOrReceiving();
                    Prototype.NetworkLobby.LobbyManager.s_Singleton.discovery.StartReceivingBroadcast();
                }
                );
               
            }
            else
            {
                StartGameUI.Instance.ShowInternetPopup();
            }
        }
    }
}
