/*
 * Exercises the More menu's information and settings pages end to end. Each test signs in a seeded
 * user through AppSession, taps through pages by name, and checks two things: what the page shows
 * or binds, read on the main looper, and what the HR server stored, read through AppSession.Server
 * with a user's own token. The helpers read the announcement view model's titles (Titles), a
 * page's private notification list by reflection (Listed), the head's alarm manager (Alarms) and
 * the data arrays of server replies. The server store is shared by the whole run, so the reminder
 * and language tests put their server rows back.
 */
using System.Reflection;
using Launcher;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

/// <summary>Information and settings and the More menu: announcements, the bell's
/// notifications, check-in reminders, theme / language / local settings, the KPI portal, terms,
/// help and the local check-in log.</summary>
public class InfoTests
{
    /// <summary>
    /// Visits every entry of sup01's More menu in turn and checks the page type each one opens.
    /// </summary>
    [Fact]
    public async Task EveryMoreMenuEntryOpensItsPage()
    {
        // Only a supervisor's menu holds every entry (Tasks Report, ClaimApprove); opening pages changes no data.
        await using var app = await AppSession.SignedIn("sup01");
        await Screen.Tap("more");
        await app.Page("frmMoreMenu");
        // Describe gives the screen as text, so entries can be checked by their labels.
        var shown = await app.OnMain(() => Screen.Describe());
        Assert.Contains("Logout", shown);
        // sup01's menu must not show these two entries.
        Assert.DoesNotContain("Leave Request", shown);
        Assert.DoesNotContain("Supervisor Dashboard", shown);
        // Maps each menu label to the type name of the page it must open.
        var pages = new Dictionary<string, string>
        {
            ["Change Password"] = "frmEmployeeChangePassword", ["Setting"] = "Setting", ["Payslip"] = "PayslipListPage",
            ["Attendance Calendar"] = "frmAttendanceDetail", ["Attendance History"] = "frmAttendanceSummaryPage",
            ["People Directory"] = "Peopledirectorypage", ["Tasks Assign"] = "VisitCheckInOutPage", ["Tasks Report"] = "frmVisitEmpList",
            ["Duty Roster"] = "frmDutyRosterTabPage", ["Announcement"] = "AnnouncementListPage", ["Logs"] = "CheckInOutLogPage",
            ["Terms and Conditions"] = "TermsandConditionsPage", ["Alarm"] = "AlarmListPage", ["Help"] = "frmHelp",
            ["DutySwap Request"] = "frmDutySwapRequestList", ["DutySwap Approve"] = "frmDutySwapApprove", ["DutySwapped List"] = "DutySwappedList",
            ["ClaimRequest"] = "frmClaimRequests", ["ClaimApprove"] = "frmClaimApprove", ["Appraisal Assignment List"] = "KPIPage",
        };
        // After each page, Back and the wait for frmMoreMenu make sure the next More tap lands on
        // the menu and not on the page just left.
        foreach (var (entry, page) in pages)
        {
            await app.More(entry);
            await app.Page(page);
            await Screen.Back();
            await app.Page("frmMoreMenu");
        }
    }

