// Stands in for Stan's Assets Android Native's local notifications (global
// AndroidNotificationManager), used by AndroidPlatformManager on pause and resume. Nothing is
// shown; each notification is recorded in Notifications, where a test can read what the game
// scheduled and whether it was cancelled.
using System.Collections.Generic;
using SA.Common.Pattern;

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    /// <summary>One scheduled notification.</summary>
    public class Notification
    {
        public int Id;
        public string Title;
        public string Message;
        public int Seconds;
        public bool Cancelled;
    }

    /// <summary>Every notification scheduled, in order, cancelled ones marked.</summary>
    public readonly List<Notification> Notifications = new List<Notification>();

    private int _lastId;

    /// <summary>Records the notification and returns its id.</summary>
    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        _lastId++;
        Notifications.Add(new Notification { Id = _lastId, Title = title, Message = message, Seconds = seconds });
        return _lastId;
    }

    public void CancelAllLocalNotifications()
    {
        foreach (Notification notification in Notifications)
        {
            notification.Cancelled = true;
        }
    }
}
