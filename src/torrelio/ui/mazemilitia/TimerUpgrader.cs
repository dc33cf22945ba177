using System;
using torrelio.ui.Dialog;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Keeps the end time of each gun upgrade under "unlockupgradetime"+gun and completes the
	/// upgrade once, through GunSelectScripts.EndGunUpgradeTimer, when that time has passed
	/// (checked every frame, the armory open or not), when it is paid for, or when videos have
	/// skipped the rest of it.
	/// </summary>
	public class TimerUpgrader : MonoBehaviour
	{
		public static TimerUpgrader Instance;

		/// <summary>Minutes taken off the upgrade by one watched video.</summary>
		private const int SkipMinutes = 10;

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>Saves the upgrade's end (UTC).</summary>
		public void UnlockItem(string gunName, DateTime endTime)
		{
			DataManager.Instance.SaveData(endTime, "unlockupgradetime" + gunName);
		}

		/// <summary>The gold was paid: the upgrade completes now.</summary>
		public void ClearTimerForPaidUpgrade(string gunName)
		{
			EndUpgrade(gunName);
		}

		/// <summary>
		/// A video was watched: the upgrade ends ten minutes earlier, or now when that time has
		/// already passed.
		/// </summary>
		public void MinusTimeFromUpgradeTimer(string gunName)
		{
			string key = "unlockupgradetime" + gunName;
			if (!DataManager.Instance.HasData(key))
				return;
			DateTime endTime = DataManager.Instance.LoadData<DateTime>(key).AddMinutes(-SkipMinutes);
			UnlockItem(gunName, endTime);
			if (endTime <= InternetTime.CurrentUtcTime)
			{
				EndUpgrade(gunName);
				return;
			}
			// The reminder moves with the end time.
			LNBase.ScheduleWeaponUpdgradeNotification(endTime - InternetTime.CurrentUtcTime, gunName);
			GunSelectScripts armory = MainMenuManager.Instance.gunSelectScript;
			if (armory._gunName == gunName)
				armory.checkUpgradeTimer.StartRentTime(endTime, gunName);
		}

		private void Update()
		{
			// Only owned guns are upgraded, and completing an upgrade leaves this list as it is.
			DataList owned = DataManager.Instance.Gamedata.Unlockgun;
			for (int i = 0; i < owned.Count; i++)
			{
				string key = "unlockupgradetime" + owned[i];
				if (DataManager.Instance.HasData(key) && DataManager.Instance.LoadData<DateTime>(key) <= InternetTime.CurrentUtcTime)
					EndUpgrade(owned[i]);
			}
		}

		/// <summary>Removing the key first makes the upgrade happen once, whichever way it ends.</summary>
		private void EndUpgrade(string gunName)
		{
			string key = "unlockupgradetime" + gunName;
			if (!DataManager.Instance.HasData(key))
				return;
			DataManager.Instance.DeleteData(key);
			LNBase.CancelNotification(TypedNotification.WeaponUpgrade);
			MainMenuManager.Instance.gunSelectScript.EndGunUpgradeTimer(gunName);
		}
	}
}