    [Fact]
    public async Task AnnouncementIsListedByPeriodOpenedMarkedSeenAndSaved()
    {
        // The seen count is read before emp01 opens the post. Opening it must raise the count by
        // exactly one.
        var before = (int)JObject.Parse(await AppSession.Server("api/Announcement/GetDetailByAnnounceID", "{\"AnnouncementID\":2}", "sup01"))["data"]["IsSeen"];
        await using var app = await AppSession.SignedIn("emp01");
        await app.More("Announcement");
        var list = await app.Page("AnnouncementListPage");
        // The list opens on the current month, which must hold only "Holiday schedule".
        await Titles(app, list, "Holiday schedule");

        await Screen.Tap("Holiday schedule");
        var detail = await app.Page("AnnouncementDetail");
        // The detail page fills its title after it appears, so the test polls for it.
        await app.Until(() => ((Label)detail.FindByName("announcement_title")).Text == "Holiday schedule");
        var seen = JObject.Parse(await AppSession.Server("api/Announcement/GetDetailByAnnounceID", "{\"AnnouncementID\":2}", "emp01"))["data"];
        Assert.Equal(before + 1, (int)seen["IsSeen"]);
        // Opening a post must not save it.
        Assert.False((bool)seen["IsSave"]);

        await Screen.Tap("save_posts");
        // Waits until the main looper is idle, so the tap has been handled before the server is
        // read.
        await app.OnMain(() => true);
        Assert.True((bool)JObject.Parse(await AppSession.Server("api/Announcement/GetDetailByAnnounceID", "{\"AnnouncementID\":2}", "emp01"))["data"]["IsSave"]);
        // A second tap unsaves it, a third saves it again.
        await Screen.Tap("save_posts");
        await app.OnMain(() => true);
        Assert.False((bool)JObject.Parse(await AppSession.Server("api/Announcement/GetDetailByAnnounceID", "{\"AnnouncementID\":2}", "emp01"))["data"]["IsSave"]);
        await Screen.Tap("save_posts");
        await app.OnMain(() => true);
        Assert.True((bool)JObject.Parse(await AppSession.Server("api/Announcement/GetDetailByAnnounceID", "{\"AnnouncementID\":2}", "emp01"))["data"]["IsSave"]);

        // The period filter: last month lists the older post, Saved Posts only the one saved.
        await Screen.Back();
        await app.Page("AnnouncementListPage");
        // The filter button's label is the current filter's name; tapping it opens the filter
        // popup.
        await Screen.Tap("By This Month");
        await app.Page("AnnouncementFilterPopupPage");
        await Screen.Tap("By Last Month");
        await app.Page("AnnouncementListPage");
        // Last month's period must list only "Year-end party".
        await Titles(app, list, "Year-end party");
        await Screen.Tap("By Last Month");
        await app.Page("AnnouncementFilterPopupPage");
        // The filter button now reads "By Last Month"; Saved Posts must list only the post saved
        // above.
        await Screen.Tap("Saved Posts");
        await app.Page("AnnouncementListPage");
        await Titles(app, list, "Holiday schedule");
    }

    /// <summary>Waits until the list, loaded, shows just these titles.</summary>
    static Task Titles(AppSession app, Page list, params string[] titles)
    {
        // The list page's binding context is the announcement view model, which is read directly.
        var model = (ObveRia.ViewModels.AnnouncementViewModel.AnnouncementViewModel)list.BindingContext;
        // Passes only once loading has ended and the titles match exactly, in order, with nothing
        // extra.
        return app.Until(() => !model.BusyLoading && model.AnnouncementListSource.Select(a => a.Title).SequenceEqual(titles));
    }

