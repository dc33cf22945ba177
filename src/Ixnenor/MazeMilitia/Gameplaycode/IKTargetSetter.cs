using RootMotion.FinalIK;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Points the third-person model's aim IK at a transform, followed each frame, along an axis of
    /// the aimed bone; the aim the model started with can be put back.
    /// </summary>
    public class IKTargetSetter : MonoBehaviour
    {
        public AimIK aimIk;
        public Transform aimTransform;

        private Transform _defaultAimTransform;

        private void Awake()
        {
            _defaultAimTransform = aimTransform;
        }

        public void AssignAimAxis(Vector3 axis)
        {
            aimIk.solver.axis = axis;
        }

        /// <summary>Aims at the model's own target again.</summary>
        public void SetAimIKParameters()
        {
            aimTransform = _defaultAimTransform;
        }

        public Transform GetCurrentAimTransform()
        {
            return aimTransform;
        }

        public void SetAimTransform(Transform target)
        {
            aimTransform = target;
        }

        private void LateUpdate()
        {
            if (aimTransform != null)
            {
                aimIk.solver.IKPosition = aimTransform.position;
            }
        }
    }
}
