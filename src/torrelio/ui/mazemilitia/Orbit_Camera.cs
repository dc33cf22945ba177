using CnControls;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Turns the object it is on (the customisation camera's pivot) round the character while the touch pad is
	/// dragged sideways.
	/// </summary>
	public class Orbit_Camera : MonoBehaviour
	{
		public string horizontalAxis = "CnHorizontal";
		public float degreesPerSecond = 90f;

		private Vector3 _startRotation;
		private float _angle;

		void Update()
		{
			_angle += CnInputManager.GetAxis(horizontalAxis) * degreesPerSecond * Time.deltaTime;
			transform.localEulerAngles = _startRotation + new Vector3(0f, _angle, 0f);
		}

		/// <summary>Starts turning again from where the pivot stands now.</summary>
		public void ResetAllValues()
		{
			_startRotation = transform.localEulerAngles;
			_angle = 0f;
		}
	}
}
