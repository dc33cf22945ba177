/*
 * Runs a ten-minute cooldown for a rent crate button. Claiming saves an unlock time under
 * "LastRentCrateTime", and a coroutine updates a countdown label once per second. When the time is
 * up, the coroutine clears the saved time and shows the money view and clickable button again.
 * OnEnable resumes any pending countdown from the saved time.
 */
using System;
using System.Collections.Generic;
using torrelio.ui.Dialog;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	public class RentCrateTimer : MonoBehaviour
	{
		[Header("References")]
		public GameObject moneyObject;
		public GameObject TimerObject;
		public Text rentCrateTimerText;
		public Button rentCrateButton;
		private DateTime TimeLeftToOpenRentCrate = DateTime.Now;
		public DateTime LastClaimRentCrateDateTime;
		private CoroutineHandle timeWatch;
		private void OnEnable()
		{
			
			LastClaimRentCrateDateTime =
				DataManager.Instance.LoadData<DateTime>("LastRentCrateTime", false);
			// A cleared save is written as new DateTime(), which equals DateTime.MinValue, so an
			// expired cooldown does not restart the coroutine.
			if (LastClaimRentCrateDateTime != DateTime.MinValue)
			{
				TimeLeftToOpenRentCrate = LastClaimRentCrateDateTime;
				timeWatch = Timing.RunCoroutine(TimeWatch(InternetTime.CurrentUtcTime));
			}
		}
		private void OnDisable()
		{
			// OnEnable starts the countdown again from the saved unlock time.
			Timing.KillCoroutines(timeWatch);
		}
		private void Awake()
		{
			if (rentCrateButton == null)
			{
				rentCrateButton = GetComponent<Button>();
			}

			rentCrateTimerText.text = "00:00:00";
			moneyObject.SetActive(true);
			TimerObject.SetActive(false);
		}

		public void ClaimCreate()
		{
			// Uses the later of network time (as local time) and the device clock. For example,
			// with network 12:00 and device 12:02, the unlock time is 12:12.
			DateTime dt = InternetTime.CurrentUtcTime.ToLocalTime() > DateTime.Now? InternetTime.CurrentUtcTime.ToLocalTime() : DateTime.Now;
			LastClaimRentCrateDateTime = dt.AddMinutes(10);
			TimeLeftToOpenRentCrate = dt.AddMinutes(10);
			
			rentCrateButton.interactable = false;
			moneyObject.SetActive(false);
			TimerObject.SetActive(true);
			DataManager.Instance.SaveData(LastClaimRentCrateDateTime, "LastRentCrateTime", false);
			// Stops any running countdown so two coroutines never write the label at once.
			Timing.KillCoroutines(timeWatch);
			timeWatch = Timing.RunCoroutine(TimeWatch(InternetTime.CurrentUtcTime));
			TimeSpan temp1 = TimeLeftToOpenRentCrate - InternetTime.CurrentUtcTime.ToLocalTime();
		}


		private IEnumerator<float> TimeWatch(DateTime time)
		{
			yield return 0;
			rentCrateButton.interactable = false;
			moneyObject.SetActive(false);
			TimerObject.SetActive(true);
			while (TimeLeftToOpenRentCrate.ToLocalTime() > time.ToLocalTime())
			{
				// The first pass compares against the passed-in network time and later passes
				// against DateTime.Now. A gap of 0:09:30 shows "00 : 09 : 30 ".
				TimeSpan temp = TimeLeftToOpenRentCrate - time.ToLocalTime();
				if (temp.Hours >= 0 && temp.Minutes >= 0 && temp.Seconds >= 0)
				{
					rentCrateTimerText.text = string.Format("{0:00} : {1:00} : {2:00} ", temp.Hours, temp.Minutes,
						temp.Seconds);
					time = DateTime.Now;
					yield return Timing.WaitForSeconds(1);
				}

				else
				{
					break;
				}
			}
			LNBase.CancelNotification(TypedNotification.CrateUnlock );
			
			
			// Writing MinValue marks that no cooldown is pending for the next OnEnable.
			LastClaimRentCrateDateTime = new DateTime();
			DataManager.Instance.SaveData(LastClaimRentCrateDateTime, "LastRentCrateTime", false);
			rentCrateTimerText.text = "00:00:00";
			rentCrateButton.interactable = true;
			moneyObject.SetActive(true);
			TimerObject.SetActive(false);
		}
	}
}
