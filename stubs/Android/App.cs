// Stand-in for Android.App: activities and their lifecycle (the host calls PerformCreate,
// PerformStart, PerformResume, ... as Android does), the application context, permissions
// (granted), notifications (written to stdout through HostUser.HostLog and kept so they can be
// tapped), pending intents, and alarms that fire their receiver at its time on the main looper.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public abstract class Service : Context { }

    public class Activity : Context
    {
        /// <summary>The activity in the foreground (created and not destroyed), as the host runs it.</summary>
        public static Activity Current { get; private set; }

        public Activity() { Window = new Window(this); }

        public Intent Intent { get; set; } = new Intent("android.intent.action.MAIN");
        public Window Window { get; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }

        /// <summary>Raised after OnDestroy.</summary>
        public event EventHandler Destroyed;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnBackPressed() => Finish();

        // The host's side: Android calls these in this order for a start, and the reverse for a finish.
        public void PerformCreate(Bundle savedInstanceState) { Current = this; OnCreate(savedInstanceState); }
        public void PerformStart() => OnStart();
        /// <summary>
        /// The window gains focus as part of resuming, with nothing in between, where Android
        /// reports focus separately after onResume.
        /// </summary>
        public void PerformResume() { Current = this; OnResume(); OnWindowFocusChanged(true); }
        public void PerformPause() { OnWindowFocusChanged(false); OnPause(); }
        /// <summary>
        /// OnSaveInstanceState runs before OnStop here and its bundle is thrown away, so OnCreate
        /// never gets it back; Android 9 and later call it after onStop and pass the bundle back on
        /// re-creation.
        /// </summary>
        public void PerformStop() { OnSaveInstanceState(new Bundle()); OnStop(); }
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        public void PerformDestroy()
        {
            OnDestroy();
            IsDestroyed = true;
            if (Current == this) Current = null;
            Destroyed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Every permission the app asks for is granted; the answer comes on the main looper as on a phone.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var granted = permissions.Select(_ => Permission.Granted).ToArray();
            Looper.MainLooper.Post(() => OnRequestPermissionsResult(requestCode, permissions, granted));
        }

        /// <summary>The other activity (e.g. a settings screen) is shown and closed again without a result.</summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            HostUser.HostLog.Write("activity", "start " + intent);
            Looper.MainLooper.Post(() => OnActivityResult(requestCode, Result.Canceled, null));
        }

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            HostUser.HostLog.Write("activity", "finish " + GetType().Name);
            Looper.MainLooper.Post(() => { PerformPause(); PerformStop(); PerformDestroy(); });
        }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
    }

    public enum NotificationImportance { Default = 3, High = 4 }
    public enum NotificationVisibility { Public = 1 }

    [Flags]
    public enum NotificationDefaults { All = -1 }

    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public NotificationImportance Importance { get; set; }
        public Android.Net.Uri Sound { get; private set; }
        /// <summary>
        /// The audio attributes are ignored; only the sound URI is kept.
        /// </summary>
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) { Sound = sound; }
    }

    public sealed class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public Android.Graphics.Bitmap LargeIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public Android.Net.Uri Sound { get; internal set; }
        internal int Id;

        /// <summary>The user taps the notification: its intent is sent and, if auto-cancel, it goes away.</summary>
        public void Tap()
        {
            if (AutoCancel) NotificationManager.Instance.Cancel(Id);
            ContentIntent?.Send();
        }
    }

    public sealed class NotificationManager : Java.Lang.Object
    {
        internal static NotificationManager Instance => (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly List<Notification> active = new List<Notification>();

        /// <summary>The notifications shown and not yet cancelled, oldest first.</summary>
        public IReadOnlyList<Notification> ActiveNotifications { get { lock (active) return active.ToArray(); } }

        public void CreateNotificationChannel(NotificationChannel channel) { lock (channels) channels[channel.Id] = channel; }

        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            lock (active) { active.RemoveAll(n => n.Id == id); active.Add(notification); }
            HostUser.HostLog.Write("notification", $"#{id} [{notification.ChannelId}] {notification.Title}: {notification.Text}");
        }

        public void Cancel(int id)
        {
            lock (active) active.RemoveAll(n => n.Id == id);
        }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x08000000, OneShot = 0x40000000 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        static readonly Dictionary<(bool, int, Type, string), PendingIntent> all = new Dictionary<(bool, int, Type, string), PendingIntent>();
        readonly bool broadcast;
        readonly (bool, int, Type, string) key;
        readonly Intent intent;
        readonly PendingIntentFlags flags;

        PendingIntent(bool broadcast, (bool, int, Type, string) key, Intent intent, PendingIntentFlags flags)
        { this.broadcast = broadcast; this.key = key; this.intent = intent; this.flags = flags; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(false, requestCode, intent, flags);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(true, requestCode, intent, flags);

        /// <summary>As Android: the same request code and target give the same PendingIntent; UpdateCurrent puts in the new extras.</summary>
        static PendingIntent Get(bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var key = (broadcast, requestCode, intent.Component, intent.Action);
            lock (all)
            {
                if (all.TryGetValue(key, out var existing))
                {
                    // Besides the extras, the stored intent also takes the new intent's flags,
                    // where Android's update-current replaces only the extras.
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0) existing.intent.ReplaceExtras(intent);
                    return existing;
                }
                return all[key] = new PendingIntent(broadcast, key, intent, flags);
            }
        }

        /// <summary>Delivers the intent on the main looper: a broadcast to a new receiver, an activity intent to the running activity.</summary>
        public void Send()
        {
            // A one-shot intent that was already sent, or replaced by another for the same key, is
            // dropped silently, where Android throws PendingIntent.CanceledException.
            if ((flags & PendingIntentFlags.OneShot) != 0) lock (all) { if (all.TryGetValue(key, out var p) && p == this) all.Remove(key); else return; }
            Looper.MainLooper.Post(() =>
            {
                if (broadcast)
                {
                    var receiver = (BroadcastReceiver)Activator.CreateInstance(intent.Component);
                    receiver.OnReceive(Application.Context, intent);
                }
                else if (Activity.Current != null && Activity.Current.GetType() == intent.Component)
                {
                    // A running activity of the same type always gets the intent through
                    // OnNewIntent, whatever the intent's flags or launch mode, where Android
                    // creates a new instance unless single-top applies.
                    var running = Activity.Current;
                    running.PerformPause();
                    running.PerformNewIntent(intent);
                    running.PerformResume();
                }
                else
                {
                    // The activity that was in front is not paused or stopped before the new one
                    // starts, unlike on Android.
                    var activity = (Activity)Activator.CreateInstance(intent.Component);
                    activity.Intent = intent;
                    activity.PerformCreate(null);
                    activity.PerformStart();
                    activity.PerformResume();
                }
            });
        }
    }

    public enum AlarmType { RtcWakeup = 0 }

    /// <summary>Alarms at a wall-clock time (epoch milliseconds): the pending intent is sent on the main looper then.</summary>
    public sealed class AlarmManager : Java.Lang.Object
    {
        readonly Dictionary<PendingIntent, object> set = new Dictionary<PendingIntent, object>();

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(triggerAtMillis, operation);
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(triggerAtMillis, operation);

        void Set(long triggerAtMillis, PendingIntent operation)
        {
            var due = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(triggerAtMillis);
            lock (set)
            {
                Cancel(operation);
                object token = null;
                token = Looper.MainLooper.Post(() =>
                {
                    lock (set) { if (!set.TryGetValue(operation, out var t) || !Equals(t, token)) return; set.Remove(operation); }
                    operation.Send();
                }, due);
                set[operation] = token;
            }
        }

        public void Cancel(PendingIntent operation)
        {
            lock (set)
                if (set.TryGetValue(operation, out var token)) { Looper.MainLooper?.Remove(token); set.Remove(operation); }
        }

        /// <summary>How many alarms are set and not yet fired.</summary>
        public int Pending { get { lock (set) return set.Count; } }
    }
}
