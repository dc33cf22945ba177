using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A launcher that aims its own shot: while it is held ready the player's auto-aim turns the
    /// player to targets, and while it is put away the auto-aim rests.
    /// </summary>
    public class AimHelper : MonoBehaviour
    {
        public PlayerManager player;

        public void MaroVaroAvyo(bool avyo)
        {
            if (player.IsLocalPlayer())
            {
                player.playerDetector.isAutoAimEnabled = avyo && GameManager.Instance.AutoAimOn;
            }
        }
    }
}
