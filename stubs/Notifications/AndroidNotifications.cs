// Stand-in for the Area730 Android local-notifications plug-in (Area730.Notifications), a device: records and logs what is scheduled, cancelled and cleared.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
    public class Notification
    {
        public int Id;
        public string Title;
        public string Body;
        public string Ticker;
        public int Defaults;
        public bool AlertOnlyOnce;
        public TimeSpan Delay;
        public bool AutoCancel;
        public bool Repeating;
        public TimeSpan Interval;
    }

    public class NotificationBuilder
    {
        private readonly Notification m_Notification;

        public NotificationBuilder(int id, string title, string body)
        {
            m_Notification = new Notification { Id = id, Title = title, Body = body };
        }

        public NotificationBuilder setTicker(string ticker)
        {
            m_Notification.Ticker = ticker;
            return this;
        }

        public NotificationBuilder setDefaults(int flags)
        {
            m_Notification.Defaults = flags;
            return this;
        }

        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce)
        {
            m_Notification.AlertOnlyOnce = alertOnlyOnce;
            return this;
        }

        public NotificationBuilder setDelay(TimeSpan delay)
        {
            m_Notification.Delay = delay;
            return this;
        }

        public NotificationBuilder setAutoCancel(bool autoCancel)
        {
            m_Notification.AutoCancel = autoCancel;
            return this;
        }

        public NotificationBuilder setRepeating(bool isRepeating)
        {
            m_Notification.Repeating = isRepeating;
            return this;
        }

        public NotificationBuilder setInterval(TimeSpan interval)
        {
            m_Notification.Interval = interval;
            return this;
        }

        public Notification build()
        {
            return m_Notification;
        }
    }

    public static class AndroidNotifications
    {
        /// <summary>
        /// The notifications waiting to be shown; a new one replaces the one of the same id, as on the device.
        /// </summary>
        public static readonly List<Notification> Scheduled = new List<Notification>();

        /// <summary>
        /// How many times the notification bar was cleared.
        /// </summary>
        public static int Cleared;

        /// <summary>
        /// Nothing is shown when the delay passes: the notification stays in Scheduled until it is
        /// replaced or cancelled, whereas the plug-in posts it on the device.
        /// </summary>
        public static void scheduleNotification(Notification notification)
        {
            Scheduled.RemoveAll(n => n.Id == notification.Id);
            Scheduled.Add(notification);
            Debug.Log("Notification " + notification.Id + " scheduled in " + notification.Delay + (notification.Repeating ? " every " + notification.Interval : "") + ": " + notification.Body);
        }

        public static void cancelAll()
        {
            Debug.Log("Notifications cancelled: " + Scheduled.Count);
            Scheduled.Clear();
        }

        /// <summary>
        /// Only counts and logs, whereas the plug-in removes shown notifications from the bar.
        /// </summary>
        public static void clearAll()
        {
            Cleared++;
            Debug.Log("Notification bar cleared");
        }
    }
}
