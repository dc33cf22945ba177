/*
 * Forwards each scheduling and cancel call to AndroidLocalNotification with its arguments
 * unchanged, adding no state, checks or logic of its own. Callers that go through it name no
 * platform class, so only these bodies would change if the target changed. CancelAllNotifications
 * has no forwarder here.
 */
using System;

public class LNBase
{
    public static void ScheduleNonPlayingNotification()
    {
        AndroidLocalNotification.ScheduleNonPlayingNotification();
    }

    /// <summary>
    /// Only the name differs. It forwards to ScheduleRemindMeToPlayNotification, which also cancels
    /// the 24, 48 and 72 hour idle reminders.
    /// </summary>
    public static void SetRemindMeForPlayNotification(System.TimeSpan delay)
    {
        AndroidLocalNotification.ScheduleRemindMeToPlayNotification(delay);
    }

    public static void ScheduleWeaponUpdgradeNotification(System.TimeSpan delay, string gunName)
    {
        AndroidLocalNotification.ScheduleWeaponUpdgradeNotification(delay, gunName);
    }

    public static void ScheduleWeaponRentNotification(System.TimeSpan delay, string weaponName)
    {
        AndroidLocalNotification.ScheduleWeaponRentNotification(delay, weaponName);
    }

    public static void ScheduleCrateUnlockNotification(System.TimeSpan delay)
    {
        AndroidLocalNotification.ScheduleCrateUnlockNotification(delay);
    }

    public static void ScheduleDailyBonus()
    {
        AndroidLocalNotification.ScheduleDailyBonus();
    }

    public static void ScheduleClanTimerNotification(System.TimeSpan delay15Minutes, System.TimeSpan delay5Minutes)
    {
        AndroidLocalNotification.ScheduleClanTimerNotification(delay15Minutes, delay5Minutes);
    }

    public static void CancelNotification(TypedNotification id)
    {
        AndroidLocalNotification.CancelNotification(id);
    }
}
