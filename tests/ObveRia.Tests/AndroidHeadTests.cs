/*
 * Runs the Android head end to end through AppSession. Each test starts the app on a fresh
 * app-data folder and acts as a user would, through the launcher's Screen, HostUser push messages
 * or the HR server's HTTP routes. It then waits on the host log, the main looper or the server's
 * store for the effect. Push posts a push payload and can tap the notification it raises in the
 * shade; Bell reads emp01's notification list from the server; NextWeekday moves a date off a
 * weekend. Random suffixes in remarks and reasons tell this run's server rows apart, since one
 * server store serves the whole test run.
 */
using System.Text.Json.Nodes;
using Launcher;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Platform = Xamarin.Forms.Platform.Android.Platform;
using Xunit;

namespace ObveRia.Tests;

/// <summary>The Android head: push messages, reminders, device id, photo compression,
/// location and the head's registrations, on the Android stand-in from the program's start.</summary>
public class AndroidHeadTests
{
    /// <summary>
    /// Leave and task rows are created on the server as emp01 and sup01, so each push names a real
    /// request id. The day is a weekday about three years ahead, offset by 0 to 299 random days, so
    /// separate runs most likely use different days.
    /// </summary>
    [Fact]
    public async Task APushMessageShowsItsNotificationAndTappingItOpensThePageItNames()
    {
        await using var app = await AppSession.SignedIn("emp01");

        // emp01's leave request, approved by sup01: emp01 gets a bell notification about it.
        var day = NextWeekday(DateTime.Today.AddYears(3).AddDays(Random.Shared.Next(300)));
        // The first eight hex characters of a new Guid ("N" format has no dashes) make the remark
        // unique, so this run's request and notification can be found by text.
        var remark = "push " + Guid.NewGuid().ToString("N")[..8];
        // FromDate equals ToDate, so the request covers one day.
        await AppSession.Server("api/LeaveRequest/SaveLeaveRequest", new JObject { ["LeaveID"] = 4, ["LeaveType"] = 2, ["FromDate"] = day.ToString("yyyy-MM-dd"), ["ToDate"] = day.ToString("yyyy-MM-dd"), ["Remark"] = remark }.ToString(), "emp01");
        // A page size of 1000 lists all of emp01's requests at once, so the new one can be picked
        // out by its remark.
        var mine = JObject.Parse(await AppSession.Server("api/LeaveRequest/GetLeaveRequest", "{\"pageSize\":1000}", "emp01"));
        // This id becomes the push's request_id and val, and the bell notification's IDVal.
        var id = (string)mine["data"].First(r => (string)r["Remark"] == remark)["LeaveRequestIdval"];
        // sup01's approval is what gives emp01 the bell notification checked below.
        await AppSession.Server("api/LeaveApprove/SaveLeaveApprover", new JObject { ["LeaveRequestIdval"] = id, ["ApproveStatus"] = 1 }.ToString(), "sup01");

        // Push returns the host-log line the notification wrote. The body carries the remark, so
        // the line cannot come from an earlier run.
        var shown = await Push(app, "ObveRia.Pages.LeaveRequests.frm_LeaveRequest", id, "Your Leave Without Pay was approved " + remark);
        // The log line reads "[channel] title: body"; the title here is the push's title_message.
        Assert.Contains("[my_notification_channel] ObveRia: Your Leave", shown);
        var leave = (Pages.LeaveRequests.frm_LeaveRequest)await app.Page("frm_LeaveRequest");
        // The page fills its fields after it appears, so the test polls until the leave type label
        // arrives from the server.
        await app.Until(() => leave.FindByName<Label>("txtSelectLeave").Text == "Leave Without Pay");
        Assert.Equal(remark, await app.OnMain(() => leave.FindByName<Editor>("txtReason").Text));
        // Opening it marks the bell notification about the request as read.
        for (var until = DateTime.UtcNow.AddSeconds(5); !(bool)(await Bell()).First(n => (string)n["IDVal"] == id && (string)n["NotiName"] == "Leave Request")["Isoff"]; await Task.Delay(100))
            Assert.True(DateTime.UtcNow < until, "The bell notification stayed unread");

        // A task sup01 gives emp01: form_name VisitCheckInOut opens the task through DailyTaskSetUpPage(string).
        var reason = "push task " + Guid.NewGuid().ToString("N")[..8];
        // The task is assigned for 10:00 on the same weekday. The order of these server calls
        // matters: the assignment must exist before the bell is read.
        await AppSession.Server("api/Visit/SaveTaskFoMobile", new JObject { ["EmployeeID"] = "1", ["Assign_DateTime"] = day.AddHours(10).ToString("yyyy-MM-ddTHH:mm:ss"), ["TaskGroupID"] = "1", ["TaskTypeID"] = "1", ["LocationID"] = "1", ["Reason"] = reason }.ToString(), "sup01");
        // Takes the first "Daily Task" entry; because Bell lists newest first, this is the task
        // just saved.
        var task = (string)(await Bell()).First(n => (string)n["NotiName"] == "Daily Task")["IDVal"];
        // After a push dropped for lack of a body, two notifications wait: tapping the later opens its own page.
        HostUser.PushMessages.Send(new Dictionary<string, string> { ["form_name"] = "ObveRia.Pages.LeaveRequests.frm_LeaveRequest", ["request_id"] = id });
        // With tap false the notification stays in the shade. Two active notifications for
        // different pages now wait, and the next Push must open only its own.
        await Push(app, "ObveRia.Pages.LeaveRequests.frm_LeaveRequest", id, "Approved: " + remark, tap: false);
        // Push taps the last active notification whose text equals its body, so the leave
        // notification left above is not the one tapped.
        await Push(app, "ObveRia.Pages.VisitCheckInOut.DailyTaskSetUpPage", task, "You have a new task");
        var setUp = await app.Page("DailyTaskSetUpPage");
        // The reason text comes from the server, which shows the page was opened on the task named
        // in the push.
        await app.Until(() => setUp.FindByName<Editor>("txtReason").Text == reason);
        // The page's pickers and scroll view show through the head's renderers.
        Assert.IsType<IxtaRa.DatePickerRender>(await app.OnMain(() => Platform.GetRenderer(setUp.FindByName<DatePicker>("DutySwapSelected_date"))));
        Assert.IsType<IxtaRa.TimePickerRender>(await app.OnMain(() => Platform.GetRenderer(setUp.FindByName<TimePicker>("TimeControl"))));
        // The content's renderer may be either of two scroll-view renderer types. A missing
        // renderer gives a null type, which is in neither and fails the check.
        Assert.Contains(await app.OnMain(() => Platform.GetRenderer(((ContentPage)setUp).Content)?.GetType()), new[] { typeof(IxtaRa.Renderers.ScrollViewControl), typeof(IxtaRa.Renderers.ScrollViewExRenderer) });

        // Tapped while the app is closed, the notification starts it with its intent: the shell opens the page named.
        await using var cold = await app.Restart(new Android.Content.Intent("android.intent.action.MAIN")
            .PutExtra("form_name", "ObveRia.Pages.LeaveRequests.frm_LeaveRequest").PutExtra("request_id", id));
        // Restart closes the activity and opens it again over the same DataFolder, with an intent
        // carrying the push's extras, as a tapped notification does when the app is closed.
        var opened = (Pages.LeaveRequests.frm_LeaveRequest)await cold.Page("frm_LeaveRequest");
        await cold.Until(() => opened.FindByName<Editor>("txtReason").Text == remark);
    }

