using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// One hit on a player: how much, from whom, what kind, and which body part was hit
    /// (accessory 3 is the head).
    /// </summary>
    public struct DamageParameters
    {
        public enum DamageType
        {
            bullet,
            melee,
            khudkushi      // Self-inflicted: no other player is credited with the kill.
        }

        public float damage;
        public Transform originalSource;
        public DamageType damageType;
        public int detectedAccessoryNo;
        public byte sourceWeaponId = byte.MaxValue;   // The weapon that made the hit; none for a hazard.

        public DamageParameters()
        {
        }
    }
}
