/*
 * Gives shared code, through IDeviceInfo, a device identifier and runtime-permission helpers. The
 * identifier is built from telephony ids and the hardware serial, and becomes the Android ID when
 * both telephony ids are empty. It is stored in a file in public external storage, so later calls
 * reuse the first value written. Both permission methods use the same six-entry table indexed by
 * permissionIndex: 0 coarse location, 1 fine location, 2 camera, 3 phone state, 4 write storage, 5
 * read storage.
 */
using System;
using System.IO;
using Android.OS;
using Android.Telephony;
using AndroidX.Core.App;
using ObveRia.Services;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxtaRa.Services.DeviceInfoService))]
namespace IxtaRa.Services
{
    public class DeviceInfoService : IDeviceInfo
    {
        /// <summary>
        /// Builds deviceId-simId-serial, for example "A-B-C", and leaves missing parts as empty
        /// segments. A non-empty Documents/ObveRiaCloud/devicekey.txt takes priority, so the value
        /// stays the same for as long as that file exists.
        /// </summary>
        string IDeviceInfo.GetIdentifier()
        {
            // An exception that escapes the inner steps becomes the return value, so the caller
            // gets the exception message where it expects an identifier.
            try
            {
                TelephonyManager telephonyManager = (TelephonyManager)(global::Xamarin.Forms.Forms.Context.GetSystemService(global::Android.Content.Context.TelephonyService));
                string deviceId = "";
                string simId = "";
                string simSerial = "";
                // Each telephony and serial lookup has its own empty catch. A denied permission or
                // an unsupported call only leaves that segment as an empty string and does not
                // stop the rest of the identifier.
                try
                {
                    deviceId = telephonyManager.GetDeviceId(0);
                }
                catch (Exception ex)
                { }
                try
                {
                    // The older DeviceId property is used only when slot 0 gave exactly an empty
                    // string.
                    if (deviceId == "")
                        deviceId = telephonyManager.DeviceId;
                }
                catch (Exception ex)
                { }
                try
                {
                    simId = telephonyManager.GetDeviceId(1);
                }
                catch (Exception ex)
                { }
                try
                {
                    // The comparison is strict, so only API levels above Android O use GetSerial.
                    // Level 26 itself still reads Build.Serial.
                    if ((int)Android.OS.Build.VERSION.SdkInt > (int)BuildVersionCodes.O)
                    {
                        simSerial = Android.OS.Build.GetSerial();
                    }
                    else
                    {
                        simSerial = Android.OS.Build.Serial;
                    }
                }
                catch (Exception ex)
                { }
                var DeviceUniqueNumber = deviceId + "-" + simId + "-" + simSerial;
                // When both telephony ids are empty, the serial is dropped too and the whole value
                // becomes the Android ID. For example "--XYZ" is replaced, while "A--XYZ" is kept.
                if (string.IsNullOrEmpty(deviceId) && string.IsNullOrEmpty(simId))
                {
                    DeviceUniqueNumber = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                }

                try
                {
                    // The file is read or written only while external storage is mounted;
                    // otherwise the value just built is returned and nothing is stored. An empty
                    // file is overwritten with the current value. If any file step fails, the
                    // catch below keeps the value already built.
                    if (Android.OS.Environment.ExternalStorageState.Equals(Android.OS.Environment.MediaMounted))
                    {
                        var extDirectory = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath;
                        var dirPath = Path.Combine(extDirectory, "ObveRiaCloud");
                        if (!Directory.Exists(dirPath))
                        { Directory.CreateDirectory(dirPath); }
                        var fileExt = Path.Combine(extDirectory, "ObveRiaCloud/devicekey.txt");
                        string existingDevId = "";
                        if (System.IO.File.Exists(fileExt))
                        {
                            existingDevId = System.IO.File.ReadAllText(fileExt);
                            if (string.IsNullOrEmpty(existingDevId))
                            {
                                System.IO.File.WriteAllText(fileExt, DeviceUniqueNumber);
                            }
                            else
                            {
                                DeviceUniqueNumber = existingDevId;
                            }
                        }
                        else
                        {
                            System.IO.File.WriteAllText(fileExt, DeviceUniqueNumber);
                        }
                    }
                }
                catch { }
                return DeviceUniqueNumber;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        bool IDeviceInfo.CheckAndroidPermission(int permissionIndex)
        {
            try
            {
                // Below API 23 this returns true with no check. Above that, it returns false only
                // when the system says a rationale should be shown for the indexed permission. An
                // index outside 0 to 5 throws, and the catch returns true for that too.
                if ((int)Build.VERSION.SdkInt > 22)
                {
                    string[] permissions2 = { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadPhoneState,
                Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage};

                    if (ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, permissions2[permissionIndex]))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return true;
            }
        }

        bool IDeviceInfo.RequestAndroidPermission(int permissionIndex)
        {
            if ((int)Build.VERSION.SdkInt > 22)
            {
                string[] permissions = { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadPhoneState,
                Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage};

                // Returns true only when the indexed permission is already granted. Otherwise all
                // six permissions are requested together, with permissionIndex as the request
                // code, and false is returned at once, because the user's answer arrives later in
                // the activity's permission-result callback. API 22 and below also return false.
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, permissions[permissionIndex]) != Android.Content.PM.Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, permissions, permissionIndex);
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
    }
}
