using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public partial class UiCameraController : MonoBehaviour
    {
        public Orbit_Camera cameraOrbiter;
        public Transform equipmentSelectionPosition;
        public GameObject cameraTouchPad;

        /// <summary>
        /// Moves the menu camera between the dashboard, character customization and equipment
        /// selection using one-second LeanTween moves and rotations. Start captures the camera's
        /// local position and rotation and its parent pivot's rotation. These are the targets for
        /// returning to the dashboard. The orbit camera and its touch pad are switched together:
        /// off at start and on the way back to the dashboard, on once the customization transition
        /// finishes.
        /// </summary>
        void Start()
        {
            EnableCameraOrbiter(false);
            // Until Start has run these hold default values, so the dashboard return depends on
            // Start having run first.
            startingLocalPosition = transform.localPosition;
            startingLocalRotation = transform.localEulerAngles;
            cameraPivotRotation = transform.parent.localEulerAngles;
        }

        void EnableCameraOrbiter(bool enable)
        {
            cameraOrbiter.enabled = enable;
            cameraTouchPad.SetActive(enable);
        }

        public void SwitchedToDashboard()
        {
            // The orbiter is switched off first, so it stays off while the camera tweens back.
            EnableCameraOrbiter(false);
            LeanTween.rotateLocal(transform.parent.gameObject, cameraPivotRotation, 1f);
            LeanTween.moveLocal(gameObject, startingLocalPosition, 1f);
            LeanTween.rotateLocal(gameObject, startingLocalRotation, 1f);
        }

        public void SwitchedToCharacterCustomization()
        {
            LeanTween.moveLocal(gameObject, characterScreenPosition, 1f);
                // The orbiter is re-enabled and reset only after the pivot's rotation tween
                // completes, so orbiting starts from the restored pivot angle.
                LeanTween.rotateLocal(transform.parent.gameObject, cameraPivotRotation, 1f).setOnComplete(() =>
                {
                    EnableCameraOrbiter(true);
                    cameraOrbiter.ResetAllValues();
                });
        }

        public void CustomizationUiEnabled(bool enable)
        {
            // Both branches rotate 8 degrees about the local up axis over one second, in opposite
            // directions, and both show the full-screen button when done.
            if (enable)
            {
                LeanTween.rotateAroundLocal(gameObject, Constants.vector3Up, 8f, 1f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    MainMenuManager.Instance.playerCustomization.fullScreenButton.gameObject.SetActive(true);
                });
            }
            else
            {
                LeanTween.rotateAroundLocal(gameObject, Constants.vector3Up, -8f, 1f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    MainMenuManager.Instance.playerCustomization.fullScreenButton.gameObject.SetActive(true);
                });
            }
        }

        public void SwitchToEquipmentSelection()
        {
            // This uses the target's world position and rotation, while the other transitions
            // tween local values.
            LeanTween.move(gameObject, equipmentSelectionPosition.position, 1f);
            LeanTween.rotate(gameObject, equipmentSelectionPosition.eulerAngles, 1f);
        }
    }
}
