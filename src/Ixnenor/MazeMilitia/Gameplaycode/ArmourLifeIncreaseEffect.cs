/*
 * Adds the item's effect value to the player's kevlar health once, when the effect is set up; the
 * time argument is ignored.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ArmourLifeIncreaseEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            playerManager.playerHealth.IncreaseKevlarHealthBy(effectValue);
        }
    }

}