    /// <summary>
    /// The notification is created through the server, then opened and deleted in the app.
    /// </summary>
    [Fact]
    public async Task BellListsTheServersNotificationsOpensOneAndDeletesIt()
    {
        // emp02's out-time request, rejected by the supervisor (no punch is made), gives emp02 a notification.
        var reason = "reviewed " + Guid.NewGuid().ToString("N")[..8];
        // The attendance request is dated two days ago and carries a unique reason, so it can be
        // found again.
        await AppSession.Server("api/AttendanceRequest/SaveAttendanceRequest",
            new JObject { ["AttendanceFromDate"] = DateTime.Today.AddDays(-2), ["AttendanceType"] = 1, ["RequestFrom"] = "18:05:00", ["Reason"] = reason }.ToString(), "emp02");
        var requests = JObject.Parse(await AppSession.Server("api/AttendanceRequest/GetAttendanceRequestList", "{\"pageNumber\":1,\"pageSize\":100}", "emp02"))["data"];
        var requestId = (string)requests.First(r => (string)r["Reason"] == reason)["AttendanceRequestIDval"];
        // The approval call's data must be "1" before the test goes on.
        Assert.Equal("1", (string)JObject.Parse(await AppSession.Server("api/AttendanceApprove/SaveAttendanceApprove",
            new JObject { ["AttendanceRequestIDval"] = requestId, ["IsApprove"] = 0, ["ApproveReason"] = "reviewed" }.ToString(), "sup01"))["data"]);
        // Finds the notification whose IDVal is the request id, among the first 30 of emp02's
        // active notifications.
        var noti = Notifications(await AppSession.Server("mobile/RetrieveNotificationData/RetrieveActiveNotificationData", "{\"Cur_Row\":1,\"limitRow\":30}", "emp02"))
            .First(n => (string)n["IDVal"] == requestId);
        // The message text is how the test taps the notification and finds it in the list.
        var message = (string)noti["Message"];

        await using var app = await AppSession.SignedIn("emp02");
        await app.More("Setting");
        await app.Page("Setting");
        // notiImg on the Setting page opens the bell.
        await Screen.Tap("notiImg");
        var page = await app.Page("frmNotification");
        await app.Until(() => Listed(page, message));

        // A tap marks it read and opens the request it is about.
        await Screen.Tap(message);
        await app.Page("AttendanceRequestPage");
        // Once opened, the same notification, found by ID, must show Isoff true on the server.
        Assert.True((bool)Notifications(await AppSession.Server("mobile/RetrieveNotificationData/RetrieveActiveNotificationData", "{\"Cur_Row\":1,\"limitRow\":30}", "emp02"))
            .First(n => (string)n["ID"] == (string)noti["ID"])["Isoff"]);

        // Swiped aside, its Delete removes it on the server and from the list.
        await Screen.Back();
        await app.Page("frmNotification");
        // BusyLoading is read by reflection because the binding context's type is not named here.
        // The test waits for the reload to end, with the message still listed, before swiping.
        await app.Until(() => !(bool)page.BindingContext.GetType().GetProperty("BusyLoading").GetValue(page.BindingContext) && Listed(page, message));
        // Swiping the row reveals its Delete action, which is then tapped.
        await Screen.Swipe(message, "Delete");
        // The app reports the deletion in an alert, seen in the host log.
        await app.Shown("[alert]");
        Assert.DoesNotContain(Notifications(await AppSession.Server("mobile/RetrieveNotificationData/RetrieveActiveNotificationData", "{\"Cur_Row\":1,\"limitRow\":30}", "emp02")),
            n => (string)n["ID"] == (string)noti["ID"]);
        // The row must also leave the page's list.
        await app.Until(() => !Listed(page, message));
    }

    /// <summary>
    /// Reads the page's non-public ListViewNotification field and compares each item's Message
    /// property by reflection. A renamed field or property makes this throw.
    /// </summary>
    static bool Listed(Page page, string message) =>
        ((Telerik.XamarinForms.DataControls.RadListView)page.GetType().GetField("ListViewNotification", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page))
            .ItemsSource.Cast<object>().Any(i => (string)i.GetType().GetProperty("Message").GetValue(i) == message);

    /// <summary>
    /// The array under "data" in a server reply.
    /// </summary>
    static JArray Notifications(string reply) => (JArray)JObject.Parse(reply)["data"];

    /// <summary>
    /// Saves a reminder, changes its time and deletes it, checking the server and the head's alarm
    /// manager at each step.
    /// </summary>
    [Fact]
    public async Task ReminderIsSavedScheduledEditedAndDeleted()
    {
        await using var app = await AppSession.SignedIn("emp01");
        await app.More("Alarm");
        await app.Page("AlarmListPage");
        await Screen.Tap("add_new_rounted_blue.png");
        await app.Page("AlarmPage");
        await Screen.Type("NotifyTimePicker", "07:45");
        await Screen.Tap("saveIcon");
        // Waits for the app's confirmation text as it appears in the host log.
        await app.Shown("Reminder Save Sucessfully");
        await app.Page("AlarmListPage");
        // Single needs emp01 to have no other alarm on the server, which is why the reminder test
        // above deletes its own.
        var saved = Assert.Single(ServerAlarms(await AppSession.Server("api/Alarm/GetAlarmList", "{\"pageNumber\":1,\"pageSize\":100}", "emp01")));
        // The time is stored as 12-hour text with AM/PM.
        Assert.Equal("07:45 AM", (string)saved["notifytime"]);
        Assert.Equal(0, (int)saved["alarmtype"]);
        // Scheduled on the head's alarm manager (an earlier test's reminder may share its slot).
        await app.Until(() => Alarms.Pending > 0);
        var scheduled = await app.OnMain(() => Alarms.Pending);

        // The list row is tapped by the time it shows.
        await Screen.Tap("07:45 AM");
        await app.Page("AlarmPage");
        await Screen.Type("NotifyTimePicker", "08:15");
        await Screen.Tap("editIcon");
        await app.Shown("Reminder Update Sucessfully");
        await app.Page("AlarmListPage");
        Assert.Equal("08:15 AM", (string)Assert.Single(ServerAlarms(await AppSession.Server("api/Alarm/GetAlarmList", "{\"pageNumber\":1,\"pageSize\":100}", "emp01")))["notifytime"]);

        await Screen.Tap("08:15 AM");
        await app.Page("AlarmPage");
        // Answers yes ahead of time to the delete confirmation the tap raises.
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("deleteIcon");
        await app.Shown("Reminder Delete Sucessfully");
        await app.Page("AlarmListPage");
        Assert.Empty(ServerAlarms(await AppSession.Server("api/Alarm/GetAlarmList", "{\"pageNumber\":1,\"pageSize\":100}", "emp01")));
        await app.Until(() => Screen.Describe().Contains("You have no reminder"));
        // Deleting must cancel the schedule, leaving fewer pending alarms than were recorded.
        await app.Until(() => Alarms.Pending < scheduled);
    }

