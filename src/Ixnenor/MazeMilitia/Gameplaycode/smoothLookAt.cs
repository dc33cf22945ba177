/*
 * Each LateUpdate turns this object toward target, slerping by deltaTime times damping, so at 60
 * fps with damping 6 it closes a tenth of the remaining angle per frame.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class smoothLookAt : MonoBehaviour
    {
        public Transform target;
        public float damping = 6.0f;

        void Start()
        {

        }

        void LateUpdate()
        {
            Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
        }
    }
}
