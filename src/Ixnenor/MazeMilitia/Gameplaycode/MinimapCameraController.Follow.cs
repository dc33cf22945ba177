using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class MinimapCameraController
    {
        private Vector3 deltaPosition;            // This frame's pan, from the minimap's drag.
        private Vector3 targetPosition;           // Where the camera is heading.
        private Vector3 _startingLocalPosition;   // The camera's place when it started, to go back to.
        private Vector3 _velocity;                // The smoothing's speed.
    }
}
