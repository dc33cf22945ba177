/*
 * Shows one reward panel each for cash, gold and diamonds. Each open method picks a received
 * layout or a watch-video layout and writes the amount into that layout's label. It then shows its
 * panel, starts that panel's flash and runs the reward callback at once rather than on close.
 * These methods do not set methodAfterClose; closing runs it once. Disabling clears it and hides
 * all three panels, so the next open shows only its own.
 */
using UnityEngine;
using UnityEngine.UI;
using com.ixnenor.mazemilitia;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
public class WatchVideoRewardsPopup : MonoBehaviour
{

    public GameObject watchedRewardCash;
    public GameObject watchedRewardGold;
    public GameObject watchedReward1Diamond;

    public System.Action methodAfterClose;

    public FlashAnimation cashFlashAnimation;
    public FlashAnimation goldFlashAnimation;
    public FlashAnimation diamondFlashAnimation;

    [Header("Cash")]
    public Text cashReceivedTitle;
    public Text cashWatchVideoTitle;
    public Text cashYouGotValue;
    public Text cashYouReceived;

    [Header("Gold")]
    public Text goldReceivedTitle;
    public Text goldWatchVideoTitle;
    public Text goldYouGotValue;
    public Text goldYouReceived;

    [Header("Diamond")]
    public Text diamondValue;
    public Text diamondReceivedTitle;
    public Text diamondWatchVideoTitle;
    public Text diamondYouGotValue;
    public Text diamondYouReceived;

    /// <summary>
    /// Runs both after OnCloseButtonClicked and whenever the popup is hidden some other way; in the
    /// latter case a pending methodAfterClose is discarded without running.
    /// </summary>
    void OnDisable()
    {
        methodAfterClose = null;
        watchedRewardCash.SetActive(false);
        watchedRewardGold.SetActive(false);
        watchedReward1Diamond.SetActive(false);
    }

    public void OpenCashRewardPopup(System.Action reward,int cValue = 250,bool receivedTitle = false)
    {
        // With receivedTitle true, the received title and label are shown. With false, the
        // watch-video title and the parent of the value label are shown, which hides or shows the
        // whole value row.
        cashReceivedTitle.gameObject.SetActive(receivedTitle);
        cashYouReceived.gameObject.SetActive(receivedTitle);
        cashWatchVideoTitle.gameObject.SetActive(!receivedTitle);
        cashYouGotValue.transform.parent.gameObject.SetActive(!receivedTitle);

        if(receivedTitle)
        {
            // With the default amount this reads 250 CASH.
            cashYouReceived.text = string.Empty + cValue + " CASH";
        }
        else
        {
            cashYouGotValue.text = string.Empty + cValue + " CASH";
        }
        watchedRewardCash.SetActive(true);
        
        gameObject.SetActive(true);

        cashFlashAnimation.StartAnimation();
        // The reward is granted when the popup opens, not when it is closed.
        if(reward != null)
        {reward();}
        

    }

    public void OpenGoldRewardPopup(System.Action reward,int gValue = 50,bool receivedTitle = false)
    {
        goldReceivedTitle.gameObject.SetActive(receivedTitle);
        goldYouReceived.gameObject.SetActive(receivedTitle);
        goldWatchVideoTitle.gameObject.SetActive(!receivedTitle);
        goldYouGotValue.transform.parent.gameObject.SetActive(!receivedTitle);

        
        if(receivedTitle)
        {
            goldYouReceived.text = string.Empty + gValue + " GOLD";
        }
        else
        {
            // With the default amount this reads 50 GOLD.
            goldYouGotValue.text = string.Empty + gValue + " GOLD";
        }

        watchedRewardGold.SetActive(true);        
        gameObject.SetActive(true);
        goldFlashAnimation.StartAnimation();
        if(reward != null)
        {reward();}
        
    }

    public void OpenDiamondRewardPopup(System.Action reward,int dValue = 1,bool receivedTitle = false)
    {
        // Written in either layout; the default gives +1.
        diamondValue.text= "+" + dValue;

        diamondReceivedTitle.gameObject.SetActive(receivedTitle);
        diamondYouReceived.gameObject.SetActive(receivedTitle);
        diamondWatchVideoTitle.gameObject.SetActive(!receivedTitle);
        diamondYouGotValue.transform.parent.gameObject.SetActive(!receivedTitle);

        
        if(receivedTitle)
        {
            diamondYouReceived.text = string.Empty + dValue + " DIAMONDS";
        }
        else
        {
            diamondYouGotValue.text = string.Empty + dValue + " DIAMONDS";
        }
        watchedReward1Diamond.SetActive(true);
        
        gameObject.SetActive(true);
        diamondFlashAnimation.StartAnimation();
        if(reward != null)
        {reward();}
        
    }

    public void OnCloseButtonClicked()
    {
        if(this.methodAfterClose != null)
        {
            this.methodAfterClose();
            // Cleared so that each assigned action runs at most once.
            methodAfterClose = null;
        }
        gameObject.SetActive(false);
    }
}
}
