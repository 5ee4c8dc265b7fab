// Stand-in for the Android host starting the app: the host's part and no more. It runs the main
// looper on this thread, opens IxtaRa.MainActivity (Phone.Open: OnCreate, OnStart, OnResume) and
// runs until stopped (Ctrl+C or SIGTERM pause, stop and destroy the activity; the activity
// finishing itself stops it too). The user's touches come from stdin, one per line (Screen):
//   screen                    what the page on top shows
//   tap <name or text>        tap a button, link, check box, tab or list row
//   type <name or text> = <text>
//   answer <text|true|false>  the answer to the next question (alert, picker, prompt)
//   back                      the Back key
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Android.OS;
using Launcher;

var looper = Looper.PrepareMainLooper();
IxtaRa.MainActivity activity = null;
_ = Phone.Open().ContinueWith(t =>
{
    if (t.IsFaulted) { Console.Error.WriteLine(t.Exception); looper.Quit(); return; }
    activity = t.Result;
    activity.Destroyed += (s, e) => looper.Quit();
});

void Stop(PosixSignalContext context)
{
    context.Cancel = true;
    if (activity == null) looper.Quit();
    else Phone.Close(activity);
}

new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        var (verb, rest) = line.Trim().IndexOf(' ') is var i and > 0 ? (line.Trim()[..i], line.Trim()[(i + 1)..].Trim()) : (line.Trim(), "");
        try
        {
            switch (verb)
            {
                case "": break;
                case "screen": Console.WriteLine(Screen.OnMain(Screen.Describe).Result); break;
                case "tap": Screen.Tap(rest).Wait(); break;
                case "type":
                    var eq = rest.IndexOf(" = ", StringComparison.Ordinal);
                    if (eq < 0) { Console.WriteLine("type <name or text> = <text>"); break; }
                    Screen.Type(rest[..eq].Trim(), rest[(eq + 3)..]).Wait();
                    break;
                case "answer": HostUser.UserAnswers.Queue(bool.TryParse(rest, out var b) ? b : rest); break;
                case "back": Screen.Back().Wait(); break;
                default: Console.WriteLine("screen | tap <what> | type <what> = <text> | answer <text> | back"); break;
            }
        }
        catch (Exception ex) { Console.WriteLine("[touch] " + (ex.InnerException ?? ex).Message); }
    }
}) { IsBackground = true }.Start();

using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
Looper.Loop();
