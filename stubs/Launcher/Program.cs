// Stand-in for the Android host starting the app: the host's part and no more. It runs the main
// looper on this thread, opens IxtaRa.MainActivity (Phone.Open: OnCreate, OnStart, OnResume) and
// runs until stopped (Ctrl+C or SIGTERM pause, stop and destroy the activity; the activity
// finishing itself stops it too). The user's touches come from stdin, one per line (Screen):
//   screen                    what the page on top shows
//   tap <name, text or image> tap a button, image, link, check box, tab, segment, suggestion or list row
//   tap <row text> / <what>   tap something on a list row (a check box: its name, or CheckBox)
//   type <name or text> = <text>  type into a field (nothing after = clears it), or set a date,
//                             time, picker, calendar day
//   swipe <row text> / <button>   swipe a list row aside and tap one of its buttons
//   hold <row text>           a long press on a list row
//   refresh [list]            pull a list down to refresh it
//   more [list]               scroll to a list's end to load more rows
//   answer <text|true|false>  the answer to the next question (alert, picker, prompt; an image
//                             file for the camera or photo picker)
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
                case "tap" when Split(rest) is var (row, what): Screen.TapInRow(row, what).Wait(); break;
                case "tap": Screen.Tap(rest).Wait(); break;
                case "type":
                    var eq = rest.IndexOf(" =", StringComparison.Ordinal);
                    if (eq < 0) { Console.WriteLine("type <name or text> = <text>"); break; }
                    Screen.Type(rest[..eq].Trim(), rest[(eq + 2)..].Trim()).Wait();
                    break;
                case "swipe" when Split(rest) is var (row, button): Screen.Swipe(row, button).Wait(); break;
                case "hold": Screen.Hold(rest).Wait(); break;
                case "refresh": Screen.Refresh(rest == "" ? null : rest).Wait(); break;
                case "more": Screen.LoadMore(rest == "" ? null : rest).Wait(); break;
                case "answer": HostUser.UserAnswers.Queue(bool.TryParse(rest, out var b) ? b : rest); break;
                case "back": Screen.Back().Wait(); break;
                default: Console.WriteLine("screen | tap <what> | tap <row> / <what> | type <what> = <text> | swipe <row> / <button> | hold <row> | refresh [list] | more [list] | answer <text> | back"); break;
            }
        }
        catch (Exception ex) { Console.WriteLine("[touch] " + (ex.InnerException ?? ex).Message); }
    }
}) { IsBackground = true }.Start();

// "<row text> / <what>": a row and something on it; null when there is no " / ".
static (string, string)? Split(string rest) =>
    rest.IndexOf(" / ", StringComparison.Ordinal) is var at and > 0 ? (rest[..at].Trim(), rest[(at + 3)..].Trim()) : null;

using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
Looper.Loop();
