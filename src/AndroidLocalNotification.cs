/*
 * Schedules and cancels Android local notifications through the NotificationManager of
 * Assets.SimpleAndroidNotifications, with every title and body looked up by key through I2
 * localization at the moment of scheduling. Every method is static and keeps no fields; the only
 * shared state is the set of pending notifications held by NotificationManager, keyed by int id.
 * Most schedulers cancel their ids and then send with a delay counted from now. The order matters,
 * because cancelling after sending the same id would remove the reminder that was just scheduled.
 */
using Assets.SimpleAndroidNotifications;

/// <summary>
/// Each scheduler cancels before it sends, so a repeat call replaces the pending reminder instead
/// of adding another. Each send takes its TypedNotification value as the id, and Cancel casts the
/// enum to int, so a cancel removes that notification.
/// </summary>
public class AndroidLocalNotification
{
    /// <summary>
    /// Resets the whole chain of idle reminders. All six ids are cancelled, then six are sent with
    /// delays of 24, 48, 72, 96, 240 and 480 hours. A call at time T leaves reminders at T plus 1,
    /// 2, 3, 4, 10 and 20 days, all with the same localN1 title and ClaimBonus body.
    /// </summary>
    public static void ScheduleNonPlayingNotification()
    {
        CancelNotification(TypedNotification.NonPlaying24Hours);
        CancelNotification(TypedNotification.NonPlaying48Hours);
        CancelNotification(TypedNotification.NonPlaying72Hours);

        CancelNotification(TypedNotification.NonPlaying96Hours);
        CancelNotification(TypedNotification.NonPlaying240Hours);
        CancelNotification(TypedNotification.NonPlaying480Hours);

        // The colour components are red 0, green 0.6 and blue 1. Only the idle reminders use this
        // light blue; the other schedulers use Color.red or Color.blue.
        NotificationManager.SendWithAppIcon((int)TypedNotification.NonPlaying24Hours, System.TimeSpan.FromHours(24), @I2.Loc.LocalizationManager.GetTranslation("localN1", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClaimBonus", true, 0, true, false, null, null), new UnityEngine.Color(0, 0.6f, 1), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon((int)TypedNotification.NonPlaying48Hours, System.TimeSpan.FromHours(48), @I2.Loc.LocalizationManager.GetTranslation("localN1", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClaimBonus", true, 0, true, false, null, null), new UnityEngine.Color(0, 0.6f, 1), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon((int)TypedNotification.NonPlaying72Hours, System.TimeSpan.FromHours(72), @I2.Loc.LocalizationManager.GetTranslation("localN1", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClaimBonus", true, 0, true, false, null, null), new UnityEngine.Color(0, 0.6f, 1), NotificationIcon.Clock, "sound");

        NotificationManager.SendWithAppIcon((int)TypedNotification.NonPlaying96Hours, System.TimeSpan.FromHours(96), @I2.Loc.LocalizationManager.GetTranslation("localN1", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClaimBonus", true, 0, true, false, null, null), new UnityEngine.Color(0, 0.6f, 1), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon((int)TypedNotification.NonPlaying240Hours, System.TimeSpan.FromHours(240), @I2.Loc.LocalizationManager.GetTranslation("localN1", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClaimBonus", true, 0, true, false, null, null), new UnityEngine.Color(0, 0.6f, 1), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon((int)TypedNotification.NonPlaying480Hours, System.TimeSpan.FromHours(480), @I2.Loc.LocalizationManager.GetTranslation("localN1", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClaimBonus", true, 0, true, false, null, null), new UnityEngine.Color(0, 0.6f, 1), NotificationIcon.Clock, "sound");

    }

    /// <summary>
    /// Cancels the pending RemindMe and the 24, 48 and 72 hour idle reminders, then sends one
    /// RemindMe after the given delay. The 96, 240 and 480 hour idle reminders stay pending.
    /// </summary>
    public static void ScheduleRemindMeToPlayNotification(System.TimeSpan delay)
    {
        CancelNotification(TypedNotification.RemindMe);

        //Cancel non player notifications
        CancelNotification(TypedNotification.NonPlaying24Hours);
        CancelNotification(TypedNotification.NonPlaying48Hours);
        CancelNotification(TypedNotification.NonPlaying72Hours);

        NotificationManager.SendWithAppIcon((int)TypedNotification.RemindMe, delay, @I2.Loc.LocalizationManager.GetTranslation("localN2", true, 0, true, false, null, null),  @I2.Loc.LocalizationManager.GetTranslation("localN3", true, 0, true, false, null, null),UnityEngine.Color.red, NotificationIcon.Clock, "sound");
    }

    /// <summary>
    /// The title is the gun name, a space and the Upgraded text. C# string concatenation treats a
    /// null gunName as empty, so the title would then start with the space.
    /// </summary>
    public static void ScheduleWeaponUpdgradeNotification(System.TimeSpan delay, string gunName)
    {
        CancelNotification(TypedNotification.WeaponUpdgradation);
        NotificationManager.SendWithAppIcon((int)TypedNotification.WeaponUpdgradation, delay, string.Empty + gunName + " " + @I2.Loc.LocalizationManager.GetTranslation("Upgraded", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("localN4", true, 0, true, false, null, null), UnityEngine.Color.red, NotificationIcon.Star, "sound");
    }

    /// <summary>
    /// Uses the same layout as the upgrade reminder but its own id. An upgrade reminder and a rent
    /// reminder can be pending together, while a second rent call replaces the first.
    /// </summary>
    public static void ScheduleWeaponRentNotification(System.TimeSpan delay, string weaponName)
    {
        CancelNotification(TypedNotification.RendPeriodExpired);
        NotificationManager.SendWithAppIcon((int)TypedNotification.RendPeriodExpired, delay, weaponName + " " + @I2.Loc.LocalizationManager.GetTranslation("RentPeriodExpired", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("RentAgain", true, 0, true, false, null, null), UnityEngine.Color.red, NotificationIcon.Star, "sound");
    }

    public static void ScheduleCrateUnlockNotification(System.TimeSpan delay)
    {
        //Cancel Crate notifications
        CancelNotification(TypedNotification.CrateUnlockable);

        NotificationManager.SendWithAppIcon((int)TypedNotification.CrateUnlockable, delay, @I2.Loc.LocalizationManager.GetTranslation("localN5", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClaimFreebees", true, 0, true, false, null, null), UnityEngine.Color.blue, NotificationIcon.Bell, "sound");
    }

    /// <summary>
    /// Cancels nothing first and passes the fixed id 8 rather than a TypedNotification value. The
    /// delay is always 24 hours from the call.
    /// </summary>
    public static void ScheduleDailyBonus()
    {
        NotificationManager.SendWithAppIcon(8, System.TimeSpan.FromHours(24), @I2.Loc.LocalizationManager.GetTranslation("localN6", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("FreeGiftsAvaliable", true, 0, true, false, null, null), UnityEngine.Color.blue, NotificationIcon.Bell, "sound");
    }

    /// <summary>
    /// Both delays count from the moment of the call, so the caller works out each one. For a war
    /// starting in an hour, that is 45 minutes for the first reminder and 55 for the second.
    /// </summary>
    public static void ScheduleClanTimerNotification(System.TimeSpan delay15Minutes, System.TimeSpan delay5Minutes)
    {
        // A new war time replaces both reminders of the last one.
        CancelNotification(TypedNotification.ClanWar15Minutes);
        CancelNotification(TypedNotification.ClanWar5Minutes);

        NotificationManager.SendWithAppIcon((int)TypedNotification.ClanWar15Minutes, delay15Minutes, @I2.Loc.LocalizationManager.GetTranslation("ClanWar", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClanWarIn15Minutes", true, 0, true, false, null, null), UnityEngine.Color.red, NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon((int)TypedNotification.ClanWar5Minutes, delay5Minutes, @I2.Loc.LocalizationManager.GetTranslation("ClanWar", true, 0, true, false, null, null), @I2.Loc.LocalizationManager.GetTranslation("ClanWarIn5Minutes", true, 0, true, false, null, null), UnityEngine.Color.red, NotificationIcon.Clock, "sound");
    }

    /// <summary>
    /// Every cancel in this class goes through here, and LNBase forwards its own CancelNotification
    /// here as well.
    /// </summary>
    public static void CancelNotification(TypedNotification id)
    {
        NotificationManager.Cancel((int)id);
    }

    /// <summary>
    /// Removes every pending notification at once, including the one ScheduleDailyBonus sent with
    /// the fixed id 8.
    /// </summary>
    public static void CancelAllNotifications()
    {
        NotificationManager.CancelAll();
    }
}
