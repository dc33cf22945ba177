using System;

namespace torrelio.ui.Dialog
{
	/// <summary>
	/// The current time for reward and timer checks, in UTC.
	/// </summary>
	public static class InternetTime
	{
		public static DateTime CurrentUtcTime
		{
			get { return DateTime.UtcNow; }
		}
	}
}
