/*
 * Lets the player pick a LAN game mode and then moves on to the game data panel. Choosing a mode
 * stores its name in CurrentGamemode, sets the game type and mode on GameManager and
 * GameModeManager, and highlights the matching button. Each enable resets the choice to
 * DeathMatch. The description text is rebuilt from the stored index when the localization language
 * changes.
 */
using torrelio.ui.mazemilitia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.Gameplaycode.Interface.Constants.TextvalueConstants;

namespace com.ixnenor.mazemilitia
{
    public class LANModeSelectPanel : MonoBehaviour
    {
        [Header("Selected Mode Panel Text")]
        public Text descriptionText;
        public Text allVsAllText;
        public System.Action<GameMode> gameModeSelected;

        public Button[] ModeButtons;
        [HideInInspector]
        public string selectedModeName;

        int descriptionNo;

        /// <summary>
        /// Localization terms by mode index: 0 survival, 1 deathmatch and 2 hardcore for the first
        /// line. DescriptionModeWise uses the same index for both lists.
        /// </summary>
        List<string> firstLineTerms = new List<string> {  MatchDataConstants.SURVIVAL_MODE_DESCRIPTION_1,
                                                       MatchDataConstants.DEATHMATCH_MODE_DESCRIPTION_1,
                                                        MatchDataConstants.HARDCORE_MODE_DESCRIPTION_1 };
        List<string> secondLineTerms = new List<string> {MatchDataConstants.SURVIVAL_MODE_DESCRIPTION_2,
                                                      MatchDataConstants.DEATHMATCH_MODE_DESCRIPTION_2,
                                                      MatchDataConstants.DEATHMATCH_MODE_DESCRIPTION_2};

        private void OnGameModeSelected(GameMode gameMode)
        {
            gameModeSelected?.Invoke(gameMode);
        }
        
        private string currentgamemode;
        
        /// <summary>
        /// Read by the game data panel for the mode label and sprite, and overwritten by the join
        /// panel from received broadcasts.
        /// </summary>
        public string CurrentGamemode { 
            get => currentgamemode;
            set => currentgamemode = value;
        }

        void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so language changes reach the panel
            // for its whole life, even while it is hidden.
            I2.Loc.LocalizationManager.OnLocalizeEvent += ResetLanguage;
            allVsAllText.text = I2.Loc.LocalizationManager.GetTranslation("All") + "<size=9>" + I2.Loc.LocalizationManager.GetTranslation("Vs") + "</size>" + I2.Loc.LocalizationManager.GetTranslation("All");
        }

        void OnDestroy()
        {
            I2.Loc.LocalizationManager.OnLocalizeEvent -= ResetLanguage;
        }
        

        private void OnEnable()
        {
            // Each time the panel opens, the choice is reset to the deathmatch description and the
            // DeathMatch button.
            CurrentGamemode = null;
            DescriptionModeWise(1);
            OnGamemodeShieldImage("DeathMatch");
        }

        public void ResetLanguage()
        {
            DescriptionModeWise(descriptionNo);
            allVsAllText.text = I2.Loc.LocalizationManager.GetTranslation("All") + "<size=9> " + I2.Loc.LocalizationManager.GetTranslation("Vs") + " </size>" + I2.Loc.LocalizationManager.GetTranslation("All");

        }
        public void EnableInUi()
        {
            MainMenuManager.Instance.SetBackButtonPressEvent(()=>
            {
                UIManager.Instance.lan_CreateJoinPanel.EnableInUi();
                DisableInUi();
            }, true);
            gameObject.SetActive(true);
            MainMenuManager.Instance.EnableBackButton(true);
        }

        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }

        public void DescriptionModeWise(int index)
        {
            // Stored so ResetLanguage can rebuild the same text in the new language.
            descriptionNo = index;
            descriptionText.text = I2.Loc.LocalizationManager.GetTranslation(firstLineTerms[index]) + "\n" + I2.Loc.LocalizationManager.GetTranslation(secondLineTerms[index]);
        }

        public void OnGamemodeShieldImage(string onClickButton)
        {
            CurrentGamemode = onClickButton;
            SetGameType(onClickButton);
            for (int i = 0; i < ModeButtons.Length; i++)
            {
                // Buttons are matched by GameObject name. A button's first child marks the
                // selection and is shown only on the match.
                if (ModeButtons[i].name == onClickButton)
                {
                    selectedModeName = onClickButton;
                    ModeButtons[i].gameObject.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    ModeButtons[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        private void SetGameType(string gameModeName)
        {
            // The name is applied twice: as a GameMode value on GameManager and through
            // SetGameMode on GameModeManager.
            GameManager.Instance.gametype = GameModeManager.Instance.GetGameModeBy(gameModeName);
           
            GameModeManager.Instance.SetGameMode(gameModeName);
        }

        public void OnClickNextButton()
        {
            // The panel swap happens in the fade callback, while the screen is covered.
            ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null, () =>
            {
                DisableInUi();
                UIManager.Instance.lan_GameDataSetPanel.EnableInUi();
            }
            );
        }
    }
}
