/*
 * Percentage reduction applied only to pulse pistol damage events, subscribed in place of the base
 * class's general damage event.
 */
using UnityEngine;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PulsePistolDamageEffect : DamageReductionEffect
    {
        public override void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            reductionValue = effectValue / 100f;
            if (playerManager != null)
            {
                playerManager.damageHandler.onPulsePistolDamage += GetAffectedDamage;
            }
        }
    }

}
