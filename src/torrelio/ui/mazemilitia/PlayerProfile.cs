/*
 * Serializable player record holding a name, defaulting to "Player", and five boolean flags, all
 * false by default.
 */
using System;

namespace torrelio.ui.mazemilitia
{
	[Serializable]
	public class PlayerProfile
	{
		public string playerName = "Player";
		public bool hasPropackPurchased;
		public bool hasProPackActivated;
		public bool hasXp150BoostActivated;
		public bool hasXp200BoostActivated;
		public bool haveFreeCrate;
	}
}
