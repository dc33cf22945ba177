using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The player's profile; shows the cloud-save identity the sign-in gives.
    /// </summary>
    public class ProfilePanel : MonoBehaviour
    {
        public Text playerCognitoIdText;

        /// <summary>Connects the Facebook account: the sign-in, then the cloud save under it.</summary>
        public void FBConnectButtonPressed()
        {
            com.ixnenor.mazemilitia.MyFB.Instance.LoginTOAWSCognito(true);
        }
    }
}
