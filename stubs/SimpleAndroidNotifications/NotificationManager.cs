// Stand-in for the Android local notification plug-in (Assets.SimpleAndroidNotifications): the device's list of
// scheduled notifications, which cancels remove from; the host prints it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Star }

    public class ScheduledNotification
    {
        public int id;
        public TimeSpan delay;
        public string title;
        public string message;
        public Color color;
        public NotificationIcon icon;

        public override string ToString()
        {
            return "id " + id + " in " + delay.TotalHours + " h: " + title + " / " + message + " " + color + " " + icon;
        }
    }

    public static class NotificationManager
    {
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        /// <summary>
        /// Nothing is shown on the device, and sound is ignored. The notification only joins
        /// Scheduled, while the plug-in posts an Android notification once the delay passes.
        /// </summary>
        public static int SendWithAppIcon(int id, TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell, string sound = null)
        {
            Scheduled.Add(new ScheduledNotification { id = id, delay = delay, title = title, message = message, color = smallIconColor, icon = smallIcon });
            return id;
        }

        public static void Cancel(int id) { Scheduled.RemoveAll(n => n.id == id); }

        public static void CancelAll() { Scheduled.Clear(); }
    }
}
