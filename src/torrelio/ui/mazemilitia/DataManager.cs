using System;
using torrelio.ui.Dialog;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Holds the player's save data for every scene and is kept across scene loads. Values are
	/// kept in the Easy Save store, so ES2.Exists sees the same keys. A value saved with
	/// isCloudValue set is also raised through Gamedata's change event, which the cloud copy
	/// listens to.
	/// </summary>
	public class DataManager : MonoBehaviour
	{
		public static DataManager Instance;
		private GameData _gamedata;

		[Header("Rewards")]
		public int signUpBonusCash = 5000;
		public int signUpBonusGold = 100;
		public int[] dailyBonusCash = { 500, 1000, 1500, 2000, 2500, 3000, 5000 };
		public int watchVideoCash = 250;
		public int watchVideoGold = 50;
		public int watchVideoDiamond = 1;

		/// <summary>The save data, read from the store on first use.</summary>
		public GameData Gamedata
		{
			get
			{
				if (_gamedata == null)
				{
					_gamedata = new GameData();
					_gamedata.Load(this);
				}
				return _gamedata;
			}
		}

		protected virtual void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>The stored value, or the type's default when the key was never saved.</summary>
		public T LoadData<T>(string key, bool isCloudValue = false)
		{
			return ES2.Exists(key) ? ES2.Load<T>(key) : default(T);
		}

		public bool HasData(string key)
		{
			return ES2.Exists(key);
		}

		public void SaveData<T>(T value, string key, bool isCloudValue = false)
		{
			ES2.Save<T>(value, key);
			if (isCloudValue)
				Gamedata.RaiseDataValueChanged(key, value);
		}

		public void DeleteData(string key, bool isCloudValue = false)
		{
			ES2.Delete(key);
		}

		/// <summary>Saves every value of Gamedata, the diamond and reward flags included.</summary>
		public void SaveGameData(bool synchronize = true)
		{
			Gamedata.Save(this);
		}

		/// <summary>
		/// After a login: once per player the sign-up bonus, then once per calendar day (UTC) the
		/// daily bonus for the day of the streak, granted when collected. The streak grows on
		/// consecutive days and starts again after a missed day or after its last day.
		/// </summary>
		public void LoginReward()
		{
			GameData data = Gamedata;
			if (!data.IsUserGetSignUpBonus)
			{
				data.IsUserGetSignUpBonus = true;
				data.Cash += signUpBonusCash;
				data.Gold += signUpBonusGold;
				SaveGameData();
				MainMenuManager.Instance.rewardPopup.OpenDailyBonusPopup(signUpBonusCash + " CASH", "Popup/MaxCash", MainMenuManager.Instance.mainMenuHeading.OnEnable);
			}
			DateTime today = InternetTime.CurrentUtcTime.Date;
			double daysSinceGift = (today - data.LastGiftDateTime.Date).TotalDays;
			if (daysSinceGift < 1)
				return;
			data.DayCount = daysSinceGift < 2 && data.DayCount < dailyBonusCash.Length ? data.DayCount + 1 : 1;
			if (data.DayCount > data.DbMaxDayCount)
				data.DbMaxDayCount = data.DayCount;
			data.LastGiftDateTime = today;
			SaveGameData();
			LNBase.ScheduleDailyBonus();
			int reward = dailyBonusCash[data.DayCount - 1];
			MainMenuManager.Instance.dailyBonusRewardPopup.OpenDailyBonusPopup(reward + " CASH", "Popup/MaxCash", () =>
			{
				data.Cash += reward;
				SaveGameData();
				MainMenuManager.Instance.mainMenuHeading.OnEnable();
			});
		}

		/// <summary>Saves everything after a purchase: the values and the owned items.</summary>
		public void OnSaveGameDataEvent()
		{
			SaveGameData();
			Gamedata.SavePlayerItemData();
		}
	}
}
