/*
 * Fills one news slide from a '|'-separated string that UpdateChecker provides for the page picked
 * by newsScreen. Awake splits the string and calls newsScreenSet. newsScreenSet sets the title,
 * description and button texts, stores the link opened by OnWatchButtonClick, and shows or hides
 * the YouTube logo and icon from a two-character flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class NewsScreens : MonoBehaviour
    {
        public Text titleText;
        public Text descriptionText;
        public Text watchButtonText;
        public Text iconLessWatchButtonText;
        public Image youtubLogo;
        public Image youtubeIcon;
        private string buttonURL;
        private string logoBoolean;
        /*
         youtub logo y/n and youtub icon y/n  
         00 -- no logo and no icon
         11 -- logo and icon
         10 -- logo but no icon
         01 -- no logo but icon
         */
        private string[] newsInfo;
        /// <summary>
        /// Pages 1 to 4 select FeedPage1Links to FeedPage4Links; any other value leaves newsInfo
        /// unset. Awake reads the value set on the component.
        /// </summary>
        public int newsScreen = 1;

        void Awake()
        {

            switch (newsScreen)
            {

                case 1:
                    newsInfo = Ixnenor.MazeMilitia.Gameplaycode.UpdateChecker.Instance.FeedPage1Links.Split('|');
                    break;
                case 2:
                    newsInfo = Ixnenor.MazeMilitia.Gameplaycode.UpdateChecker.Instance.FeedPage2Links.Split('|');
                    break;
                case 3:
                    newsInfo = Ixnenor.MazeMilitia.Gameplaycode.UpdateChecker.Instance.FeedPage3Links.Split('|');
                    break;
                case 4:
                    newsInfo = Ixnenor.MazeMilitia.Gameplaycode.UpdateChecker.Instance.FeedPage4Links.Split('|');
                    break;
                default:
                    break;
            }
            this.newsScreenSet();
        }

        /// <summary>
        /// Expects at least five parts, in this order: title, description, button text, link and
        /// flags; with fewer parts the indexing throws IndexOutOfRangeException.
        /// </summary>
        public void newsScreenSet()
        {
            this.titleText.text = newsInfo[0];
            this.descriptionText.text = newsInfo[1];
            this.watchButtonText.text = newsInfo[2];
            // Both button texts get the same caption, so whichever one the flags show reads the
            // same.
            this.iconLessWatchButtonText.text = newsInfo[2];
            buttonURL = newsInfo[3];
            logoBoolean = newsInfo[4];
            // Example: flags 10 show the logo, hide the icon and use the icon-less text. The text
            // beside the icon shows exactly when the second character is 1; an unlisted value
            // leaves every visibility as it was.
            switch (logoBoolean)
            {
                case "00":
                    youtubLogo.gameObject.SetActive(false);
                    youtubeIcon.gameObject.SetActive(false);
                    this.watchButtonText.gameObject.SetActive(false);
                    this.iconLessWatchButtonText.gameObject.SetActive(true);
                    break;
                case "11":
                    youtubLogo.gameObject.SetActive(true);
                    youtubeIcon.gameObject.SetActive(true);
                    this.watchButtonText.gameObject.SetActive(true);
                    this.iconLessWatchButtonText.gameObject.SetActive(false);
                    break;
                case "10":
                    youtubLogo.gameObject.SetActive(true);
                    youtubeIcon.gameObject.SetActive(false);
                    this.watchButtonText.gameObject.SetActive(false);
                    this.iconLessWatchButtonText.gameObject.SetActive(true);
                    break;
                case "01":
                    youtubLogo.gameObject.SetActive(false);
                    youtubeIcon.gameObject.SetActive(true);
                    this.watchButtonText.gameObject.SetActive(true);
                    this.iconLessWatchButtonText.gameObject.SetActive(false);
                    break;
                default:
                    break;

            }
        }


        /// <summary>
        /// Logs the click, then opens the link taken from the fourth part of the feed string.
        /// </summary>
        public void OnWatchButtonClick()
        {
            Analytics.LogFeedItemClick("WatchButton");
            Application.OpenURL(buttonURL);
        }
    }
}
