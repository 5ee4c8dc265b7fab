// Stand-in for Xamarin.Essentials' Android Platform.Init: the activity is not kept, since no
// member here needs it (the host stand-in answers without a screen).
namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
    }
}
