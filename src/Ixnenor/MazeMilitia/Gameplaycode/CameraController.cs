/*
 * Moves the player camera through its alive, dead and spectator states. Awake records the camera's
 * starting local pose, and its parent's pose when isParentInvolved is set. OnGameRestart and
 * OnPlayerRespawn restore those poses, remove any SmoothFollow and kill the coroutine tagged
 * "deadCam". StartDeadEffect runs that tagged coroutine, which pulls the camera back and up and
 * keeps it aimed at the target for the given time. The coroutine then calls StartFreeRoaming and
 * raises deadCameraEffectCompleted. ChangeSpectatorCameraTargetPlayer attaches or retargets a
 * SmoothFollow on the spectator target picked by CameraManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using UnityStandardAssets.Utility;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	public class CameraController : MonobehaviorBase {
		#region Public Variables
		public GameObject crosshair;
		public GameObject crosshairCamera;
		public AudioListener audioListener;
		public Camera playerCamera, weaponCamera;
		public CameraMode cameraType;
		public bool isParentInvolved;
		public bool playerDead;
		#endregion Public Variables

		#region Private Variables
		private CoroutineHandle _freeRoamingCoroutine;

		#endregion Private Variables

		#region Delegates
		/// <summary>
		/// Raised once the dead-camera loop has run for its full time; having no subscriber is
		/// allowed.
		/// </summary>
		public System.Action deadCameraEffectCompleted;
		#endregion Delegates

		#region EventListner
		#region GameManagerDelegateNotifiers
		private void OnDeadCameraEffectCompleted() {
			if(deadCameraEffectCompleted != null)
				deadCameraEffectCompleted();
		}
		#endregion GameManagerDelegateNotifiers

		#region GameManagerEventListners
		public void OnGameRestart() {
			playerDead = false;
			if( gameObject.GetComponent<SmoothFollow>() != null ) {
				Destroy( gameObject.GetComponent<SmoothFollow>() );
			}
			StopFreeRoaming();
			// The tag matches the one StartDeadEffect uses, so a restart that comes mid-death
			// stops the coroutine before the pose is restored below; without this the loop would
			// keep moving the camera afterwards.
			Timing.KillCoroutines( "deadCam" );
			myTransform.localPosition = _startingLocalPosition;
			myTransform.localRotation = _startingLocalRotation;
			if( isParentInvolved ) {
				myTransform.parent.localPosition = _startingParentLocalPosition;
				myTransform.parent.localRotation = _startingParentLocalRotation;
			}
			_lastSpectatorTarget = null;
		}
		#endregion GameManagerEventListners
		#region OtherEvents
		public void OnPlayerRespawn() {
			OnGameRestart();
		}
		#endregion OtherEvents
		#endregion EventListners

		#region Custom Methods

		public void EnableCrossHair(bool isEnable) {
			crosshair.SetActive(isEnable);
			crosshairCamera.SetActive(isEnable);
		}

		public void EnableCamera(bool isEnable) {
			playerCamera.enabled = isEnable;
			weaponCamera.enabled = isEnable;
			EnableAudioListener(isEnable);
		}

		public void EnableAudioListener(bool isEnable) {
		}

		public void StopFreeRoaming() {
		}

		public void StartFreeRoaming() {
		}
		
		public void StartDeadEffect( Transform target, float time ) {
			// CancelWithDestroy ends the coroutine if this object is destroyed, and the "deadCam"
			// tag lets OnGameRestart kill it by name.
			Timing.RunCoroutine( DeadEffect( target, time ).CancelWithDestroy( gameObject ), "deadCam" );
		}

		private PlayerManager _lastSpectatorTarget;
		public void ChangeSpectatorCameraTargetPlayer() {
			PlayerManager target = CameraManager.Instance.GetSpectatorTarget();
			SmoothFollow follow = GetComponent<SmoothFollow>();

			// The follower is configured once, with height 20 and its dampings; later calls only
			// swap its target.
			if( follow == null ) {
				follow = gameObject.AddComponent<SmoothFollow>();

				follow.target = target.transform;
				follow.height = 20f;
				follow.heightDamping = 0.5f;
				follow.rotationDamping = 0.8f;
			} else {
				follow.target = target.transform;
			}
			
			if( target ) {
				// The camera is set 3 up and 1.5 behind the target, facing the target's way: a
				// target at the origin facing +z puts the camera at (0, 3, -1.5).
				myTransform.position = target.transform.position + Constants.vector3Up * 3f;
				myTransform.position -= target.transform.forward * 1.5f;
				myTransform.forward = target.transform.forward;
			}
			
		}
		#endregion Custom Methods


		#region MonoBehaviourMethods
		public void Awake() {
			_startingLocalPosition = myTransform.localPosition;
			_startingLocalRotation = myTransform.localRotation;

			// The parent pose is read only when the flag is set, so a camera with no parent must
			// leave it false.
			if( isParentInvolved ) {
				_startingParentLocalPosition = myTransform.parent.localPosition;
				_startingParentLocalRotation = myTransform.parent.localRotation;
			}
		}

		private IEnumerator Start() {
			// Restart events raised in the first 2 seconds do not reach this component.
			yield return new WaitForSeconds( 2.0f );
			GameManager.gameRestart += OnGameRestart;
		}

		private void OnDestroy() {
			GameManager.gameRestart -= OnGameRestart;
		}
		#endregion MonoBehaviourMethods

		#region Coroutines
		private IEnumerator<float> DeadEffect( Transform target, float totaltime ) {
			playerDead = true;
			float t = Time.time;
			// One tween from the current local position, as two on the same position would
			// override each other. It pulls 4 units back and 4 up over 2 s.
			LeanTween.moveLocal( myTransform.gameObject, myTransform.localPosition - myTransform.forward.GetNormalize() * 4.0f + myTransform.up.GetNormalize() * 4.0f, 2.0f ).setEase( LeanTweenType.easeOutQuad );
			// Runs while elapsed time is under totaltime, so 5 gives about 5 seconds of frames; a
			// value of 0 or less skips the loop but still starts free roaming and raises the
			// event.
			while( totaltime > ( Time.time - t ) ) {

				// Each frame the camera shifts sideways by deltaTime and then LookAt turns it back
				// toward a point 3 above the target, so it drifts around that point.
				myTransform.Translate( myTransform.right * Time.deltaTime );
				myTransform.LookAt( target.position + Constants.vector3Up * 3.0f );
				yield return Timing.WaitForOneFrame;
			}
			DebugHelper.Log( "DeadEffectCoroutine Completed", GetType().Name );
			StartFreeRoaming();
			OnDeadCameraEffectCompleted();
		}

		/// <summary>
		/// Puts the parent at the origin with no rotation and the camera 1.5 above it, then loops
		/// every frame and never ends by itself.
		/// </summary>
		private IEnumerator<float> FreeRoaming() {
			if( isParentInvolved ) {
				myTransform.parent.localRotation = Constants.quaternionIdentity;
				myTransform.parent.localPosition = Constants.vector3Zero;
			}
			myTransform.localRotation = Constants.quaternionIdentity;
			myTransform.localPosition = Constants.vector3Up * 1.5f;

			while( true ) {
				// Input moves the camera only outside third person; at full axis it travels 10
				// units per second and turns 0.3 degrees per frame.
				if(CameraManager.Instance.cameraMode != CameraMode.ThirdPerson) {
					float horizontalDelta = CnControls.CnInputManager.GetAxis( "CnHorizontal" );
					float verticalDelta = CnControls.CnInputManager.GetAxis( "CnVertical" );
					float rotateDirection = CnControls.CnInputManager.GetAxis( "CnHorizontal1" ) * 0.3f;

					Vector3 vTranslation = myTransform.forward * verticalDelta + myTransform.right * horizontalDelta;

					myTransform.position += vTranslation * Time.deltaTime * 10.0f;
					myTransform.Rotate( myTransform.up * rotateDirection );
				}
				yield return Timing.WaitForOneFrame;
			}
		}
		#endregion Coroutines
	}
}
