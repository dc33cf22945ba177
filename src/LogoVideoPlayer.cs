using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

/// <summary>
/// First scene. Until the player has chosen a language the language picker is shown, and its OK
/// button calls DecideLoadingScreen; afterwards the main menu loads straight away.
/// </summary>
public class LogoVideoPlayer : MonoBehaviour
{
    public GameObject selectLanguageBox;

    void Start()
    {
        if (PlayerPrefs.GetInt("languageSelected", 0) == 1)
        {
            DecideLoadingScreen();
        }
        else
        {
            selectLanguageBox.SetActive(true);
        }
    }

    public void DecideLoadingScreen()
    {
        Utility.LoadScene(Constants.MainMenuSceneName);
    }
}
