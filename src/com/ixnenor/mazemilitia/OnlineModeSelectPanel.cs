/*
 * Drives the online game-mode picker. Mode buttons call OnGamemodeButtonClicked or
 * OnGamemodeShieldImage; both set the mode in GameModeManager and the gametype in GameManager, and
 * the latter also lights the first child of the matching button only. OnEnable resets the choice
 * to DeathMatch with description index 1. The description and the "All Vs All" label are built
 * from I2 localization terms and rebuilt on each localize event, subscribed in Start and removed
 * in OnDestroy. Next fades over to the data-set panel, and back returns to the create/join panel.
 */
using System;
using System.Collections.Generic;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using torrelio.ui.mazemilitia;

namespace com.ixnenor.mazemilitia
{
    public class OnlineModeSelectPanel : MonoBehaviour
    {
        public Action<GameMode> gameModeSelected;
        [Header("Arrays")]
        public Text descriptionText;
        public Text allVsAllText;
        public Button[] ModeButtons;
        [HideInInspector]
        public string selectedModeName;
        [Header("References")]
        public string CurrentGamemode;
        /// <summary>
        /// Index last passed to DescriptionModeWise, so ResetLanguage redraws the same description
        /// in the new language.
        /// </summary>
        private int descriptionNo;
        /// <summary>
        /// firstLineTerms and secondLineTerms are indexed together by DescriptionModeWise, so valid
        /// indexes are 0 to 2. At index 2 the second line reuses "DeathMatch2".
        /// </summary>
        List<string> firstLineTerms = new List<string>()
        {
            "SurvivalMode1",
            "DeathMatch1",
            "HardcoreMode1"
        };
        List<string> secondLineTerms = new List<string>()
        {
            "SurvivalMode2",
            "DeathMatch2",
            "DeathMatch2",
        };

        private void OnGameModeSelected(GameMode gameMode)
        {
            if (gameModeSelected != null)
            {
                gameModeSelected(gameMode);
            }
        }

        void Start()
        {
            LocalizationManager.OnLocalizeEvent += ResetLanguage;
            // Wraps the translated "Vs" in a size 9 rich-text tag between two translated "All"
            // terms.
            allVsAllText.text = I2.Loc.LocalizationManager.GetTranslation("All", true, 0, true, false, null, null) + "<size=9>" + I2.Loc.LocalizationManager.GetTranslation("Vs", true, 0, true, false, null, null) + "</size>" + I2.Loc.LocalizationManager.GetTranslation("All", true, 0, true, false, null, null);
        }

        void OnDestroy()
        {
            LocalizationManager.OnLocalizeEvent -= ResetLanguage;
        }

        /// <summary>
        /// CurrentGamemode is cleared and then set to "DeathMatch" by OnGamemodeShieldImage; index
        /// 1 selects the DeathMatch description terms.
        /// </summary>
        void OnEnable()
        {
            CurrentGamemode = null;
            DescriptionModeWise(1);
            OnGamemodeShieldImage("DeathMatch");
        }

        public void ResetLanguage()
        {
            DescriptionModeWise(descriptionNo);
            allVsAllText.text = I2.Loc.LocalizationManager.GetTranslation("All", true, 0, true, false, null, null) + "<size=9> " + I2.Loc.LocalizationManager.GetTranslation("Vs", true, 0, true, false, null, null) + "</size> " + I2.Loc.LocalizationManager.GetTranslation("All", true, 0, true, false, null, null);
        }


        /// <summary>
        /// The back action is bound before the panel is activated, so OnEnable runs with it already
        /// in place.
        /// </summary>
        public void EnableInUi()
        {
            MainMenuManager.Instance.SetBackButtonPressEvent(() =>
            {
                UIManager.Instance.online_CreateJoinPanel.EnableInUi();
                DisableInUi();
            },true);

            this.gameObject.SetActive(true);
        }

        public void DisableInUi()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Joins the two translated lines for the index with a newline; an index outside 0 to 2
        /// throws from the list indexer.
        /// </summary>
        public void DescriptionModeWise(int index)
        {
            descriptionNo = index;
            descriptionText.text = I2.Loc.LocalizationManager.GetTranslation(firstLineTerms[index], true, 0, true, false, null, null) + '\n' + I2.Loc.LocalizationManager.GetTranslation(secondLineTerms[index], true, 0, true, false, null, null);
        }

        public void OnGamemodeButtonClicked(string onClickButton)
        {
            CurrentGamemode = onClickButton;
            SetGameType(onClickButton);
        }

        /// <summary>
        /// Button GameObject names must equal the mode strings, because only a name match lights a
        /// button's first child and sets selectedModeName; with no match, every button is unlit and
        /// selectedModeName keeps its old value.
        /// </summary>
        public void OnGamemodeShieldImage(string onClickButton)
        {
            CurrentGamemode = onClickButton;
            SetGameType(onClickButton);
            for (int i = 0; i < ModeButtons.Length; i++)
            {
                if(ModeButtons[i].name == onClickButton){
                    selectedModeName = onClickButton;   
                    ModeButtons[i].gameObject.transform.GetChild(0).gameObject.SetActive(true);
                }else{
                    ModeButtons[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The mode string is given to GameModeManager first, and the gametype is then taken from
        /// its GetGameModeBy lookup for the same string.
        /// </summary>
        public void SetGameType(string gamemode)
        {
            GameModeManager.Instance.SetGameMode(gamemode);
            GameManager.Instance.gametype = GameModeManager.Instance.GetGameModeBy(gamemode);
        }

        /// <summary>
        /// Panels are swapped inside the fade callback, so the change happens while the fade covers
        /// the screen.
        /// </summary>
        public void OnClickNextButton()
        {
            ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null,() =>
            {
                DisableInUi();
                UIManager.Instance.online_GameDataSetPanel.EnableInUi();
            },null);
        }
    }
}
