/*
 * Applies the percentage damage reduction only for a time window after each enemy kill. Initialize
 * subscribes to the damage event through the base and to the player's kill event, and stores the
 * window length. Each kill restarts a MovementEffects coroutine that raises effectAllowed, waits
 * timeOfEffect seconds, then lowers it. Until the first kill, and between windows, damage passes
 * through unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class DamageReductionEffectAfterKill : DamageReductionEffect
    {
        public float timeOfEffect = 0;
        public bool effectAllowed = false;

        private CoroutineHandle _effectActivator;

        public override void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            base.Initialize(playerManager, effectValue, time);
            if (playerManager != null)
            {
                //Subscribing to the kill event of the player
                playerManager.killedEnemy += KilledEnemy;
            }
            //Setting the time of effect
            timeOfEffect = time;
        }

        /// <summary>
        /// The flag is only changed by EffectActivation, so this returns the raw damage until a
        /// kill has started a window.
        /// </summary>
        public override float GetAffectedDamage(float damage)
        {
            if (effectAllowed)
            {
                return GetDamage(damage);
            }
            return damage;
        }

        public void KilledEnemy()
        {
            // Killing the old handle first means a second kill inside the window restarts the full
            // wait, instead of letting the earlier timer switch the flag off early.
            Timing.KillCoroutines(_effectActivator); //Closing previous effect timer
            _effectActivator = Timing.RunCoroutine(EffectActivation()); // Starting new effect timer
        }

        IEnumerator<float> EffectActivation()
        {
            effectAllowed = true;
            yield return Timing.WaitForSeconds(timeOfEffect);
            effectAllowed = false;
        }
    }

}
