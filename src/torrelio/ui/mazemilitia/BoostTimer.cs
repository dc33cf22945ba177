using System;
using torrelio.ui.Dialog;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The trials the news feed offers: the pro pack and the XP booster (150% XP), each on for
	/// some minutes ("You got it for 10 Minutes."). A trial's end (UTC) is kept under its key and
	/// its flag goes off once that has passed, also after a restart.
	/// </summary>
	public class BoostTimer : MonoBehaviour
	{
		public int minutes = 10;

		private static PlayerProfile Profile { get { return DataManager.Instance.Gamedata.playerProfile; } }

		public void OnProPackActivated()
		{
			Profile.hasProPackActivated = true;
			Begin("ProPackEndTime");
		}

		public void onActivatedButtonClicked()
		{
			Profile.hasXp150BoostActivated = true;
			Begin("XpBoostEndTime");
		}

		private void Begin(string endKey)
		{
			DataManager.Instance.SaveData(InternetTime.CurrentUtcTime.AddMinutes(minutes), endKey);
			DataManager.Instance.SaveGameData();
		}

		private void Update()
		{
			bool proPackEnded = Profile.hasProPackActivated && Ended("ProPackEndTime");
			bool xpBoostEnded = Profile.hasXp150BoostActivated && Ended("XpBoostEndTime");
			if (proPackEnded || xpBoostEnded)
			{
				Profile.hasProPackActivated &= !proPackEnded;
				Profile.hasXp150BoostActivated &= !xpBoostEnded;
				DataManager.Instance.SaveGameData();
			}
		}

		private static bool Ended(string endKey)
		{
			return DataManager.Instance.LoadData<DateTime>(endKey) <= InternetTime.CurrentUtcTime;
		}
	}
}
