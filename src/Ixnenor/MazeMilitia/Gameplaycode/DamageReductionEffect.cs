/*
 * Scales incoming damage down by a percentage. Initialize turns the item value into a fraction and
 * hooks GetAffectedDamage onto the damage handler's damage event; subclasses override Initialize
 * or GetAffectedDamage to hook other events or to gate the reduction.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class DamageReductionEffect: IPlayerItemDamageEffect,  IPlayerItemEffect
    {
        public float reductionValue = 0;

        public virtual void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            // A value of 25 stores 0.25, so GetDamage(40) returns 40 - 10 = 30; a value of 100
            // gives 0 and anything above 100 gives negative damage.
            reductionValue = effectValue / 100f;
            if (playerManager != null)
            {
                playerManager.damageHandler.onDamageOccured += GetAffectedDamage;
            }
        }

        /// <summary>
        /// Virtual so subclasses can decide whether the reduction applies, while GetDamage keeps
        /// the arithmetic in one place.
        /// </summary>
        public virtual float GetAffectedDamage(float damage)
        {
            return GetDamage(damage);
        }

        public float GetDamage(float damage)
        {
            damage = damage - (damage * reductionValue);
            return damage;
        }
    }
    
}