    /// <summary>
    /// The reminder is saved with the page's default time, which the existing comment below says is
    /// now + 10 s. If the current second is 45 or later, the test first waits into the next minute.
    /// </summary>
    [Fact]
    public async Task AReminderSavedOnTheAlarmPageFiresAtItsTimeAndShows()
    {
        await using var app = await AppSession.SignedIn("emp01");
        await app.More("Alarm");
        await app.Page("AlarmListPage");
        // The new reminder's time starts at now + 10 s: it is due this minute, if it is early enough in it.
        if (DateTime.Now.Second >= 45) await Task.Delay((61 - DateTime.Now.Second) * 1000);
        // The add button is found by its image file name.
        await Screen.Tap("add_new_rounted_blue.png");
        await app.Page("AlarmPage");
        // Saves without changing any field, so the default time is kept.
        await Screen.Tap("saveIcon");
        await app.Page("AlarmListPage");

        // The list reschedules the reminders through the head; the alarm fires AlarmHandler, which shows it.
        await app.Shown("[custom_alarm] ObveRia Cloud Reminder: Hello ");

        // Cleanup: the last entry of emp01's alarm list is removed from the server. The reminder
        // test below expects emp01 to have exactly one alarm after it saves.
        var alarms = JObject.Parse(await AppSession.Server("api/Alarm/GetAlarmList", "{\"pageSize\":1000}", "emp01"));
        await AppSession.Server("api/Alarm/DeleteAlarm", new JObject { ["alarmidval"] = alarms["data"].Last()["alarmidval"] }.ToString(), "emp01");
    }

