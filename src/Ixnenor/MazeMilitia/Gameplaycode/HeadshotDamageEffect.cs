/*
 * Percentage reduction applied to headshot events only. Initialize replaces the base version, so
 * the general damage event is not subscribed.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class HeadshotDamageEffect : DamageReductionEffect
    {
        public override void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            reductionValue = effectValue / 100f;
            if (playerManager != null)
            {
                playerManager.damageHandler.headShotOccured += GetAffectedDamage;
            }
        }
    }
}
