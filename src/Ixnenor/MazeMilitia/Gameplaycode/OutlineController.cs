/*
 * Sets the "_Outline" float on one material to zero whenever the object is enabled or leaves view.
 * After a collision it sets a width that depends on the camera mode instead. It subscribes to
 * GameManager.cameraModeChanged in Start and unsubscribes in OnDestroy, so the width follows mode
 * switches.
 */
using UnityEngine;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class OutlineController : MonoBehaviour
    {
        public Material outlineMaterial;
        /// <summary>
        /// Set by the first collision and cleared only in OnEnable; every nonzero width is gated on
        /// it.
        /// </summary>
        private bool isCollided = false;

        void OnCameraModeChanged()
        {
            if (!isCollided)
            {
                return;
            }
            // TopView uses the orthographic size from DataManager, and any other mode uses the
            // perspective size.
            SetOutlineWidth(CameraManager.Instance.cameraMode == CameraMode.TopView ? DataManager.Instance.remoterOutlineOrhoSize : DataManager.Instance.remoterOutlinePerspecSize);
        }

        void SetOutlineWidth(float width)
        {
            outlineMaterial.SetFloat("_Outline", width);
        }

        void OnEnable()
        {
            isCollided = false;
            SetOutlineWidth(0.0f);
        }

        void Awake()
        {
            if (outlineMaterial == null)
            {
                // Needs at least two materials. This renderer's own copy is taken, so its outline
                // does not show on every renderer that shares the material.
                outlineMaterial = this.GetComponent<Renderer>().materials[1];
            }
        }

        void Start()
        {
            GameManager.cameraModeChanged += OnCameraModeChanged;
        }

        void OnDestroy()
        {
            GameManager.cameraModeChanged -= OnCameraModeChanged;
        }

        void OnBecameInvisible()
        {
            // Only the width is zeroed; isCollided stays set, so OnBecameVisible can restore the
            // width for the current camera mode.
            SetOutlineWidth(0.0f);
        }

        void OnBecameVisible()
        {
            if (isCollided)
            {
                OnCameraModeChanged();
            }
        }
        void OnCollisionEnter(Collision collision)
        {
            isCollided = true;
            OnCameraModeChanged();
        }
    }
}