    static Android.App.AlarmManager Alarms => (Android.App.AlarmManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.AlarmService);

    /// <summary>
    /// The array under "data" in a server reply.
    /// </summary>
    static JArray ServerAlarms(string reply) => (JArray)JObject.Parse(reply)["data"];

    /// <summary>
    /// Checks that the theme, the GPS setting and the language survive a restart. The finally block
    /// resets emp01's language on the server, so later tests start in English.
    /// </summary>
    [Fact]
    public async Task ThemeLanguageAndLocalSettingsAreKept()
    {
        await using var app = await AppSession.SignedIn("emp01");
        try
        {
            await Screen.Tap("more");
            await app.Page("frmMoreMenu");
            await Screen.Tap("switchTheme");
            // Single fails if any dictionary besides the dark theme is merged.
            Assert.True(await app.OnMain(() => ObveRia.App.isDarkMode && Application.Current.Resources.MergedDictionaries.Single() is ObveRia.Themes.DarkTheme));
            await app.More("Setting");
            await app.Page("Setting");
            // Toggles the Setting page's UseXamarinGPS switch, whose state is checked after the
            // restart.
            await Screen.Tap("UseXamarinGPS");

            // Both are kept: the next start is dark and the setting still on.
            await using var again = await app.Restart();
            // The restart reuses the same data folder, so the app goes straight to the dashboard,
            // still signed in.
            await again.Page("DashboardPage");
            Assert.True(await again.OnMain(() => ObveRia.App.isDarkMode && Application.Current.Resources.MergedDictionaries.Single() is ObveRia.Themes.DarkTheme));
            await again.More("Setting");
            var setting = await again.Page("Setting");
            Assert.True(await again.OnMain(() => ((Switch)setting.FindByName("UseXamarinGPS")).IsToggled));

            // Language: the server keeps it and the app restarts its shell in it.
            await Screen.Tap("language_small.png");
            await again.Page("LanguagePage");
            await Screen.Tap("Myanmar");
            await again.Page("DashboardPage");
            // Choosing Myanmar restarts the shell with the culture named "my".
            Assert.Equal("my", await again.OnMain(() => Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo.Name));
            // The server's LanguageStatus for emp01 becomes 1 with Myanmar, and 0 again with
            // English below.
            Assert.Equal(1, (int)JObject.Parse(await AppSession.Server("mobile/AuthenticationTest/AuthenticateToken", null, "emp01"))["data"]["LanguageStatus"]);
            await again.More("Setting");
            await again.Page("Setting");
            await Screen.Tap("language_small.png");
            await again.Page("LanguagePage");
            await Screen.Tap("English");
            await again.Page("DashboardPage");
            Assert.Equal("en", await again.OnMain(() => Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo.Name));
            Assert.Equal(0, (int)JObject.Parse(await AppSession.Server("mobile/AuthenticationTest/AuthenticateToken", null, "emp01"))["data"]["LanguageStatus"]);

            await Screen.Tap("more");
            await again.Page("frmMoreMenu");
            await Screen.Tap("switchTheme");
            // Preferences.Get defaults to true here, so the check passes only if "IsDarkMode" is
            // stored as false and the flag is off too.
            Assert.False(await again.OnMain(() => ObveRia.App.isDarkMode || Xamarin.Essentials.Preferences.Get("IsDarkMode", true)));
        }
        finally
        {
            // Runs even if an assertion failed, resetting the language through the server.
            await AppSession.Server("api/EmployeeAdditionalInformation/ChangeLanguageStatus", "{\"LanguageStatus\":0}", "emp01");
        }
    }

