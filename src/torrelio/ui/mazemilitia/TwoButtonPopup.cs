/*
 * Holds a connect prompt and a log-out confirmation as two panels; opening either one hides the
 * other.
 */
using UnityEngine;
using com.ixnenor.mazemilitia;

namespace torrelio.ui.mazemilitia
{
public class TwoButtonPopup : MonoBehaviour {

    public GameObject logOutPopup;
    public GameObject connectFBPopup;
    public GameObject Earn5DiamondIcon;

    public  void OpenConnectFBPopup()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            // The diamond reward icon is shown only while the player is not logged in.
            Earn5DiamondIcon.SetActive(false);
        }
        else
        {
            Earn5DiamondIcon.SetActive(true);
        }
        connectFBPopup.SetActive(true);
        logOutPopup.SetActive(false);
    }

    public void OnConnectButtonClicked()
    {
        // Delegates to the profile panel's connect handler; this popup is left open.
        MainMenuManager.Instance.profilePanel.FBConnectButtonPressed();
    }

    public void OnLeaveButtonClicked()
    {
        connectFBPopup.SetActive(false);
    }

    public void OpenLogOutPopup()
    {
        logOutPopup.SetActive(true);
        connectFBPopup.SetActive(false);
    }

    public void OnYesButtonClicked()
    {
        // Everything below runs in the logout callback, after MyFB finishes logging out.
        MyFB.Instance.OnFBLogout(()=>
        {
            logOutPopup.SetActive(false);
            MainMenuManager.Instance.profilePanel.gameObject.SetActive(false);

            // If the Photon connection is up, it is dropped through NetworkManager; otherwise
            // MainMenuManager.Trahimam is called directly.
            if(PhotonNetwork.connected)
            {
                NetworkManager.Instance.DisconnectPhoton();
            }
            else
            {
                MainMenuManager.Instance.Trahimam();
            }
           
        });
    }

    public void OnNoButtonClicked()
    {
        logOutPopup.SetActive(false);
    }
}
}
