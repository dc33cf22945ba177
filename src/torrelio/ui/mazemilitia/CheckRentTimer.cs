using System;
using torrelio.ui.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The armory's rent countdown for the gun last started: the time left as hours, minutes
	/// and seconds, and a circle that empties over the rent length. It stops at zero;
	/// TimerConnection then takes the gun back.
	/// </summary>
	public class CheckRentTimer : MonoBehaviour
	{
		private string _gunName;
		private DateTime _endTime;
		private double _minutes;

		public void StartRentTime(DateTime endTime, string gunName)
		{
			_endTime = endTime;
			_gunName = gunName;
			_minutes = ShowCountdown(MainMenuManager.Instance.gunSelectScript, gunName);
			ShowTimeLeft();
		}

		/// <summary>Shows the countdown's objects and gives its whole length in minutes.</summary>
		protected virtual double ShowCountdown(GunSelectScripts armory, string gunName)
		{
			armory.rentTimer.gameObject.SetActive(true);
			armory.rentTimerCircle.gameObject.SetActive(true);
			return DataManager.Instance.rentGunTimeInMinutes;
		}

		protected virtual Text TimerText(GunSelectScripts armory)
		{
			return armory.rentTimer;
		}

		protected virtual Image TimerCircle(GunSelectScripts armory)
		{
			return armory.rentTimerCircle;
		}

		private void Update()
		{
			if (_gunName != null)
				ShowTimeLeft();
		}

		private void ShowTimeLeft()
		{
			TimeSpan left = _endTime - InternetTime.CurrentUtcTime;
			if (left <= TimeSpan.Zero)
			{
				left = TimeSpan.Zero;
				_gunName = null;
			}
			GunSelectScripts armory = MainMenuManager.Instance.gunSelectScript;
			TimerText(armory).text = string.Format("{0:00} : {1:00} : {2:00} ", (int)left.TotalHours, left.Minutes, left.Seconds);
			TimerCircle(armory).fillAmount = (float)(left.TotalMinutes / _minutes);
		}
	}
}
