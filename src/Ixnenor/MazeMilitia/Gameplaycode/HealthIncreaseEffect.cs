/*
 * Raises the player's health once by the item value at setup; a null player makes it a no-op and
 * time is ignored.
 */
using UnityEngine;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class HealthIncreaseEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if(playerManager != null)
            {
                playerManager.playerHealth.IncreaseHealthBy(effectValue);
            }
        }
    }

}
