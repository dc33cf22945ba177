/*
 * Pans the minimap camera in its local x/y plane from deltas it is given each frame.
 * SetDeltaPosition stores an x/z input as x/y. LateUpdate turns that input into an offset from the
 * current position, smooths toward it and clears it, so a delta counts only for the frame in which
 * it was set. OnDisable snaps the camera back to its starting position.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
	public partial class MinimapCameraController : MonoBehaviour {
		#region Private variables
		private Transform _myTransform;

		private float _deltTime;
        #endregion Private variables

		#region Public variables
        public float smoothTime = 0.5f;
		public float transitionSpeed = 125f;
		#endregion

		#region Layers and Materials
		public void SetDeltaPosition( float x, float z ) {
			deltaPosition.x = x;
			deltaPosition.y = z;
		}
		#endregion Layers and Materials
		#region MonobehaviourCallbacks
		private void Awake() {
			_myTransform = GetComponentInChildren<Camera>().transform;
			targetPosition = _myTransform.localPosition;
			_startingLocalPosition = targetPosition;
        }

		private void LateUpdate() {
			_deltTime = Time.deltaTime;
			targetPosition = _myTransform.localPosition;
			// With delta x 1, a frame of 0.02 s and transitionSpeed 125, the target moves 2.5
			// units.
			targetPosition.x += deltaPosition.x * _deltTime * transitionSpeed;
			targetPosition.y += deltaPosition.y * _deltTime * transitionSpeed;

			_myTransform.localPosition = FastImplementations.SmoothDamp( _myTransform.localPosition, targetPosition , ref _velocity, smoothTime, _deltTime );
			// If nothing calls SetDeltaPosition before the next frame, the delta stays zero and
			// the camera settles.
			deltaPosition = Constants.vector3Zero;
		}

		private void OnDisable() {
			_myTransform.localPosition = _startingLocalPosition;
		}
		#endregion MonobehaviourCallbacks
	}
}
