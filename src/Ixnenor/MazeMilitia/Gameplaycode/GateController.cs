/*
 * Opens and resets a gate through a strategy object picked from gateType. Awake builds the
 * strategy. OpenGate hands off to it only once, plays an optional sound and marks the gate opened.
 * ResetGate undoes the opening only when it happened, and is hooked to GameManager.gameRestart
 * after a 2 second delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode {
	public class GateController : MonobehaviorBase {

		#region Enum
		public enum GateType {
			Simple,
			SingleSlide,
			DoubleSlide,
			DoublePushDoor
        }
        #endregion Enum

        #region Public Variable
        public float timeToOpen;
		public GateType gateType;
		public Transform gateDoors;
		public Transform leftDoor;
		public Transform rightDoor;
		/// <summary>
		/// Awake always overwrites this field, since the switch covers all four gate types.
		/// </summary>
		public IGateOpenBehaviour gateOpenBehaviour;
		#endregion Public Variables

		#region Private Variable
		/// <summary>
		/// Makes repeated OpenGate calls do nothing until ResetGate clears it.
		/// </summary>
		private bool isGateOpened; 
		private Rigidbody _rigidbody;
		#endregion Private Variable

		#region Gate Method
		public void OpenGate() {
			if(!isGateOpened) {
				DebugHelper.Log("Rotating Gate", GetType().Name);
				gateOpenBehaviour.OpenGate(this);
                // The sound plays only when a name has been set.
                if (!string.IsNullOrEmpty(gateOpenSoundName))
                {
                    AudioManager.Instance.PlaySFX(gateOpenSoundName, null, 100.0f);
                }
                isGateOpened = true;
			}
		}

		public void ResetGate() {
			if(isGateOpened) {
				gateOpenBehaviour.ResetGate(this);
			}
			// Cleared even when the gate was never opened, so calling ResetGate again does no
			// harm.
			isGateOpened = false;
		}

		private void SetGateOpenBehaviour() {
			switch(gateType) {
				case GateType.Simple :
					gateOpenBehaviour = new SimpleOpenBehaviour(this);
					break;
				
				case GateType.SingleSlide :
					gateOpenBehaviour = new SingleSlideOpenBehaviour(this);
					break;
				
				case GateType.DoubleSlide :
					gateOpenBehaviour = new DoubleSlideOpenBehaviour(this);
					break;

				case GateType.DoublePushDoor:
					gateOpenBehaviour = new DoublePushDoorOpenBehaviour(this);
					break;
			}
		}
		#endregion GatesMethod

		#region MonoBehaviour Callbacks
		public void Awake() {
			SetGateOpenBehaviour();
		}

		IEnumerator Start() {
			yield return new WaitForSeconds(2f);
			GameManager.gameRestart += ResetGate;
		}

		private void OnDestroy () {
			GameManager.gameRestart -= ResetGate;
		}
		#endregion MonoBehaviour Callbacks

		#region Coroutines
		IEnumerator<float> RotateGate(float angle) { 
			currentRotation = myTransform.rotation;
			// The yaw is multiplied on the left, so it turns about world Y; an angle of 90 turns
			// the gate -90 degrees from its current rotation.
			targetRotation = Quaternion.Euler (0,-angle,0) * currentRotation;
			// t rises by deltaTime/timeToOpen each frame; with timeToOpen 2 at 60 fps the step is
			// about 0.0083, giving about 120 frames.
			for (float t =0;t<1;t+=Time.deltaTime/timeToOpen) {
				myTransform.rotation = Quaternion.Lerp (currentRotation, targetRotation, t);
				yield return Timing.WaitForOneFrame;
			}
		}

        #endregion Coroutines

        public string gateOpenSoundName;
    }
}
