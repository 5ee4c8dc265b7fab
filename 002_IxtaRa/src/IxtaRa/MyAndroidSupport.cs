/*
 * Android implementation of IMyAndroidSupport, registered for the Xamarin.Forms DependencyService.
 * It hands back the public Downloads directory as a plain object.
 */
using Java.Interop;
using Android.OS;
using Xamarin.Forms;
using ObveRia.Util.MyAndroidSupport;

[assembly: Xamarin.Forms.Dependency(typeof(IxtaRa.MyAndroidSupport))]
namespace IxtaRa
{
    public class MyAndroidSupport : Java.Lang.Object, IMyAndroidSupport
	{
        bool isReadonly;
        bool isWriteable;

        public object dowonloadFilePath ()
        {
            return Android.OS.
            Environment.GetExternalStoragePublicDirectory (Android.OS.
            Environment.DirectoryDownloads);
        }

        public MyAndroidSupport()
		{
            // Storage state is read once here, so later mounts or unmounts never change these
            // flags.
            isReadonly = "mounted_ro".Equals(Android.OS.Environment.ExternalStorageState);
            isWriteable = "mounted".Equals(Android.OS.Environment.ExternalStorageState);
        }
	}
}
