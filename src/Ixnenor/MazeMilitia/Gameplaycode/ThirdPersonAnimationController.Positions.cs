namespace Ixnenor.MazeMilitia.Gameplaycode
{
	using UnityEngine;

	public partial class ThirdPersonAnimationController
	{
		private Vector3 _lastPosition;          // The player's position at the last animator update.
		private Vector3 _playerPosition;        // The player's position now.
		private Vector3 worldDeltaPosition;     // How far the player moved since the last update.
	}
}
