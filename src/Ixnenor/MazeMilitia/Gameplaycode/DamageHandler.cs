using System;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What the player's item bonuses make of a hit before it reaches its health: every hit goes
    /// through onDamageOccured, a headshot (accessory 3) also through headShotOccured, and a shot of a
    /// pulse launcher also through onPulsePistolDamage; each handler gets the damage the one before
    /// it left.
    /// </summary>
    public class DamageHandler
    {
        public const int HeadAccessory = (int)AccessoryInformation.Accessory.Head;

        public Func<float, float> onDamageOccured;
        public Func<float, float> headShotOccured;
        public Func<float, float> onPulsePistolDamage;

        public float GetDamage(DamageParameters damageParameters)
        {
            float damage = Through(onDamageOccured, damageParameters.damage);
            if (damageParameters.detectedAccessoryNo == HeadAccessory)
            {
                damage = Through(headShotOccured, damage);
            }
            if (IsPulseShot(damageParameters))
            {
                damage = Through(onPulsePistolDamage, damage);
            }
            return damage;
        }

        private static float Through(Func<float, float> handlers, float damage)
        {
            if (handlers != null)
            {
                foreach (Func<float, float> handler in handlers.GetInvocationList())
                {
                    damage = handler(damage);
                }
            }
            return damage;
        }

        /// <summary>The shooter's weapon of the hit's source weapon id is a pulse launcher.</summary>
        private static bool IsPulseShot(DamageParameters damageParameters)
        {
            PlayerManager shooter = damageParameters.originalSource != null ? damageParameters.originalSource.GetComponent<PlayerManager>() : null;
            if (shooter == null)
            {
                return false;
            }
            foreach (WeaponCommonProperties weapon in shooter.weaponManager.weapons.Values)
            {
                if (weapon.weaponId == damageParameters.sourceWeaponId)
                {
                    return weapon.GetComponent<pulserThirdPerson>() != null;
                }
            }
            return false;
        }
    }
}
