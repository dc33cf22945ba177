// Stand-in for the Final IK plug-in (namespaces RootMotion and RootMotion.FinalIK). Nothing is drawn here, so a solver
// moves the bones it is given straight to its goal, weighted: the full-body solver puts each hand at its effector,
// the aim solver turns its transform toward its target.
using UnityEngine;

namespace RootMotion
{
    /// <summary>The plug-in's first-person camera controller; the game only turns it off and moves its transform.</summary>
    public class CameraControllerFPS : MonoBehaviour
    {
    }
}

namespace RootMotion.FinalIK
{
    public class IKEffector
    {
        public Transform bone;
        public Vector3 position;
        public float positionWeight;
    }

    public class IKMappingSpine
    {
        public float maintainRotationWeight;
    }

    public class IKSolverFullBodyBiped
    {
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
        public IKMappingSpine headMapping = new IKMappingSpine();

        /// <summary>Each hand's bone goes toward its effector by the effector's weight.</summary>
        public void Update()
        {
            Reach(leftHandEffector);
            Reach(rightHandEffector);
        }

        static void Reach(IKEffector effector)
        {
            if (effector.bone != null)
                effector.bone.position = Vector3.Lerp(effector.bone.position, effector.position, effector.positionWeight);
        }
    }

    public class BipedReferences
    {
        public Transform leftHand;
        public Transform rightHand;
    }

    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
        public BipedReferences references = new BipedReferences();
    }

    public class IKSolverAim
    {
        public Transform transform;
        public Vector3 axis = Vector3.forward;
        public Vector3 IKPosition;
        public float IKPositionWeight = 1f;

        /// <summary>Turns the aimed transform, by the weight, so that its local axis points at IKPosition.</summary>
        public void Update()
        {
            if (transform == null || IKPosition == transform.position) return;
            Quaternion aimed = Quaternion.FromToRotation(transform.rotation * axis, IKPosition - transform.position) * transform.rotation;
            transform.rotation = Quaternion.Slerp(transform.rotation, aimed, IKPositionWeight);
        }
    }

    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    public class BipedIK : MonoBehaviour
    {
    }
}
