// Stand-in for Rg.Plugins.Popup's Android Popup.Init: popups need no Android set-up here, as
// nothing is drawn.
namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Android.Content.Context context, Android.OS.Bundle bundle) { }
    }
}