    /// <summary>
    /// The KPI page shows the portal in a web view, and the search bar rewrites its URL.
    /// </summary>
    [Fact]
    public async Task AppraisalListOpensThePortalWithTheDepartments()
    {
        await using var app = await AppSession.SignedIn("emp01");
        await app.More("Appraisal Assignment List");
        var page = await app.Page("KPIPage");
        // The web view's source must be this exact URL before any search.
        Assert.Equal("https://app.hrportal.example/demo#/kpi-assignment-list",
            await app.OnMain(() => ((UrlWebViewSource)((WebView)page.FindByName("kpiWebview")).Source).Url));

        // A search narrows the portal's list to the employee or assignment typed.
        await Screen.Type("searchbar", "Aung");
        // The typed text fills both the employee and the assignment parameters; department and the
        // dates stay empty.
        await app.Until(() => ((UrlWebViewSource)((WebView)page.FindByName("kpiWebview")).Source).Url
            == "https://app.hr-portal.example/demo#/kpi-assignment-list?employee=Aung&assignment=Aung&department=&startDate=&endDate=");
    }

    /// <summary>
    /// Terms and Help are checked by what they show, and the check-in log by the line an Out tap
    /// writes to it.
    /// </summary>
    [Fact]
    public async Task TermsHelpAndTheCheckInLogShowTheirContent()
    {
        await using var app = await AppSession.SignedIn("emp02");
        await app.More("Terms and Conditions");
        var terms = await app.Page("TermsandConditionsPage");
        // The terms page loads this exact URL.
        Assert.Equal("https://app.timesheet.example/#/login/terms-and-condition",
            await app.OnMain(() => ((UrlWebViewSource)((WebView)terms.FindByName("termsandcondtions_body_webview")).Source).Url));
        // Returns to the More menu before the next More call.
        await Screen.Back();

        await app.More("Help");
        await app.Page("frmHelp");
        // Opening a help entry shows a slide titled with the entry's name.
        await Screen.Tap("Profile");
        var slide = await app.Page("frmHelpSlide");
        Assert.Equal("Profile", await app.OnMain(() => ((Label)slide.FindByName("help_menu_name")).Text));
        await Screen.Back();
        await app.Page("frmHelp");
        // The second Back leaves the menu, so the location tab can be tapped.
        await Screen.Back();

        // A tap on Out is written to the month's local log, which Logs shows.
        await Screen.Tap("location");
        // The location tab opens the geo attendance page, where the Out button is.
        await app.Page("frmgeoAttendanceRequest");
        // The tap alone writes the log line; the test checks no check-out on the server.
        await Screen.Tap("btnOutTime");
        await app.More("Logs");
        var logs = await app.Page("CheckInOutLogPage");
        var text = await app.OnMain(() => ((Label)logs.FindByName("lblLogs")).Text);
        const string tapped = " Click Check Out button";
        // Each log line is a timestamp followed by the tapped text. Lines ending in that text have
        // it cut off and the rest parsed as a time, which must be less than a minute old. The &&
        // means lines without that ending are never parsed.
        Assert.Contains(text.Split('\n'), l => l.EndsWith(tapped) && DateTime.Now - DateTime.Parse(l[..^tapped.Length]) < TimeSpan.FromMinutes(1));
        // The log is kept in the app's own files, as on a phone.
        Assert.Contains(tapped, File.ReadAllText(Path.Combine(app.DataFolder, "files", "EventLog", "ObveRiaCheckInOutLog" + DateTime.Now.ToString("yyyMMM") + ".txt")));
    }
}
