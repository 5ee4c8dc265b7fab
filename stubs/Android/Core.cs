// Stand-in for the Java and Android runtime types the head uses (Java.Lang, Java.IO,
// Android.Runtime, Android.Content, Android.OS, Android.Provider, Android.Telephony,
// Android.Util, Android.Net): a phone at a recent SDK level whose permissions are granted and
// whose ids and storage live in the app-data folder (env OBVERIA_DATA, else a folder under home).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        /// <summary>
        /// Dispose releases nothing, whereas Xamarin.Android's Java.Lang.Object frees its Java
        /// peer.
        /// </summary>
        public void Dispose() { }
    }

    public class SecurityException : System.Exception
    {
        public SecurityException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = Path.GetFullPath(path); }
        public string AbsolutePath { get; }
        public override string ToString() => AbsolutePath;
    }
}

namespace Java.Util
{
    /// <summary>Placeholder: the head imports Java.Util and uses nothing from it.</summary>
    public static class Placeholder { }
}

namespace Java.Interop
{
    /// <summary>Placeholder: the head imports Java.Interop and uses nothing from it.</summary>
    public static class Placeholder { }
}

namespace Android.Database.Sqlite
{
    /// <summary>Placeholder: the head imports Android.Database.Sqlite and uses nothing from it.</summary>
    public static class Placeholder { }
}

namespace Android.Runtime
{
    public interface IJavaObject { }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class Extensions
    {
        /// <summary>
        /// A plain C# cast, which throws InvalidCastException where Xamarin's JavaCast would
        /// convert the Java peer to another Java interface it implements.
        /// </summary>
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)instance;
    }

    /// <summary>Names the app's generated Resource class (ids are fixed at build time here).</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Content = 0x01020002;
        }
    }

    /// <summary>The device's own storage: the app-data folder and the ids kept in it.</summary>
    static class DeviceStore
    {
        public static string DataDir
        {
            get
            {
                var dir = System.Environment.GetEnvironmentVariable("OBVERIA_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".obveria");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string Folder(params string[] parts)
        {
            var dir = Path.Combine(new[] { DataDir }.Concat(parts).ToArray());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>An id made once and kept in the app-data folder, so it is the same on every start.</summary>
        public static string StableId(string name, Func<string> make)
        {
            var file = Path.Combine(Folder("device"), name);
            lock (typeof(DeviceStore))
            {
                if (System.IO.File.Exists(file)) return System.IO.File.ReadAllText(file);
                var id = make();
                System.IO.File.WriteAllText(file, id);
                return id;
            }
        }

        static readonly Random random = new Random();
        public static string Digits(int n) { lock (random) return new string(Enumerable.Range(0, n).Select(_ => (char)('0' + random.Next(10))).ToArray()); }
        public static string Hex(int n) => Guid.NewGuid().ToString("N").Substring(0, n);
    }
}

namespace Android.Content
{
    using Android.App;
    using Android.OS;

    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string InputMethodService = "input_method";
        public const string TelephonyService = "phone";
        public const string LocationService = "location";
        public const string AlarmService = "alarm";
        public const string PowerService = "power";
        public const string LayoutInflaterService = "layout_inflater";

        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (services)
            {
                if (!services.TryGetValue(name, out var service))
                {
                    switch (name)
                    {
                        case NotificationService: service = new NotificationManager(); break;
                        case InputMethodService: service = new Android.Views.InputMethods.InputMethodManager(); break;
                        case TelephonyService: service = new Android.Telephony.TelephonyManager(); break;
                        case LocationService: service = new Android.Locations.LocationManager(); break;
                        case AlarmService: service = new AlarmManager(); break;
                        case PowerService: service = new PowerManager(); break;
                        case LayoutInflaterService: service = new Android.Views.LayoutInflater(this); break;
                        default: return null;
                    }
                    services[name] = service;
                }
                return service;
            }
        }

        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
    }

    public class ContentResolver : Java.Lang.Object { }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000,
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; }
        /// <summary>The class the intent is addressed to (an activity or a receiver).</summary>
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; private set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { (Extras ??= new Bundle()).Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { (Extras ??= new Bundle()).Put(name, value); return this; }
        public string GetStringExtra(string name) => Extras?.Get(name) as string;
        public int GetIntExtra(string name, int defaultValue) => Extras?.Get(name) is int i ? i : defaultValue;

        internal void ReplaceExtras(Intent from) { Extras = from.Extras; Flags = from.Flags; }

        public override string ToString() =>
            (Action ?? Component?.Name) + (Extras == null ? "" : " " + Extras);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { SingleTask = 2 }
    public enum ScreenOrientation { Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal void Put(string key, object value) => values[key] = value;
        internal object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public string GetString(string key) => Get(key) as string;
        public override string ToString() => "{" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }

    public enum BuildVersionCodes { O = 26, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// The SDK level is fixed at 33, so every version check sees Android 13.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }

        /// <summary>What a recent Android answers to an app: the serial is hidden.</summary>
        public static string Serial => "unknown";

        public static string GetSerial() => throw new Java.Lang.SecurityException("getSerial: The user does not meet the requirements to access device identifiers.");
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string MediaMounted = "mounted";
        /// <summary>
        /// External storage always reports mounted.
        /// </summary>
        public static string ExternalStorageState => MediaMounted;

        /// <summary>The shared folder of that kind, under storage/ in the app-data folder.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Android.DeviceStore.Folder("storage", type));
    }

    public sealed class PowerManager : Java.Lang.Object
    {
        /// <summary>
        /// The level and tag are ignored.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

        public sealed class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }
            /// <summary>
            /// Acquire and Release only set and clear a flag, so one Release ends any number of
            /// Acquires, while Android's wake locks count references by default.
            /// </summary>
            public void Acquire() { IsHeld = true; }
            public void Release() { IsHeld = false; }
        }
    }

    [Flags]
    public enum WakeLockFlags { Partial = 1 }

    public sealed class CancellationSignal : Java.Lang.Object { }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Every setting except android_id reads as null.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? Android.DeviceStore.StableId("android_id", () => Android.DeviceStore.Hex(16)) : null;
        }
    }

    public enum ThumbnailKind { MiniKind = 1 }
}

namespace Android.Telephony
{
    /// <summary>A single-SIM phone: slot 0 has a stable IMEI kept in the app-data folder, slot 1 none.</summary>
    public sealed class TelephonyManager : Java.Lang.Object
    {
        /// <summary>
        /// Slot 0 answers with an IMEI here, while Android 10 and later withhold it from ordinary
        /// apps (null or SecurityException) at this SDK level.
        /// </summary>
        public string GetDeviceId(int slotIndex) =>
            slotIndex == 0 ? Android.DeviceStore.StableId("imei", () => "35" + Android.DeviceStore.Digits(13)) : null;

        public string DeviceId => GetDeviceId(0);
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) { Console.WriteLine($"D/{tag}: {msg}"); return 0; }
    }

    [Flags]
    public enum Base64Flags { Default = 0 }

    public static class Base64
    {
        public static byte[] Decode(string str, Base64Flags flags) => Convert.FromBase64String(str);
    }

    public sealed class Size : Java.Lang.Object
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    public sealed class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; internal set; } = 1080;
        public int HeightPixels { get; internal set; } = 2340;
        public float Density { get; internal set; } = 3f;
    }
}
