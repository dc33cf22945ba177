using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The armory's upgrade countdown for the gun last started: the time left, a circle that
	/// empties over the upgrade's minutes, and the skip and instant delivery buttons. It stops at
	/// zero; TimerUpgrader then completes the upgrade.
	/// </summary>
	public class CheckUpgradeTimer : CheckRentTimer
	{
		protected override double ShowCountdown(GunSelectScripts armory, string gunName)
		{
			armory.upgradeTimerCircle.gameObject.SetActive(true);
			armory.skip10Min.gameObject.SetActive(true);
			armory.instantDelivery.gameObject.SetActive(true);
			// The level being bought is still the next one until the upgrade completes.
			return armory.gunWeaponUpgraders[gunName].GetNextUpgradeParameters().minutes;
		}

		protected override Text TimerText(GunSelectScripts armory)
		{
			return armory.upgradeTimer;
		}

		protected override Image TimerCircle(GunSelectScripts armory)
		{
			return armory.upgradeTimerCircle;
		}
	}
}
