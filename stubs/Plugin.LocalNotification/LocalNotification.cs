// Stand-in for Plugin.LocalNotification: a shown notification is written to stdout (HostLog) and
// kept until cancelled; the host side (a test, the Android stand-in) taps one with RaiseTapped.
// NotifyNotificationTapped (Android) takes the tap from the intent that opened the activity.
using System;
using System.Collections.Generic;
using HostUser;
using Newtonsoft.Json;
using Plugin.LocalNotification.AndroidOption;
using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification
{
    public static class NotificationCenter
    {
        static readonly NotificationService service = new NotificationService();

        public static INotificationService Current => service;

        /// <summary>The notifications shown and not cancelled, in the order shown.</summary>
        public static IReadOnlyList<NotificationRequest> Shown => service.Shown;

        /// <summary>The user taps a notification: raises NotificationTapped with its returning data.</summary>
        public static void RaiseTapped(string returningData) => service.RaiseTapped(returningData);

        /// <summary>The extra that carries a tapped notification's returning data in the activity's intent.</summary>
        public const string ReturningDataKey = "Plugin.LocalNotification.ReturningData";

        /// <summary>Android: the activity was opened by a tap on a notification; raises NotificationTapped with its data.</summary>
        public static void NotifyNotificationTapped(Android.Content.Intent intent)
        {
            var data = intent?.Extras?.GetString(ReturningDataKey);
            if (data != null) RaiseTapped(data);
        }
    }

    public interface INotificationService
    {
        event NotificationTappedEventHandler NotificationTapped;
        bool Show(NotificationRequest request);
        bool Cancel(int notificationId);
        bool CancelAll();
    }

    class NotificationService : INotificationService
    {
        readonly List<NotificationRequest> shown = new List<NotificationRequest>();

        public event NotificationTappedEventHandler NotificationTapped;

        public IReadOnlyList<NotificationRequest> Shown
        {
            get { lock (shown) return shown.ToArray(); }
        }

        public bool Show(NotificationRequest request)
        {
            lock (shown)
            {
                shown.RemoveAll(n => n.NotificationId == request.NotificationId);
                shown.Add(request);
            }
            var when = request.NotifyTime.HasValue ? " at " + request.NotifyTime.Value.ToString("yyyy-MM-dd HH:mm") : "";
            var repeat = request.Repeats == NotificationRepeat.TimeInterval ? ", every " + request.NotifyRepeatInterval : "";
            HostLog.Write("notification", $"#{request.NotificationId} {request.Title}: {request.Description}{when}{repeat}");
            return true;
        }

        public bool Cancel(int notificationId)
        {
            lock (shown) shown.RemoveAll(n => n.NotificationId == notificationId);
            HostLog.Write("notification", $"#{notificationId} cancelled");
            return true;
        }

        public bool CancelAll()
        {
            lock (shown) shown.Clear();
            HostLog.Write("notification", "all cancelled");
            return true;
        }

        public void RaiseTapped(string returningData) =>
            NotificationTapped?.Invoke(new NotificationTappedEventArgs { Data = returningData });
    }

    public class NotificationRequest
    {
        public int NotificationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int BadgeNumber { get; set; }
        public DateTime? NotifyTime { get; set; }
        public string ReturningData { get; set; }
        public NotificationRepeat Repeats { get; set; }
        public TimeSpan? NotifyRepeatInterval { get; set; }
        public AndroidOptions Android { get; set; } = new AndroidOptions();
    }

    public enum NotificationRepeat
    {
        No,
        TimeInterval
    }

    public class NotificationTappedEventArgs : System.EventArgs
    {
        public string Data { get; set; }
    }

    public class NotificationReceivedEventArgs : System.EventArgs
    {
        public string Data { get; set; }
    }

    public static class ObjectSerializer
    {
        public static T DeserializeObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}

namespace Plugin.LocalNotification.EventArgs
{
    public delegate void NotificationTappedEventHandler(NotificationTappedEventArgs e);
}

namespace Plugin.LocalNotification.AndroidOption
{
    public class AndroidOptions
    {
        public string IconName { get; set; }
        public string ChannelId { get; set; }
    }
}
