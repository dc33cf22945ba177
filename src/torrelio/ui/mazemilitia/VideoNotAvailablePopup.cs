/*
 * Shown when a rewarded video could not be played. Retry asks the ad manager again and runs the
 * stored callback on success. On failure it swaps the retry label for a five-second countdown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.ixnenor.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
public class VideoNotAvailablePopup : MonoBehaviour {
    
public Text retryButtontext;
    public Text timerText;
    public Action methodRetrySucess;

    public void OpenVideoNotAvailablePopup(Action afterRetrySucess)
    {
        // The labels are reset here because deactivating the popup stops a running countdown,
        // which would leave the timer showing.
        retryButtontext.gameObject.SetActive(true);
        timerText.gameObject.SetActive(false);
        gameObject.SetActive(true);
        this.methodRetrySucess = afterRetrySucess;        
    }


    public void OnLeaveButtonClicked()
    {
        gameObject.SetActive(false);
    }

    public void OnRetryButtonClicked()
    {
        HeyzapAdManager.Instance.ViewRewardBasedVideo(()=>
        {
            // On success with no callback given, nothing happens.
            if(methodRetrySucess!= null)
            {
                this.methodRetrySucess();
            }
            
        },()=>
        {
            StartCoroutine(RetryCounterStart(5f));
        },false,"default");
    }

    /// <summary>
    /// Hides the retry label while the timer text counts down timer seconds, a frame at a time,
    /// then restores the retry label.
    /// </summary>
    public IEnumerator RetryCounterStart(float timer)
    {
        retryButtontext.gameObject.SetActive(false);
        timerText.gameObject.SetActive(true);
        float counter = timer;
        while(counter>0)
        {
            counter -= Time.deltaTime;
            // Shows truncated seconds with a leading zero: 4.3 shows 04, and the final frames,
            // even a small negative remainder, show 00.
            timerText.text = "0"+ (int)counter;
            yield return null;
        }

        retryButtontext.gameObject.SetActive(true);
        timerText.gameObject.SetActive(false);
    }

}
}
