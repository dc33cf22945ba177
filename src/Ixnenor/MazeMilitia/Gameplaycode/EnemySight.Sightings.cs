using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class EnemySight
    {
        public Vector3 personalLastSighting;        // Where this enemy last saw its target.
        public Vector3 resetLastSightingPosition;   // The value meaning "no sighting".
        private Vector3 _direction;                 // From this enemy to its target.
        private Vector3 _previousSighting;
        private Vector3 _previousPositionOfTarget;
    }
}
