/*
 * Serializable settings: mouse sensitivity, defaulting to 1, and a region code.
 */
using System;

namespace torrelio.ui.mazemilitia
{
	[Serializable]
	public class GameSettings
	{
		public float mouseSensitivity = 1f;
		public string regionCode = "eu";
	}
}
