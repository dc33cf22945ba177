/*
 * Moves the top-down camera in one of three ways. In navigation mode the user pans it with the
 * camera-navigation axes. While the local player is alive or a spectator target is set, it follows
 * the target in TopView mode: it eases toward the target's position at its own height and turns
 * its yaw toward the target's facing. When the local player is dead and not spectated, the
 * movement axes pan and turn it freely. The spectator target comes from CameraManager, and
 * gameRestart or a respawn switches back to the local player. Start waits for a game manager
 * before subscribing.
 */
using System.Collections;
using UnityEngine;
using CnControls;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class TopViewCameraFollow : MonobehaviorBase
    {
        public Transform target;
        public float positionSmoothTime;
        public float rotationSpeed;
        public float topViewCameraHeight;
        public AudioListener audioListener;
        public Camera camera2D;

        private bool _isNavigationTurnedOn;
        private bool _isSpectatorMode;
        [SerializeField] 
        private float navigationSpeed;

        public TopViewCameraFollow()
        {
            // Unity applies serialized inspector values after construction, so these are only
            // defaults.
            positionSmoothTime = 0.3f;
            rotationSpeed = 1f;
            topViewCameraHeight = 25f;
            navigationSpeed = 2f;
            _velocity = Vector3.zero;
        }

        public void SetOrthographicSize(float value)
        {
            camera2D.orthographicSize = value;
        }

        public void EnableCamera(bool isEnable)
        {
            // The camera, this component's updates and the whole GameObject are switched together.
            camera2D.enabled = isEnable;
            enabled = isEnable;
            gameObject.SetActive(isEnable);
        }

        public void AddLayerMaskToCamera(string layerName)
        {
            camera2D.cullingMask = Utility.AddLayerToMask(camera2D.cullingMask, layerName);
        }

        public void RemoveLayerMaskFromCamera(string layerName)
        {
            camera2D.cullingMask = Utility.RemoveLayerFromMask(camera2D.cullingMask, layerName);
        }

        public void EnableNavigation(bool isEnable)
        {
            _isNavigationTurnedOn = isEnable;
        }

        public bool IsCameraInNavigationMode()
        {
            return _isNavigationTurnedOn;
        }

        public void ChangeSpectatorCameraTargetPlayer()
        {
            var spectatorTarget = CameraManager.Instance.GetSpectatorTarget();
            // If the target is missing or destroyed, nothing changes and spectator mode is not
            // entered.
            if (spectatorTarget) 
            { 
                _isSpectatorMode = true;
                target = spectatorTarget.transform;
                _targetPos = target.position;
                _targetPos.y = myTransform.position.y;
                // Jumps straight to the target's x and z, with no smoothing, and keeps the
                // camera's height.
                myTransform.position = _targetPos;
            }
        }

        //EVENT FUNCTIONS
        void GameRestart()
        {
            // Leaves spectator mode and follows the local player again; it runs on gameRestart and
            // from OnPlayerRespawn.
            _isSpectatorMode = false;
            target = GameManager.Instance.LocalPlayer.transform;

        }

        public void OnPlayerRespawn()
        {
            GameRestart();
        }


        ///Get axis functions
        private void LerpCameraPosition(string horizontalInputAxisName, string verticalInputAxisString, float speed)
        {

            // The offset is built against the input along the camera's own right and up axes,
            // scaled by speed, then damped toward with 2.5 times the normal smoothing time. A
            // negative speed flips the direction: the dead-player pan passes 2 × -6 = -12.
            _targetPos = Constants.vector3Zero;
            _targetPos -= myTransform.right * (CnInputManager.GetAxis(horizontalInputAxisName) * Constants.InputScaleFactor * speed);
            _targetPos -= myTransform.up * (CnInputManager.GetAxis(verticalInputAxisString) * Constants.InputScaleFactor * speed);
            _targetPos = myTransform.position + _targetPos;
            myTransform.position = FastImplementations.SmoothDamp(
                myTransform.position,
                _targetPos,
                ref _velocity,
                positionSmoothTime * 2.5f);
        }


        IEnumerator Start()
        {
            _targetPos = myTransform.position;
            _targetEulerAngles = myTransform.eulerAngles;
            if (CameraManager.Instance)
            {
                // Instance finds or creates a manager, so this check passes.
                SetOrthographicSize(CameraManager.Instance.orthographicSizeOf2DCam);
            }
            while (GameManager.Instance == null)
            {
                // Yields frame by frame until a game manager exists, so the subscription is not
                // made on a null instance.
                yield return null;
            }
            GameManager.gameRestart += GameRestart;
        }


        private void LateUpdate()
        {
            // Navigation mode comes before every other branch, spectating included.
            if (_isNavigationTurnedOn)
            {
                LerpCameraPosition("CnCamNavHorizontal", "CnCamNavVertical", navigationSpeed);
                return;
            }
            // Like Start, it waits for the game manager.
            if (GameManager.Instance == null)
            {
                return;
            }
            if (GameManager.Instance.LocalPlayer.IsAlive() || _isSpectatorMode)
            {
                // In other camera modes this branch leaves the camera untouched.
                if (target != null && CameraManager.Instance.cameraMode == CameraMode.TopView)
                {
                    // The move is gated on the vertical gap. When target and camera heights are
                    // within 0.01, the camera holds its position and only its rotation updates.
                    if (FastImplementations.Abs(target.position.y - myTransform.position.y) > 0.01f)
                    {
                        _targetPos = target.position;
                        _targetRotation = target.rotation;
                        _targetPos.y = myTransform.position.y;
                        myTransform.position = Vector3.SmoothDamp(
                            myTransform.position,
                            _targetPos,
                            ref _velocity,
                            positionSmoothTime);
                    }
                    // Rotates the camera's up toward the target's forward. Only the yaw of the
                    // slerped result is kept, so pitch and roll stay fixed. With rotationSpeed 1,
                    // each frame covers a deltaTime fraction of the turn.
                    _targetRotation = Quaternion.FromToRotation(myTransform.up, target.forward);
                    _targetRotation = _targetRotation * myTransform.rotation;
                    _targetEulerAngles = myTransform.eulerAngles;
                    _targetEulerAngles.y = Quaternion.Slerp(myTransform.rotation, _targetRotation, Time.deltaTime * rotationSpeed).eulerAngles.y;
                    myTransform.eulerAngles = _targetEulerAngles;
                }
            }
            else
            {
                LerpCameraPosition("CnHorizontal", "CnVertical", -navigationSpeed * 6f);
                _targetEulerAngles = myTransform.eulerAngles;
                // CnHorizontal1 adds to the yaw, which is then eased in at the same rate as when
                // following.
                _targetEulerAngles.y += CnInputManager.GetAxis("CnHorizontal1") * Constants.InputScaleFactor;
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.Euler(_targetEulerAngles), Time.deltaTime * rotationSpeed);
            }

        }

        void OnDestroy()
        {
            // Removes the handler so the static event stops calling a destroyed camera.
            GameManager.gameRestart -= GameRestart;
        }

    }

}
