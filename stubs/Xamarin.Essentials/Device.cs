// Stand-in for Xamarin.Essentials' DeviceInfo, AppInfo, DeviceDisplay and Connectivity: the app
// runs on an Android phone stand-in that is online. The display is the one Xamarin.Forms was
// given by the Android stand-in (Device.Info), else a common phone size.
using System;
using HostUser;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>The Android version; "13.0" as text.</summary>
        public static Version Version { get; } = new Version(13, 0);

        public static string Model => "Android stand-in";
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public override bool Equals(object obj) => obj is DevicePlatform p && p.name == name;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.name == right.name;
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => left.name != right.name;
    }

    public static class AppInfo
    {
        public static void ShowSettingsUI() => HostLog.Write("open", "app settings");
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                try
                {
                    return new DisplayInfo(Xamarin.Forms.Device.Info.PixelScreenSize.Height);
                }
                catch (InvalidOperationException)
                {
                    return new DisplayInfo(2340); // Xamarin.Forms not started by the Android stand-in
                }
            }
        }
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double height) => Height = height;

        /// <summary>In pixels.</summary>
        public double Height { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public enum NetworkAccess
    {
        Internet = 4
    }
}
