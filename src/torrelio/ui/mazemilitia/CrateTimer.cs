namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The crate panel's timed crate under the name the news feed uses: the same ten-minute lock
	/// as RentCrateTimer.
	/// </summary>
	public class CrateTimer : RentCrateTimer
	{
	}
}
