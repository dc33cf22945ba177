/*
 * Counters, currency and gun names change through properties that call Set. The gun lists and
 * per-weapon dictionaries report through the Raise delegate they receive in the constructor. Item
 * and texture lists are reported only by SavePlayerItemsToServer or RaiseDataValueChanged. Save
 * and Load talk to a DataManager directly and never call Raise themselves, so listeners hear only
 * changes made through the properties and collections.
 */
using System;
using System.Collections.Generic;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The player's save data. Each value is stored under its own key, the same key the cloud
	/// dataset uses, and every change is raised to the registered listeners as (key, value).
	/// The diamond and reward flags come from NewVariables, which saves them itself.
	/// </summary>
	[Serializable]
	public class GameData : NewVariables
	{
		/// <summary>
		/// Null until a listener registers; Raise then calls nothing, so changes made before
		/// registration are never reported.
		/// </summary>
		private Action<string, object> _dataValueChanged;

		/// <summary>
		/// Every counter starts at zero except _level, which starts at 1.
		/// </summary>
		private int _cash, _gold, _level = 1, _experience, _kills, _victories, _deaths, _gamesPlayed;
		private int _dayCount, _dbMaxDayCount, _medKit, _freeGunUpgrade;
		private bool _isUserGetSignUpBonus;
		private DateTime _lastGiftDateTime;
		// A new player owns and holds the two free guns.
		private string _equipedPrimaryGunName = "P26", _equipedSecondaryGunName = "Glock19";
		private string _preEquipedPrimaryGunName = "P26", _preEquipedSecondaryGunName = "Glock19";

		/// <summary>
		/// The byte that both item strings below put after the colon.
		/// </summary>
		public byte EquippedTexture;
		public List<byte> UnlockedTextures = new List<byte>();
		// A new player wears the starting body, head and pants.
		public List<PlayerItemData> UnlockedPlayerItems = new List<PlayerItemData>
		{
			new PlayerItemData { itemId = 5, isEquipped = true },
			new PlayerItemData { itemId = 15, isEquipped = true },
			new PlayerItemData { itemId = 25, isEquipped = true }
		};
		public PlayerProfile playerProfile = new PlayerProfile();
		public GameSettings gameSettings = new GameSettings();

		/// <summary>
		/// These fields are readonly, but Load replaces the customList and entries inside them by
		/// ref.
		/// </summary>
		public readonly DataList Unlockgun;
		public readonly DataList RentgunsList;
		public readonly DataDictionary upgradeLevel;
		public readonly DataDictionary ammoCount;
		public readonly DataDictionary killCount;

		/// <summary>
		/// Field initializers run before this body, so Unlockgun is seeded with P26 and Glock19.
		/// Each list and dictionary gets its key or prefix and Raise, so its own changes reach the
		/// same listeners.
		/// </summary>
		public GameData()
		{
			Unlockgun = new DataList("ugun", Raise);
			Unlockgun.customList.AddRange(new[] { _equipedPrimaryGunName, _equipedSecondaryGunName });
			RentgunsList = new DataList("rgun", Raise);
			upgradeLevel = new DataDictionary("upl_", Raise);
			ammoCount = new DataDictionary("amc_", Raise);
			killCount = new DataDictionary("kic_", Raise);
		}

		/// <summary>
		/// Set raises on every assignment, even when nothing changes: Cash = Cash still raises
		/// ("cash", value).
		/// </summary>
		public int Cash { get { return _cash; } set { Set(ref _cash, value, "cash"); } }
		public int Gold { get { return _gold; } set { Set(ref _gold, value, "gold"); } }
		public int Level { get { return _level; } set { Set(ref _level, value, "lvl"); } }
		public int Experience { get { return _experience; } set { Set(ref _experience, value, "xp"); } }
		public int Kills { get { return _kills; } set { Set(ref _kills, value, "kill"); } }
		public int Victories { get { return _victories; } set { Set(ref _victories, value, "victory"); } }
		public int Deaths { get { return _deaths; } set { Set(ref _deaths, value, "deaths"); } }
		public int GamesPlayed { get { return _gamesPlayed; } set { Set(ref _gamesPlayed, value, "gameplay"); } }
		public int DayCount { get { return _dayCount; } set { Set(ref _dayCount, value, "days"); } }
		public int DbMaxDayCount { get { return _dbMaxDayCount; } set { Set(ref _dbMaxDayCount, value, "mDay"); } }
		public int MedKit { get { return _medKit; } set { Set(ref _medKit, value, "med"); } }
		public int FreeGunUpgrade { get { return _freeGunUpgrade; } set { Set(ref _freeGunUpgrade, value, "fUp"); } }
		public bool IsUserGetSignUpBonus { get { return _isUserGetSignUpBonus; } set { Set(ref _isUserGetSignUpBonus, value, "sb"); } }
		public string equipedPrimaryGunName { get { return _equipedPrimaryGunName; } set { Set(ref _equipedPrimaryGunName, value, "pgun"); } }
		public string equipedSecondaryGunName { get { return _equipedSecondaryGunName; } set { Set(ref _equipedSecondaryGunName, value, "sgun"); } }
		public string preEquipedPrimaryGunName { get { return _preEquipedPrimaryGunName; } set { Set(ref _preEquipedPrimaryGunName, value, "ppgun"); } }
		public string preEquipedSecondaryGunName { get { return _preEquipedSecondaryGunName; } set { Set(ref _preEquipedSecondaryGunName, value, "psgun"); } }

		/// <summary>Raised as the binary form, which keeps the ticks and the kind.</summary>
		public DateTime LastGiftDateTime
		{
			get { return _lastGiftDateTime; }
			set
			{
				// Stores the DateTime itself but raises a long, which is why Set is not used here;
				// Save and Load keep the DateTime form.
				_lastGiftDateTime = value;
				Raise("lgdt", value.ToBinary());
			}
		}

		/// <summary>
		/// Registering the same handler twice makes it run twice per change; each deregistration
		/// removes one copy.
		/// </summary>
		public void RegisterDataValueChangedEvent(Action<string, object> onChanged)
		{
			_dataValueChanged += onChanged;
		}

		public void DeRegisterDataValueChangedEvent(Action<string, object> onChanged)
		{
			_dataValueChanged -= onChanged;
		}

		/// <summary>
		/// AddKillCount("P26", 3) followed by AddKillCount("P26", 2) leaves 5 under P26.
		/// </summary>
		public void AddKillCount(string weaponName, int kills)
		{
			if (killCount.Contains(weaponName))
				killCount[weaponName] += kills;
			else
				killCount.Add(weaponName, kills);
		}

		/// <summary>The equipped item ids, each followed by a comma, then a colon and the equipped texture: "3,7,:2".</summary>
		public string GetEquipedPlayerItemsString()
		{
			// With items 5 and 25 equipped, 15 not, and texture 2, the result is "5,25,:2"; with
			// nothing equipped it is ":2".
			string items = string.Empty;
			for (int i = 0; i < UnlockedPlayerItems.Count; i++)
			{
				if (UnlockedPlayerItems[i].isEquipped)
					items += UnlockedPlayerItems[i].itemId + ",";
			}
			return items + ":" + EquippedTexture;
		}

		/// <summary>Saves the owned and equipped items and textures on the device.</summary>
		public void SavePlayerItemData()
		{
			DataManager.Instance.SaveData(UnlockedPlayerItems, "pitems");
			DataManager.Instance.SaveData(UnlockedTextures, "ptex");
			DataManager.Instance.SaveData(EquippedTexture, "eqtex");
		}

		/// <summary>Raises the owned items and textures as changed, so the cloud copy gets them.</summary>
		public void SavePlayerItemsToServer()
		{
			// Unlike the string above, this lists every owned item and marks the equipped ones
			// with e, giving "5e,15,25e,". Textures 1 and 3 with 2 equipped raise "1,3:2".
			string items = string.Empty;
			for (int i = 0; i < UnlockedPlayerItems.Count; i++)
				items += UnlockedPlayerItems[i].itemId + (UnlockedPlayerItems[i].isEquipped ? "e," : ",");
			Raise("pitems", items);
			Raise("ptex", string.Join(",", UnlockedTextures) + ":" + EquippedTexture);
		}

		/// <summary>Writes every value under its key; the diamond and reward flags save themselves.</summary>
		internal void Save(DataManager data)
		{
			// Items and textures are not written here; SavePlayerItemData writes them under the
			// pitems, ptex and eqtex keys that Load reads.
			SaveData();
			data.SaveData(_cash, "cash"); data.SaveData(_gold, "gold"); data.SaveData(_level, "lvl");
			data.SaveData(_experience, "xp"); data.SaveData(_kills, "kill"); data.SaveData(_victories, "victory");
			data.SaveData(_deaths, "deaths"); data.SaveData(_gamesPlayed, "gameplay"); data.SaveData(_dayCount, "days");
			data.SaveData(_dbMaxDayCount, "mDay"); data.SaveData(_medKit, "med"); data.SaveData(_freeGunUpgrade, "fUp");
			data.SaveData(_isUserGetSignUpBonus, "sb"); data.SaveData(_lastGiftDateTime, "lgdt");
			data.SaveData(_equipedPrimaryGunName, "pgun"); data.SaveData(_equipedSecondaryGunName, "sgun");
			data.SaveData(_preEquipedPrimaryGunName, "ppgun"); data.SaveData(_preEquipedSecondaryGunName, "psgun");
			data.SaveData(Unlockgun.customList, "ugun"); data.SaveData(RentgunsList.customList, "rgun");
			data.SaveData(upgradeLevel.entries, "upl"); data.SaveData(ammoCount.entries, "amc"); data.SaveData(killCount.entries, "kic");
			data.SaveData(playerProfile, "profile"); data.SaveData(gameSettings, "settings");
		}

		/// <summary>Reads back every value that was ever saved; the others keep a new player's values.</summary>
		internal void Load(DataManager data)
		{
			// Assigns the private fields directly, bypassing the properties, so no listener hears
			// the loaded values.
			LoadData();
			Read(data, "cash", ref _cash); Read(data, "gold", ref _gold); Read(data, "lvl", ref _level);
			Read(data, "xp", ref _experience); Read(data, "kill", ref _kills); Read(data, "victory", ref _victories);
			Read(data, "deaths", ref _deaths); Read(data, "gameplay", ref _gamesPlayed); Read(data, "days", ref _dayCount);
			Read(data, "mDay", ref _dbMaxDayCount); Read(data, "med", ref _medKit); Read(data, "fUp", ref _freeGunUpgrade);
			Read(data, "sb", ref _isUserGetSignUpBonus); Read(data, "lgdt", ref _lastGiftDateTime);
			Read(data, "pgun", ref _equipedPrimaryGunName); Read(data, "sgun", ref _equipedSecondaryGunName);
			Read(data, "ppgun", ref _preEquipedPrimaryGunName); Read(data, "psgun", ref _preEquipedSecondaryGunName);
			Read(data, "ugun", ref Unlockgun.customList); Read(data, "rgun", ref RentgunsList.customList);
			Read(data, "upl", ref upgradeLevel.entries); Read(data, "amc", ref ammoCount.entries); Read(data, "kic", ref killCount.entries);
			Read(data, "pitems", ref UnlockedPlayerItems); Read(data, "ptex", ref UnlockedTextures); Read(data, "eqtex", ref EquippedTexture);
			Read(data, "profile", ref playerProfile); Read(data, "settings", ref gameSettings);
		}

		private static void Read<T>(DataManager data, string key, ref T field)
		{
			if (data.HasData(key))
				field = data.LoadData<T>(key);
		}

		private void Set<T>(ref T field, T value, string key)
		{
			field = value;
			Raise(key, value);
		}

		/// <summary>
		/// Lets callers in the assembly report a key without changing any value here.
		/// </summary>
		internal void RaiseDataValueChanged(string key, object value)
		{
			Raise(key, value);
		}

		private void Raise(string key, object value)
		{
			if (_dataValueChanged != null)
				_dataValueChanged(key, value);
		}
	}
}
