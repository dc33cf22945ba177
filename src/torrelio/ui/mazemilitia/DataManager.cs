using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Holds the player's save data for every scene; it is kept across scene loads.
	/// </summary>
	public class DataManager : MonoBehaviour
	{
		public static DataManager Instance;
		public GameData Gamedata = new GameData();

		protected virtual void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
}
