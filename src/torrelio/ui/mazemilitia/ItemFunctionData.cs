using System;

namespace torrelio.ui.mazemilitia
{
	/// <summary>One bonus of a customisable item: what it does, its size, how long it lasts and its text's localisation term.</summary>
	[Serializable]
	public class ItemFunctionData
	{
		public ItemFunctions functions;
		public string description;
		public float value;
		public float time;
	}
}
