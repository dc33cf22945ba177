/*
 * Lets the host set up a LAN match: round time, map, auto fire and the game name, shown alongside
 * the mode chosen on the mode select panel. Awake reads defaults from UpdateChecker once, and each
 * enable rebuilds the host name and map view. The create button fills the shared DataManager start
 * and broadcast data, then asks the lobby to start hosting. The startHostEvent subscription is
 * held only while the panel is enabled and switches to the player list once the host is up. Map
 * numbers wrap over 1..totalMaps and skip maps barred in survival.
 */
using com.ixnenor.mazemilitia;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace com.ixnenor.mazemilitia
{
    public class LANGameDataSetPanel : MonoBehaviour {
        [Header("LAN Gamedata Set UI")]
        public Text roundTimeText;
        public Slider roundTimeSlider;
        public Toggle autoFireToggle;
        [Space]
        public Image ModeImage;
        public Text SelectedModeText;
        public Image SelectedMapImage;
        public Text MapNameText;
        public Text hostname;

        /// <summary>
        /// Upper-case map label, also set from the join panel when a broadcast is received.
        /// </summary>
        public string mapName;

        private Atlas commonUiAtlas;
        /// <summary>
        /// Round time bounds in minutes. The maximum and current value are replaced from
        /// UpdateChecker in Awake, while the minimum stays 5.
        /// </summary>
        int _minroundtime = 5;
        int _maxroundtime = 10;
        int _currentroundtime = 5;

        /// <summary>
        /// Map number in 1..totalMaps, turned into a map name by MapSelectButtons(int).
        /// </summary>
        int _mapValue = 1;

        private void Awake()
        {
            FillDefaultValuesInAwake();
        }

        private void OnEnable()
        {
            Analytics.LogScreenView ("LanCreate");
            // The atlas is removed again in OnDisable. The current mode name is used as the sprite
            // name for the mode image.
            commonUiAtlas = AtlasManager.Instance.LoadAtlasAtPath("GUI/MultiPlayer/CommonUI");
            // Subscribed here and removed in OnDisable, so OnHostStarted fires only while this
            // panel is shown and is never added twice.
            Prototype.NetworkLobby.LobbyManager.s_Singleton.startHostEvent += OnHostStarted;
            SelectedModeText.text = " " + UIManager.Instance.lan_ModeSelectPanel.CurrentGamemode;
            commonUiAtlas.AssignSprite(ModeImage, UIManager.Instance.lan_ModeSelectPanel.CurrentGamemode);
            FillDefaultValues();
        }

        private void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(SelectedMapImage);
            AtlasManager.Instance.RemoveAtlas("GUI/MultiPlayer/CommonUI");
            Prototype.NetworkLobby.LobbyManager.s_Singleton.startHostEvent -= OnHostStarted;
        }




        /// <summary>
        /// Called when the lobby raises startHostEvent: shows the player list and hides this panel.
        /// </summary>
        public void OnHostStarted()
        {
            UIManager.Instance.lan_PlayerListPanel.EnableInUi();

            gameObject.SetActive(false);
        }

        public void EnableInUi()
        {
            MainMenuManager.Instance.SetBackButtonPressEvent(()=>
            {
                DisableInUi();
                UIManager.Instance.lan_ModeSelectPanel.EnableInUi();
            }, true);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns to the mode select panel before hiding this one.
        /// </summary>
        public void DisableInUi()
        {
            UIManager.Instance.lan_ModeSelectPanel.EnableInUi();
            gameObject.SetActive(false);
        }

        public void OnNextButtonClicked(string name)
        {
            switch(name)
            {
                case "roundtime":
                    // Steps up and wraps past the maximum. With bounds 5 and 10, 10 becomes 11 and
                    // then 5, shown as 5/10 min.
                    _currentroundtime++;
                    if (_currentroundtime > _maxroundtime) _currentroundtime = _minroundtime;
                    roundTimeText.text = _currentroundtime + "/" + _maxroundtime + " min";
                    roundTimeSlider.value = _currentroundtime;
                    break;

                // Any other name is ignored.
                default:
                    break;
            }
        }

        public void OnPreviousButtonClicked(string name)
        {
            switch (name)
            {
                case "roundtime":
                    // Steps down and wraps below the minimum. With bounds 5 and 10, 5 becomes 4
                    // and then 10.
                    _currentroundtime--;
                    if (_currentroundtime < _minroundtime) _currentroundtime = _maxroundtime;
                    roundTimeText.text = _currentroundtime + "/" + _maxroundtime + " min";
                    roundTimeSlider.value = _currentroundtime;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// All work runs in the fade callback, while the screen is covered.
        /// </summary>
        public void OnCreateButtonClicked()
        {
            ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f,null,()=>{
                FillGameInitializationData();
                // The host counts as the first player. With 4 players, 3 slots are available, 1
                // has joined and the maximum is 4.
                Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.broadcastData.AvailablePlayerCount = Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.gameStartData.NoOfPlayers - 1;
                Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.broadcastData.JoinedPlayerCount = 1;
                Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.broadcastData.maxPlayers = Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.gameStartData.NoOfPlayers;
                // Hosting is requested only after the broadcast data is filled; OnHostStarted
                // reacts when the lobby raises startHostEvent.
                Prototype.NetworkLobby.LobbyManager.s_Singleton.StartHostRequested();
                // From here on, the back action stops the host and discovery.
                MainMenuManager.Instance.SetBackButtonPressEvent(()=>{Prototype.NetworkLobby.LobbyManager.s_Singleton.StopHostRequest();Prototype.NetworkLobby.LobbyManager.s_Singleton.discovery.StopBroadcastOrReceiving(); }, false);

                Analytics.LogItemSelection("MapSelection", (int)GameManager.Instance.mazeType);
            });
        }

        /// <summary>
        /// In survival mode, a map listed in notAllowedMapInSurvival is skipped by stepping again
        /// in the same direction. In other modes the number is kept.
        /// </summary>
        void SetCorrectMapNumber(int number)
        {
            if (GameModeManager.Instance.gameMode == GameMode.SurvivalMatch && torrelio.ui.mazemilitia.DataManager.Instance.notAllowedMapInSurvival.Contains(_mapValue))
            { 
                SetMapNumber(number);
            }
        }

        void SetMapNumber(int number)
        {
            _mapValue += number;

            // Wraps at both ends: with 12 maps, 12 + 1 gives 1 and 1 - 1 gives 12. SetMapNumber
            // and SetCorrectMapNumber call each other until a map allowed in the mode is reached.
            // For example, in survival with map 3 barred, 2 + 1 moves on to 4.
            if (_mapValue > torrelio.ui.mazemilitia.DataManager.Instance.totalMaps) _mapValue = 1;
            else if (_mapValue < 1) _mapValue = torrelio.ui.mazemilitia.DataManager.Instance.totalMaps;

            SetCorrectMapNumber(number);
        }

        public void PlusMapNumber(int number)
        {
            SetMapNumber(number);
            // Refreshes the image, label and maze name for the new number.
            MapSelectButtons(_mapValue);
        }
        #region Button
        /// <summary>
        /// Turns a map number into its button label; a number outside 1..12 changes nothing.
        /// </summary>
        public void MapSelectButtons(int ClickedButton)
        {
            switch (ClickedButton)
            {
                case 1:
                    MapSelectButtons("CANYON",false);
                    break;

                case 2:
                    MapSelectButtons("DESERT", false);
                    break;

                case 3:
                    MapSelectButtons("OILRIG", false);
                    break;

                case 4:
                    MapSelectButtons("INDUSTRY", false);
                    break;

                case 5:
                    MapSelectButtons("SNOW", false);
                    break;

                case 6:
                    MapSelectButtons("MILITARY", false);
                    break;

                case 7:
                    MapSelectButtons("ARABIC", false);
                    break;

                case 8:
                    MapSelectButtons("WAREHOUSE", false);
                    break;

                case 9:
                    MapSelectButtons("HANGAR", false);
                    break;

                case 10:
                    MapSelectButtons("DOCKYARD", false);
                    break;

                case 11:
                    MapSelectButtons("VENICE", false);
                    break;


                case 12:
                    MapSelectButtons("BUNKER", false);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// When isReceived is false, the name is built from the button label, e.g. "CANYON" becomes
        /// "CanyonMaze". When it is true, the name is passed on as given, and its label is the name
        /// without "Maze", e.g. "CanyonMaze" shows "CANYON".
        /// </summary>
        public void MapSelectButtons(string ClickedButton,bool isReceived)
        {
            string mazeName = ClickedButton;
            if (isReceived && !string.IsNullOrEmpty(ClickedButton))
                ClickedButton = ClickedButton.Substring(0, ClickedButton.Length - 4).ToUpper();
            MainMenuManager.Instance.UnloadResourceImage(SelectedMapImage);
            MainMenuManager.Instance.LoadSprite(SelectedMapImage, "MapImage/" + ClickedButton);
            MapNameText.text = string.Empty + ClickedButton + " MAP";
            mapName = ClickedButton;

            // An empty name leaves GameManager.Mazename unchanged, though the image and label have
            // already been set.
            if (string.IsNullOrEmpty(ClickedButton))
                return;
            if (!isReceived)
            {
                // Lowercases the label and capitalizes only its first letter, so OILRIG gives
                // OilrigMaze.
                char[] buffer = ClickedButton.ToLower().ToCharArray();
                buffer[0] = char.ToUpper(buffer[0]);
                mazeName = new string(buffer) + "Maze";
            }

            GameManager.Instance.Mazename = mazeName;
        }




        private void FillDefaultValuesInAwake()
        {
            // Defaults come from UpdateChecker. SetCorrectMapNumber(1) moves the default map
            // forward if survival bars it.
            _maxroundtime = UpdateChecker.Instance.RoundTimeOffline;
            _currentroundtime = UpdateChecker.Instance.DefaultRoundTime;
            _mapValue = UpdateChecker.Instance.DefaultMap;
            SetCorrectMapNumber(1);
            roundTimeText.text = _currentroundtime + "/" + _maxroundtime + " min";

            // The slider range is set from the same bounds the buttons wrap within.
            roundTimeSlider.minValue = _minroundtime;
            roundTimeSlider.maxValue = _maxroundtime;
            roundTimeSlider.value = _currentroundtime;
        }

        private void FillDefaultValues()
        {
            // Split with no arguments splits on white space, so only the first word is kept: red
            // fox gives RED's Host. An empty name yields one empty word and the title 's Host.
            string[] nameWords = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.playerName.Split();
            hostname.text = nameWords[0].ToUpper() + "'s Host";
            // Reapplies the current map each time the panel opens.
            MapSelectButtons(_mapValue);
        }

        /// <summary>
        /// Copies the mode, round time, game name and auto fire choice into DataManager's broadcast
        /// and start data before hosting is requested.
        /// </summary>
        private void FillGameInitializationData()
        {
            Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.broadcastData.gameMode = GameModeManager.Instance.gameMode.ToString();
            Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.gameStartData.RoundTime = _currentroundtime;
            Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.broadcastData.gameName = hostname.text;
            Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance.gameStartData.autoFire = autoFireToggle.isOn;
        }
    }
}
