// Stand-in for the Android host's part in starting and stopping the app: it creates
// IxtaRa.MainActivity on the main looper and drives OnCreate, OnStart and OnResume as Android does
// when the user opens the app, and OnPause, OnStop and OnDestroy when it is closed.
using System;
using System.Threading.Tasks;
using Android.OS;

namespace Launcher
{
    public static class Phone
    {
        /// <summary>The user opens the app (from the launcher, or with a tapped notification's
        /// intent): a new MainActivity is created, started and resumed.</summary>
        public static Task<IxtaRa.MainActivity> Open(Android.Content.Intent launch = null) => Looper.MainLooper.RunAsync(() =>
        {
            var activity = new IxtaRa.MainActivity();
            if (launch != null) activity.Intent = launch;
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        });

        /// <summary>The user closes the app: the activity is paused, stopped and destroyed.</summary>
        public static Task Close(IxtaRa.MainActivity activity) => Looper.MainLooper.RunAsync(() =>
        {
            if (activity.IsDestroyed) return;
            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
        });
    }
}
