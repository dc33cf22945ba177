using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
	public partial class CharacterBodyControllerUsingIK {
		private Vector3 gunTargetDefaultLocalPosition;     // The gun target's rest pose, kept at Start.
		private Quaternion gunTargetDefaultLocalRotation;
		private Vector3 camDefaultLocalPosition;           // The camera's rest position, kept at Start.
		private Vector3 camRelativeToGunTarget;            // The camera in the gun target's space, each frame.
	}
}
