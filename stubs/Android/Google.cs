// Stand-in for AndroidX (Core, AppCompat, Fragment), Google.Android.Material, Google Play
// services (Common, Tasks, Location) and Firebase (Iid, Messaging) as the head uses them: a
// phone with Play services, all permissions granted, the place in env OBVERIA_LOCATION, a stable
// push token kept in the app-data folder, and push messages handed in by FirebaseMessagingService.Deliver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int PriorityHigh = 1;

        public abstract class Style : Java.Lang.Object { }

        public class BigTextStyle : Style
        {
            internal string Text;
            public BigTextStyle BigText(string cs) { Text = cs; return this; }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();
            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }

            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetLargeIcon(Bitmap icon) { notification.LargeIcon = icon; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            /// <summary>
            /// Only a BigTextStyle's text is kept, and it replaces the content text; the real
            /// builder keeps the style apart and leaves the content text as set.
            /// </summary>
            public Builder SetStyle(Style style) { if (style is BigTextStyle big && big.Text != null) notification.Text = big.Text; return this; }
            /// <summary>
            /// The defaults are ignored in this stub, unlike NotificationCompat.Builder, which
            /// stores them on the notification.
            /// </summary>
            public Builder SetDefaults(int defaults) => this;
            /// <summary>
            /// The priority is ignored in this stub, unlike NotificationCompat.Builder, which
            /// stores it on the notification.
            /// </summary>
            public Builder SetPriority(int pri) => this;
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetSound(Android.Net.Uri sound) { notification.Sound = sound; return this; }
            public Notification Build() => notification;
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat() { }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public void Notify(int id, Notification notification) =>
            ((NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService)).Notify(id, notification);
    }

    public static class ActivityCompat
    {
        /// <summary>Nothing was ever refused, so no rationale is due.</summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Every permission reports Granted here, whereas AndroidX checks whether the app actually
        /// holds the permission.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }
}

namespace AndroidX.Core.Graphics
{
    /// <summary>Placeholder: the head imports AndroidX.Core.Graphics and uses nothing from it.</summary>
    public static class Placeholder { }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : Android.Views.ViewGroup
    {
        public NestedScrollView(Context context) : base(context) { }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }
}

namespace AndroidX.Fragment.App
{
    public class FragmentTransaction : Java.Lang.Object
    {
        public int[] Animations { get; private set; }
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            Animations = new[] { enter, exit, popEnter, popExit };
            return this;
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    public sealed class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;
        readonly string text;
        Snackbar(global::Android.Views.View parent, string text) { View = new global::Android.Views.View(parent.Context); this.text = text; }
        public global::Android.Views.View View { get; }
        /// <summary>
        /// The duration is ignored, and Show only writes the text to the host log instead of
        /// displaying a bar on screen.
        /// </summary>
        public static Snackbar Make(global::Android.Views.View view, string text, int duration) => new Snackbar(view, text);
        public void Show() => HostUser.HostLog.Write("snackbar", text);
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public sealed class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Success is returned unconditionally here, while the real call checks that Play services
        /// are installed and up to date.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        /// <summary>
        /// No error code is ever resolvable here, unlike the real API, which returns true for codes
        /// such as a missing or outdated Play services install.
        /// </summary>
        public bool IsUserResolvableError(int errorCode) => false;
    }
}

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        internal readonly System.Threading.Tasks.Task<Java.Lang.Object> Inner;
        internal Task(System.Threading.Tasks.Task<Java.Lang.Object> inner) { Inner = inner; }
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static async Task<TResult> AsAsync<TResult>(this Android.Gms.Tasks.Task task) where TResult : class, Android.Runtime.IJavaObject =>
            (TResult)(object)await task.Inner.ConfigureAwait(false);
    }
}

namespace Android.Gms.Location
{
    using Android.Locations;

    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public int Priority { get; private set; }
        public long Interval { get; private set; } = 3600000;
        public long FastestInterval { get; private set; }
        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }
    }

    public abstract class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationAvailability(LocationAvailability locationAvailability) { }
        public virtual void OnLocationResult(LocationResult result) { }
    }

    public sealed class LocationAvailability : Java.Lang.Object
    {
        public bool IsLocationAvailable { get; internal set; }
    }

    public sealed class LocationResult : Java.Lang.Object
    {
        internal LocationResult(IList<Location> locations) { Locations = locations; }
        public IList<Location> Locations { get; }
    }

    /// <summary>The fused provider: the device's place, and updates at the request's interval on the looper given (or the main one).</summary>
    public sealed class FusedLocationProviderClient : Java.Lang.Object
    {
        readonly HashSet<LocationCallback> running = new HashSet<LocationCallback>();

        public Task<Location> GetLastLocationAsync() => Task.FromResult(Location.Here("fused"));

        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            looper = looper ?? Looper.MainLooper;
            lock (running) running.Add(callback);
            void Tick()
            {
                lock (running) if (!running.Contains(callback)) return;
                var here = Location.Here("fused");
                callback.OnLocationAvailability(new LocationAvailability { IsLocationAvailable = here != null });
                if (here != null) callback.OnLocationResult(new LocationResult(new List<Location> { here }));
                looper.PostDelayed(Tick, request.Interval);
            }
            looper.Post(Tick);
            return Task.CompletedTask;
        }

        public Task RemoveLocationUpdatesAsync(LocationCallback callback)
        {
            lock (running) running.Remove(callback);
            return Task.CompletedTask;
        }
    }
}

namespace Firebase.Iid
{
    public interface IInstanceIdResult : Android.Runtime.IJavaObject
    {
        string Token { get; }
    }

    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        sealed class Result : Java.Lang.Object, IInstanceIdResult { public string Token { get; set; } }

        /// <summary>This install's push token, made once and kept in the app-data folder.</summary>
        public Android.Gms.Tasks.Task GetInstanceId() =>
            new Android.Gms.Tasks.Task(Task.Run(() => (Java.Lang.Object)new Result { Token = Android.DeviceStore.StableId("fcm_token", () => Android.DeviceStore.Hex(22) + ":APA91b" + Android.DeviceStore.Hex(32)) }));
    }
}

namespace Firebase.Messaging
{
    public sealed class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) { Data = data; }
        public IDictionary<string, string> Data { get; }
    }

    public abstract class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }

        /// <summary>
        /// Firebase's side: a push message arrives. The app's service (the FirebaseMessagingService
        /// subclass that filters com.google.firebase.MESSAGING_EVENT) is created and handed the
        /// message on a worker thread, as Firebase does; the task ends when it has handled it.
        /// </summary>
        public static Task Deliver(RemoteMessage message)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .First(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            return Task.Run(() => ((FirebaseMessagingService)Activator.CreateInstance(type)).OnMessageReceived(message));
        }
    }
}
