using System;
using torrelio.ui.Dialog;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Keeps the end time of each rented gun under "unlocktime"+gun and takes the gun back once
	/// that time has passed, whether the armory is open or not: it leaves Unlockgun and
	/// RentgunsList and the gun equipped before the rental is equipped again.
	/// </summary>
	public class TimerConnection : MonoBehaviour
	{
		public static TimerConnection Instance;

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>Saves the rental's end (UTC) and shows its countdown when the armory shows that gun.</summary>
		public void UnlockItem(string gunName, DateTime endTime)
		{
			DataManager.Instance.SaveData(endTime, "unlocktime" + gunName);
			GunSelectScripts armory = MainMenuManager.Instance.gunSelectScript;
			if (armory._gunName == gunName)
				armory.checkRentTimer.StartRentTime(endTime, gunName);
		}

		private void Update()
		{
			// Walked from the end, as an expired gun is removed from the list.
			DataList rented = DataManager.Instance.Gamedata.RentgunsList;
			for (int i = rented.Count - 1; i >= 0; i--)
			{
				string key = "unlocktime" + rented[i];
				if (DataManager.Instance.HasData(key) && DataManager.Instance.LoadData<DateTime>(key) <= InternetTime.CurrentUtcTime)
					EndRent(rented[i]);
			}
		}

		private void EndRent(string gunName)
		{
			GameData data = DataManager.Instance.Gamedata;
			data.Unlockgun.customList.Remove(gunName);
			data.Unlockgun.OnListChangedReturnsCommaSeperated();
			data.RentgunsList.customList.Remove(gunName);
			data.RentgunsList.OnListChangedReturnsCommaSeperated();
			if (data.equipedPrimaryGunName == gunName)
				data.equipedPrimaryGunName = data.preEquipedPrimaryGunName;
			if (data.equipedSecondaryGunName == gunName)
				data.equipedSecondaryGunName = data.preEquipedSecondaryGunName;
			DataManager.Instance.DeleteData("unlocktime" + gunName);
			DataManager.Instance.SaveGameData();
			LNBase.CancelNotification(TypedNotification.RendPeriodExpired);

			// The armory, when it shows this gun, drops the countdown and offers it for rent again.
			GunSelectScripts armory = MainMenuManager.Instance.gunSelectScript;
			if (armory._gunName == gunName)
			{
				armory.rentTimer.gameObject.SetActive(false);
				armory.rentTimerCircle.gameObject.SetActive(false);
				armory.ButtonHideShowManager(gunName);
			}
		}
	}
}
