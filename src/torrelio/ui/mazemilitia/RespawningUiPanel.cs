using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The "respawning" message of the match screen.
    /// </summary>
    public class RespawningUiPanel : MonoBehaviour
    {
        public void EnableInUi()
        {
            gameObject.SetActive(true);
        }

        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }
    }
}
