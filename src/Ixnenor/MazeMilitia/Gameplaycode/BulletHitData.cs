/*
 * Records one bullet's hit on a target; equality compares only tId, so hitCount is ignored.
 */
using System;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public struct BulletHitData : IEquatable<BulletHitData>
    {
        public int tId; //target ID
        public byte hitCount; //normal = 1, headshot = 2

        public bool Equals(BulletHitData other)
        {
            return other.tId == tId;
        }
    }
}
