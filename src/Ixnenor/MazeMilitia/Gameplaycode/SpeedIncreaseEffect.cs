/*
 * Raises the player controller's speed once by the item value at setup; with no player it does
 * nothing.
 */
using UnityEngine;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class SpeedIncreaseEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if (playerManager != null)
            {
                playerManager.playercontroller.IncreaseSpeedBy(effectValue);
            }
        }
    }
}
