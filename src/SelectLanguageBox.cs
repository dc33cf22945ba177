/*
 * Builds a language picker from the buttons under content, preselects the first and tints
 * whichever is chosen; OK saves a PlayerPrefs flag, hides the picker and, behind a fade, lets the
 * logo player decide the loading screen.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public partial class SelectLanguageBox : MonoBehaviour
{
    public RectTransform content;
    public LogoVideoPlayer logoVideoPlayer;
    public List<Button> languageBtn = new List<Button> ();

    void Awake()
    {
        // Localization events that carry a language code are forwarded to the analytics logger.
        LocalizationManager.onLocalizeEventWithCode += Ixnenor.MazeMilitia.Gameplaycode.Analytics.LogLanguageSelection;        
    }

    void Start ()
    {
        for (int i = 0; i < content.childCount; i++) {
            // Buttons are appended after any entries already set on the list in the inspector.
            languageBtn.Add (content.GetChild(i).GetComponent<Button>());
        }

        if (languageBtn.Count > 0) {
            // Invoking onClick runs every handler on the first button, as if the player had tapped
            // it.
            languageBtn[0].onClick.Invoke();
        }
    }

    public void LanguageButtonClick (Button selectedButton)
    {
        for (int i = 0; i < languageBtn.Count; i++) {
            // Buttons are matched by GameObject name, so every button sharing the selected name is
            // highlighted.
            if (languageBtn[i].name == selectedButton.name) {
                languageBtn[i].image.color = selectedLaguageColor;
            }
            else {
                languageBtn[i].image.color = otherLanguageColor;
            }
        }
    }

    public void OnOkButtonClicked()
    {
        PlayerPrefs.SetInt("languageSelected", 1);
        gameObject.SetActive(false);
        torrelio.ui.mazemilitia.ScreenFader.Instance.StartFadeInOut(0.5f, 0.5f, null, (() =>
        {            
            logoVideoPlayer.DecideLoadingScreen();
        }));
    }
}
