using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.CognitoSync.SyncManager;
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

		[Header("Store")]
		/// <summary>What one diamond, and two diamonds together, cost in cash.</summary>
		public int oneDiamondPrice = 1000;
		public int twoDiamondPrice = 1800;

		[Header("Armory")]
		public float killTimeAbsolute = 2f;
		public float fireRateAbsolute = 20f;
		public float reloadSpeedAbsolute = 2f;
		public int rentGunTimeInMinutes = 60;
		/// <summary>The highest level in the weapon table: from it on every gun can be bought.</summary>
		public int maxLevelNoForBuyAllGun = 30;
		/// <summary>Guns the armory shows only once they are unlocked.</summary>
		public List<string> specialGunName = new List<string> { "SpecialTwinBarrel", "SpecialTsKIBS00SVU", "Special357Magnum" };
		/// <summary>Each gun's name as the player reads it.</summary>
		public Dictionary<string, string> spacevalaNam = new Dictionary<string, string>
		{
			{ "P26", "P26" }, { "IWIX95", "IWI X95" }, { "MK18", "MK18" }, { "KrissVector", "Kriss Vector" },
			{ "Remington", "Remington" }, { "M4Carbine", "M4 Carbine" }, { "CQ16", "CQ16" }, { "Striker", "Striker" },
			{ "QBZ95", "QBZ95" }, { "Saiga", "Saiga" }, { "AKM", "AKM" }, { "CompoundBow", "Compound Bow" },
			{ "Crossbow", "Crossbow" }, { "MK3A1", "MK3A1" }, { "TwinBarrelM79", "Twin Barrel M79" },
			{ "TsKIBS00SVU", "TsKIB S00 SVU" }, { "RPG7", "RPG7" }, { "PKPPECHENEG", "PKP PECHENEG" },
			{ "M61Vulcan", "M61 Vulcan" }, { "50Caliber", "50 Caliber" }, { "SpecialTwinBarrel", "Special Twin Barrel" },
			{ "SpecialTsKIBS00SVU", "Special TsKIB S00 SVU" }, { "Glock19", "Glock 19" }, { "HK45", "HK45" },
			{ "DesertEagle", "Desert Eagle" }, { "357Magnum", "357 Magnum" }, { "TacticalShield", "Tactical Shield" },
			{ "Special357Magnum", "Special 357 Magnum" }, { "FragGrenade", "Frag Grenade" }, { "RemoteC4", "Remote C4" },
			{ "Medkit", "Medkit" }
		};

		[Header("Match")]
		public int continousRoundsInQuickPlay = 3;
		/// <summary>Health regained each second while alive.</summary>
		public float healthIncreaseFactor = 1f;
		public int sassonVictory;
		public int currentGlobalRank;
		public bool loggedInButNoData;
		/// <summary>Medkits a player may use in a match.</summary>
		public int medKitUsageLimit = 2;
		/// <summary>The LAN maps, numbered 1 to totalMaps; the ones a survival match skips.</summary>
		public int totalMaps = 12;
		public List<int> notAllowedMapInSurvival = new List<int>();
		/// <summary>Seconds the scoreboard shows before the next round, and before a quick-play room offers Play Again.</summary>
		public float timeToWaitAfterRoundLimitReached = 15f;
		public float timeToWaitScoreToBonusLimitReached = 10f;
		/// <summary>The remote bomb's outline width seen from the top and in the other camera modes.</summary>
		public float remoterOutlineOrhoSize = 0.02f;
		public float remoterOutlinePerspecSize = 0.005f;

		[Header("Round rewards")]
		/// <summary>XP, gold and cash for a won round, for second and third place, and for any other round.</summary>
		public int victoryXp = 300, victoryGold = 30, victoryCash = 1500;
		public int runnerUpXp = 200, runnerUpGold = 20, runnerUpCash = 1000;
		public int secondRunnerUpXp = 150, secondRunnerUpGold = 15, secondRunnerUpCash = 750;
		public int roundXp = 100, roundGold = 10, roundCash = 500;
		/// <summary>The XP that level n needs to reach level n + 1, for the levels 0 to 50.</summary>
		public List<int> requiredXpForLevelUp = Enumerable.Range(1, 51).Select(level => level * 1000).ToList();

		/// <summary>The global rank the rank panel showed last.</summary>
		public int LastGlobalRank
		{
			get { return LoadData<int>("LastGlobalRank"); }
			set { SaveData(value, "LastGlobalRank"); }
		}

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

		void Start()
		{
			// A player whose cloud save exists gets it on this device when signing in.
			Ixnenor.MazeMilitia.Gameplaycode.AWSManager.Instance.newUserDataSynced += RefreshUserDatabase;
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

		/// <summary>
		/// Saves every value of Gamedata, the diamond and reward flags included, and offers them to
		/// the cloud copy unless synchronize is false.
		/// </summary>
		public void SaveGameData(bool synchronize = true)
		{
			Gamedata.Save(this);
			if (synchronize)
				Ixnenor.MazeMilitia.Gameplaycode.AWSManager.Instance.SynchronizeCognitoData();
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

		/// <summary>
		/// After a cloud sync: the dataset's records, kept under the save data's change keys (see
		/// GameData), replace the values saved on the device, then the save data is read again.
		/// Other records, such as the account's "uid", are not save data.
		/// </summary>
		public void RefreshUserDatabase(Dataset dataset)
		{
			foreach (KeyValuePair<string, string> record in dataset.GetAll())
			{
				string key = record.Key, value = record.Value;
				switch (key)
				{
					case "cash": case "gold": case "lvl": case "xp": case "kill": case "victory": case "deaths":
					case "gameplay": case "days": case "mDay": case "med": case "fUp": case "dia":
						SaveData(int.Parse(value), key);
						break;
					case "sb": case "adFree": case "fbLiR": case "fbLoR": case "dfoltDia":
						// A flag comes as "1"/"0" from the first upload and as "True"/"False" from a change.
						SaveData(value == "1" || value == "True", key);
						break;
					case "pgun": case "sgun": case "ppgun": case "psgun":
						SaveData(value, key);
						break;
					case "lgdt":
						SaveData(DateTime.FromBinary(long.Parse(value)), key);
						break;
					case "ugun": case "rgun":
						SaveData(value.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList(), key);
						break;
					case "pitems":
						// "3e,7,": item ids, an "e" marking the equipped ones.
						SaveData(value.Split(',', StringSplitOptions.RemoveEmptyEntries)
							.Select(i => new PlayerItemData { itemId = byte.Parse(i.TrimEnd('e')), isEquipped = i.EndsWith("e") }).ToList(), key);
						break;
					case "ptex":
						// "1,2:3": the owned textures, then the equipped one.
						string[] textures = value.Split(':');
						SaveData(textures[0].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(byte.Parse).ToList(), key);
						SaveData(byte.Parse(textures[1]), "eqtex");
						break;
					default:
						// "upl_AKM", "amc_AKM", "kic_AKM": one gun's entry of a map saved as "upl", "amc", "kic".
						string map = key.Length > 4 && key[3] == '_' ? key.Substring(0, 3) : null;
						if (map == "upl" || map == "amc" || map == "kic")
						{
							Dictionary<string, int> entries = LoadData<Dictionary<string, int>>(map) ?? new Dictionary<string, int>();
							entries[key.Substring(4)] = int.Parse(value);
							SaveData(entries, map);
						}
						break;
				}
			}
			Gamedata.Load(this);
		}

		/// <summary>Saves everything after a purchase: the values and the owned items.</summary>
		public void OnSaveGameDataEvent()
		{
			SaveGameData();
			Gamedata.SavePlayerItemData();
		}
	}
}
