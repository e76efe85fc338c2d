// Stand-in for a third-party Android local-notification plugin: own code, written from how the game calls it.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Schedules local notifications. Nothing is shown on this device; the scheduled list is kept
/// (a notification with the id of an earlier one replaces it).
/// </summary>
public static class AndroidLocalNotification
{
    public enum NotificationExecuteMode { Inexact }

    public class Notification
    {
        public int id;
        public DateTime fireTime;
        public string title, message, bigIcon;
        public Color32 color;
        public bool sound, vibrate, light;
        public NotificationExecuteMode executeMode;
    }

    static readonly List<Notification> scheduled = new List<Notification>();

    public static IReadOnlyList<Notification> Scheduled => scheduled;

    /// <summary>Schedules a notification 'delay' seconds from now.</summary>
    public static void SendNotification(int id, long delay, string bigTitle, string bigMessage, Color32 fgcolor,
        bool sound = true, bool vibrate = true, bool light = true, string bigIcon = "",
        NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        scheduled.RemoveAll(n => n.id == id);
        scheduled.Add(new Notification
        {
            id = id, fireTime = DateTime.Now.AddSeconds(delay), title = bigTitle, message = bigMessage, color = fgcolor,
            sound = sound, vibrate = vibrate, light = light, bigIcon = bigIcon, executeMode = executeMode
        });
    }

    public static void CancelAllNotifications() => scheduled.Clear();
}
