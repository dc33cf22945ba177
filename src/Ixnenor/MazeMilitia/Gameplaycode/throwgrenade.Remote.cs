using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class throwgrenade
    {
        public Vector3 origin;            // Where another player's grenade left its hand, as received.
        public Vector3 lookDirection;     // Which way it was thrown.
    }
}
