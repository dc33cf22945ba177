/*
 * TopViewCameraFollow's state: a target position, angles and rotation, and a velocity.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class TopViewCameraFollow
    {
        private Vector3 _targetPos;
        private Vector3 _targetEulerAngles;
        private Vector3 _velocity;
        private Quaternion _targetRotation;
    }
}
