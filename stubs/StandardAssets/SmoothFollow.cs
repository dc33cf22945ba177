// Stand-in for the Standard Assets SmoothFollow script: the camera follows the target from behind and above, easing in.
namespace UnityStandardAssets.Utility
{
    using UnityEngine;

    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float height = 5f;
        public float heightDamping = 2f;
        public float rotationDamping = 3f;
        /// <summary>
        /// This is fixed at 10 here, while the Standard Assets script serializes distance so the
        /// Inspector can change it.
        /// </summary>
        private float distance = 10f;

        void LateUpdate()
        {
            if (target == null) return;
            float wantedAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;
            float angle = Mathf.LerpAngle(transform.eulerAngles.y, wantedAngle, rotationDamping * Time.deltaTime);
            float currentHeight = Mathf.Lerp(transform.position.y, wantedHeight, heightDamping * Time.deltaTime);
            Vector3 position = target.position - Quaternion.Euler(0f, angle, 0f) * Vector3.forward * distance;
            position.y = currentHeight;
            transform.position = position;
            transform.LookAt(target);
        }
    }
}