    /// <summary>
    /// The identifier is read through DependencyService, as the app reads it.
    /// </summary>
    [Fact]
    public async Task SignInSendsTheHeadsDeviceIdentifierToTheServer()
    {
        await using var app = await AppSession.SignedIn("emp01");
        // OnMain waits until the main looper is idle and then runs the call on it.
        var id = await app.OnMain(() => DependencyService.Get<ObveRia.Services.IDeviceInfo>().GetIdentifier());
        // The first SIM slot's IMEI leads it; the same id each time it is asked.
        Assert.Matches(@"^\d{15}-", id);
        // A second call must give the same string.
        Assert.Equal(id, await app.OnMain(() => DependencyService.Get<ObveRia.Services.IDeviceInfo>().GetIdentifier()));

        // The server keeps the device of the sign-in's token.
        var token = Xamarin.Essentials.Preferences.Get("access_token", "");
        // Reads store.json from every obveria-server-* temp folder, including other runs' folders.
        // A missing tokens array counts as empty. Single fails if the sign-in token is found
        // nowhere, or more than once.
        var record = Directory.GetDirectories(Path.GetTempPath(), "obveria-server-*").Select(d => Path.Combine(d, "store.json")).Where(File.Exists)
            .SelectMany(f => (JsonNode.Parse(File.ReadAllText(f))["tokens"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            .Single(t => (string)t["token"] == token);
        // The device id the server stored with that token must be the head's identifier.
        Assert.Equal(id, (string)record["DeviceID"]);
    }

    /// <summary>
    /// A 1600×1200 JPEG of random noise is compressed in place by each of the two methods.
    /// </summary>
    [Fact]
    public async Task ThePhotoCompressorShrinksAPhotoInPlace()
    {
        await using var app = await AppSession.SignedIn("emp01");
        var photo = Path.Combine(app.DataFolder, "photo.jpg");
        var profile = Path.Combine(app.DataFolder, "profile.jpg");
        using (var bitmap = new SkiaSharp.SKBitmap(1600, 1200))
        {
            // Seed 1 gives the same noise on every run. Noise encodes poorly, so a JPEG saved at
            // quality 100 is large and the shrink is easy to measure.
            var noise = new Random(1);
            for (var y = 0; y < bitmap.Height; y++)
                for (var x = 0; x < bitmap.Width; x++)
                    bitmap.SetPixel(x, y, new SkiaSharp.SKColor((byte)noise.Next(256), (byte)noise.Next(256), (byte)noise.Next(256)));
            using var data = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 100);
            File.WriteAllBytes(photo, data.ToArray());
            // Both files start with identical bytes, so the two methods are compared from the same
            // source.
            File.WriteAllBytes(profile, data.ToArray());
        }
        var size = new FileInfo(photo).Length;

        // As the pages call it before an upload (check-in photo, attachments, profile photo).
        var compress = DependencyService.Get<ObveRia.Services.ICompressImage>();
        // OnMain yields a Task<Task>: the outer await waits for the call on the main looper, the
        // inner one for the compression to finish.
        await await app.OnMain(() => compress.CompressImage(photo));
        await await app.OnMain(() => compress.CompressProfilePhoto(profile));

        // The photo ends at 400×400 even though the source is 4:3.
        using (var shrunk = SkiaSharp.SKBitmap.Decode(photo))
            Assert.Equal((400, 400), (shrunk.Width, shrunk.Height));
        // Each file must shrink to less than a quarter of its original length.
        Assert.True(new FileInfo(photo).Length < size / 4);
        // The profile thumbnail keeps the 4:3 ratio: 170 × 1200 / 1600 = 127.5, stored as 127.
        using (var thumb = SkiaSharp.SKBitmap.Decode(profile))
            Assert.Equal((170, 127), (thumb.Width, thumb.Height));
        Assert.True(new FileInfo(profile).Length < size / 4);
    }

    /// <summary>
    /// The phone's position is set through the OBVERIA_LOCATION variable, and the finally block
    /// puts back the earlier value (null clears it).
    /// </summary>
    [Fact]
    public async Task TheHeadsLocationServiceReportsWhereThePhoneIs()
    {
        var before = Environment.GetEnvironmentVariable("OBVERIA_LOCATION");
        // These are the coordinates the test expects to read back from the head.
        Environment.SetEnvironmentVariable("OBVERIA_LOCATION", "16.81234,96.15678");
        try
        {
            await using var app = await AppSession.SignedIn("emp01");
            var location = DependencyService.Get<ObveRia.Util.GeoLocation.ILocation>();
            // Captures the args of the locationObtained event, to check the event as well as the
            // returned list.
            ObveRia.Util.GeoLocation.ILocationEventArgs heard = null;
            location.locationObtained += (s, e) => heard = e;
            // As the check-in page does: it asks every two seconds until the fix comes.
            List<double> place = null;
            // Polls every 200 ms, for up to 20 s, until the list has at least two values and the
            // first is the expected latitude.
            for (var until = DateTime.UtcNow.AddSeconds(20); place == null || place.Count < 2 || place[0] != 16.81234; await Task.Delay(200))
            {
                // The timeout message includes the last list returned, or nothing if none came.
                if (DateTime.UtcNow > until) throw new TimeoutException("No fix: " + string.Join(",", place ?? new List<double>()));
                place = await await app.OnMain(() => location.ObtainMyLocation());
            }
            Assert.Equal(new[] { 16.81234, 96.15678 }, place);
            // If the event never fired, heard is still null and this line throws.
            Assert.Equal((16.81234, 96.15678), (heard.lat, heard.lng));
        }
        finally { Environment.SetEnvironmentVariable("OBVERIA_LOCATION", before); }
    }

    /// <summary>
    /// Checks what MainActivity registers, on a first start that stops at the language page with no
    /// sign-in, so nothing here depends on the shell.
    /// </summary>
    [Fact]
    public async Task TheHeadsServicesAndRenderersAreRegisteredOnceMainActivityHasStarted()
    {
        await using var app = await AppSession.FirstStart();
        await app.Page("SelectLanguage");
        Assert.IsType<IxtaRa.Services.CompressImageService>(DependencyService.Get<ObveRia.Services.ICompressImage>());
        Assert.IsType<IxtaRa.Services.DeviceInfoService>(DependencyService.Get<ObveRia.Services.IDeviceInfo>());
        Assert.IsType<IxtaRa.Services.LocalNotificationService>(DependencyService.Get<ObveRia.Services.LocalNotificationService.ILocalNotificationService>());
        Assert.IsType<IxtaRa.Util.GetMyLocation>(DependencyService.Get<ObveRia.Util.GeoLocation.ILocation>());
        Assert.IsType<IxtaRa.MyAndroidSupport>(DependencyService.Get<ObveRia.Util.MyAndroidSupport.IMyAndroidSupport>());
        Assert.IsType<ObveRia.Droid.ToastRenderer>(DependencyService.Get<ToastReal>());
        Assert.IsType<IxtaRa.Services.LocalizeService>(DependencyService.Get<ObveRia.Resources.ILocalize>());
        // Renderers are looked up in Xamarin.Forms' Registrar by the view type they handle.
        Assert.Equal(typeof(IxtaRa.Util.CustomMapRenderer), Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(typeof(ObveRia.Util.MapUtil.CustomMap)));
        Assert.Equal(typeof(ObveRia.Droid.Renderers.CustomPickerRenderer), Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(typeof(ObveRia.Util.CustomPicker)));
        Assert.Equal(typeof(IxtaRa.Renderers.TransitionNavigationPageRenderer), Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(typeof(NavigationPage)));
    }

    /// <summary>
    /// Posts a push and waits for the notification it shows. With tap true, it then taps that
    /// notification in the shade.
    /// </summary>
    static async Task<string> Push(AppSession app, string formName, string id, string body, bool tap = true)
    {
        // request_id and val both carry the id; form_name names the page to open.
        HostUser.PushMessages.Send(new Dictionary<string, string>
        {
            ["icon_url"] = AppSession.ServerUrl + "/icon.png", ["title_message"] = "ObveRia", ["body_message"] = body,
            ["form_name"] = formName, ["request_id"] = id, ["val"] = id,
        });
        // Waits for a line containing the body in this session's host log.
        var line = await app.Shown(body);
        if (!tap) return line;
        // The user taps the notification in the shade.
        var manager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);
        // Last picks the newest active notification with exactly this text, so an earlier one with
        // the same body is left alone.
        await Screen.OnMain(() => { manager.ActiveNotifications.Last(n => n.Text == body).Tap(); return true; });
        return line;
    }

    /// <summary>emp01's bell notifications in the server's store, newest first.</summary>
    static async Task<JToken> Bell() => JObject.Parse(await AppSession.Server("mobile/RetrieveNotificationData/RetrieveActiveNotificationData", "{\"limitRow\":1000}", "emp01"))["data"];


    /// <summary>
    /// Saturday becomes Monday after two steps, Sunday becomes Monday after one; weekdays are
    /// returned unchanged.
    /// </summary>
    static DateTime NextWeekday(DateTime d)
    {
        while (d.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday) d = d.AddDays(1);
        return d;
    }
}
