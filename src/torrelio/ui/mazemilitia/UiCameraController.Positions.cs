using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	public partial class UiCameraController
	{
		public Vector3 characterScreenPosition;      // Where the camera stands, locally, to show the character.

		private Vector3 startingLocalPosition;       // The dashboard's view, kept at Start.
		private Vector3 startingLocalRotation;
		private Vector3 cameraPivotRotation;
	}
}
