using Android.App;
using Android.OS;

namespace IxtaRa
{
    /// <summary>
    /// The start screen shown before MainActivity (which is not the launcher activity). While it
    /// is open, running is true and fa holds it, so that MainActivity.OnDestroy can close it.
    /// </summary>
    [Activity(Label = "ObveRia", Theme = "@style/Theme.Splash", MainLauncher = true)]
    public class SplashActivity : Activity
    {
        public static bool running;
        public static Activity fa;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            fa = this;
            running = true;
        }
    }
}
