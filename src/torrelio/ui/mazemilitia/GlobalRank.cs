/*
 * Shows the player's global rank when enabled. If the rank is unchanged, it shows a static number.
 * Otherwise it counts for one second from the stored last rank to the current one, with a coloured
 * arrow. Either way it closes itself two seconds later behind a fade and runs a one-shot follow-up
 * action. The stored last rank is overwritten as soon as the count starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
public partial class GlobalRank : MonoBehaviour
{
    public Text rankText;
    public RectTransform upArrows;
    public RectTransform downArrows;

    public System.Action postRankPanelAction;

    void OnEnable ()
    {
        upArrows.gameObject.SetActive (false);
        downArrows.gameObject.SetActive (false);
        // Both arrows are reset to their start positions on each enable, so MoveArrows tweens from
        // the same place every time.
        upArrows.localPosition = new Vector3 (0, -325);
        downArrows.localPosition = new Vector3 (0, 75);
        SetRankInUi ();        
    }

    void SetRankInUi ()
    {
        rankText.color = Color.white;
        int lastGlobalRank = DataManager.Instance.LastGlobalRank;

        if (DataManager.Instance.currentGlobalRank == lastGlobalRank) {
            rankText.text = DataManager.Instance.currentGlobalRank.ToString ();    
            OnRankAnmiationCompleted ();
            return;
        }

        // Example: last 40 and current 35 tween 40 down to 35, with UpdateGlobalRankInUi showing
        // each value truncated. The close timer starts only when the tween finishes.
        LeanTween.value (gameObject, UpdateGlobalRankInUi, lastGlobalRank, DataManager.Instance.currentGlobalRank, 1f).setOnComplete (OnRankAnmiationCompleted);      

        // A higher number than before shows red and the down arrows; a lower one shows green and
        // the up arrows.
        rankText.color = DataManager.Instance.currentGlobalRank > lastGlobalRank ? redColor : greenColor;
        MoveArrows (DataManager.Instance.currentGlobalRank > lastGlobalRank);

        // The rank is saved now rather than on completion, so re-enabling the panel mid-tween
        // shows the current rank with no animation.
        DataManager.Instance.LastGlobalRank = DataManager.Instance.currentGlobalRank;
    }

    void OnRankAnmiationCompleted ()
    {
        this.InvokeActionCancelOnDisable(CloseThisPanel, 2f);
    }

    void CloseThisPanel ()
    {
        ScreenFader.Instance.StartFadeInOut (0.5f, 0.5f, null, (() => {
            DisableInUi ();  
            if(postRankPanelAction != null)
            {
                postRankPanelAction();
                // Cleared after running so that a later close does not repeat it.
                postRankPanelAction = null;
            }         
        }));
    }

    void UpdateGlobalRankInUi (float value)
    {
        rankText.text = ((int)value).ToString ();
    }

    void MoveArrows (bool increased)
    {
        float yPos;
        RectTransform arrow; 

        if (!increased) {
            yPos = -225;
            arrow = upArrows;
        } else {
            yPos = -75;
            arrow = downArrows;    
        }
        arrow.gameObject.SetActive (true);
        LeanTween.moveLocalY (arrow.gameObject, yPos, 1f);
    }

    public void EnableInUi ()
    {
        gameObject.SetActive (true);
    }

    public void DisableInUi ()
    {
        gameObject.SetActive (false);
    }
}
}
