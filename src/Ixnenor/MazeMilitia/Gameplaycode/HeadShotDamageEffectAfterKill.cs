/*
 * Reuses the after-kill window logic but hooks headshot events instead of general damage.
 * Initialize does not call the base version, so the general damage event is never subscribed.
 */
using UnityEngine;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class HeadShotDamageEffectAfterKill :DamageReductionEffectAfterKill
    {
        public override void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            playerManager.damageHandler.headShotOccured += GetAffectedDamage;
            playerManager.killedEnemy += KilledEnemy;
            timeOfEffect = time;
            reductionValue = effectValue / 100f;
        }
    }
}
