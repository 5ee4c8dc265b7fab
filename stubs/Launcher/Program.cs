// Stand-in for the Android host starting the app: the host's part and no more. It runs the main
// looper on this thread, creates IxtaRa.MainActivity there and drives OnCreate, OnStart and
// OnResume as Android does, and runs until stopped (Ctrl+C or SIGTERM pause, stop and destroy
// the activity; the activity finishing itself stops it too).
using System.Runtime.InteropServices;
using Android.OS;

var looper = Looper.PrepareMainLooper();
IxtaRa.MainActivity activity = null;
looper.Post(() =>
{
    activity = new IxtaRa.MainActivity();
    activity.Destroyed += (s, e) => looper.Quit();
    activity.PerformCreate(null);
    activity.PerformStart();
    activity.PerformResume();
});

void Stop(PosixSignalContext context)
{
    context.Cancel = true;
    looper.Post(() =>
    {
        if (activity == null || activity.IsDestroyed) { looper.Quit(); return; }
        activity.PerformPause();
        activity.PerformStop();
        activity.PerformDestroy();
    });
}

using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
Looper.Loop();
