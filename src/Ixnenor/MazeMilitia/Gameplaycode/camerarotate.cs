using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The recoil camera: a shot kicks its pitch up by the recoil, in degrees, which then settles
    /// back at recoverSpeed degrees a second.
    /// </summary>
    public class camerarotate : MonoBehaviour
    {
        public float recoverSpeed = 20f;

        private float _kick;

        public void dorecoil(float recoil)
        {
            _kick += recoil;
        }

        private void LateUpdate()
        {
            _kick = Mathf.Max(0f, _kick - recoverSpeed * Time.deltaTime);
            transform.localEulerAngles = new Vector3(-_kick, 0f, 0f);
        }
    }
}
