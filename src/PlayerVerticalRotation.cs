/*
 * Drives this transform's pitch from the CnVertical1 input axis. OnEnable seeds a running angle
 * from the current local X rotation. An outside caller then runs LateUpdateCall each frame, which
 * adds scaled input to that angle, clamps it and eases the local rotation toward it.
 */
using CnControls;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class PlayerVerticalRotation : MonobehaviorBase
{
	#region Variables

	[SerializeField]
	private float _cummulativeAngle;
	private float _yRot;

	private float _deltaTime;
	private float _xRot;

	#endregion

	#region Public Variables

	public float speed = 10.0f;
	public float speedOfAttraction = 10.0f;
	public float rotationMultiplier = 1.0f;

	public float maxVerticalLimit = 80f;
	public float minVerticalLimit = -80f;

	#endregion

	#region Unity Methods

	private void OnEnable()
	{
		// The current rotation restarts at identity, so after enabling, the view eases from level
		// toward the stored angle.
		_currentLocalRotation = Constants.quaternionIdentity;
		_cummulativeAngle = myTransform.localEulerAngles.x;
		// Euler X reads 0 to 360, so a view tilted up (near 360) counts as a negative angle.
		if (_cummulativeAngle > 180f)
		{
			_cummulativeAngle -= 360f;
		}
		_targetLocalRotation = Constants.quaternionIdentity;
	}

	private void Start()
	{
		_targetLocalRotation = myTransform.localRotation;
	}
	#endregion

	#region Custom Methods


	public void LateUpdateCall(Transform targetPlayer)
	{
		_deltaTime = Time.deltaTime;
		_xRot = CnInputManager.GetAxis ("CnVertical1") * torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.gameSettings.mouseSensitivity *
			Constants.InputScaleFactor * _deltaTime * rotationMultiplier;
		// Subtracting makes positive axis input tilt upward, since a negative Euler X pitches up.
		_cummulativeAngle -= _xRot;
		// The limits widen by one degree on each side, so with the defaults the angle stays
		// between -81 and 81.
		_cummulativeAngle = FastImplementations.Clamp(_cummulativeAngle ,minVerticalLimit  - 1.0f, maxVerticalLimit + 1.0f);
		_targetLocalRotation = Quaternion.Euler(_cummulativeAngle, 0f, 0f);
		// The blend fraction is speed times frame time: 10 × 0.02 = 0.2 closes a fifth of the
		// remaining gap per frame.
		_currentLocalRotation = Quaternion.Lerp (_currentLocalRotation, _targetLocalRotation, speed * _deltaTime);
		myTransform.localRotation = _currentLocalRotation;
	}

	#endregion
}
