namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The player's save data.
	/// </summary>
	[System.Serializable]
	public class GameData
	{
		public int Gold;
		public int Cash;
	}
}
