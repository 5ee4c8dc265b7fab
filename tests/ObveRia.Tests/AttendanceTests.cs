/*
 * End-to-end tests of an employee's own attendance screens. Each test signs in and walks the app
 * through taps and typing. It then compares what the pages hold, read on the main thread through
 * FindByName or reflection, with what the same server routes return to that user through Data.
 * Until polls a main-thread read until a predicate holds. Named, Prop and Rows reach controls,
 * properties and list items without referencing the page types. The GPS tests steer the phone's
 * position through the OBVERIA_LOCATION environment variable and clear it in finally, so later
 * tests start without it.
 */
using System.Collections;
using System.Reflection;
using Launcher;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

/// <summary>The employee's own attendance: dashboard and its drill-downs, calendar, history,
/// GPS check-in / out with the shift and the log, and attendance requests.</summary>
public class AttendanceTests
{
    const string AtTheOffice = "16.7984,96.1491";     // inside "Yangon Office" (200 m)
    /// <summary>
    /// Lies outside every office zone, so a check-in from here is refused.
    /// </summary>
    const string FarAway = "16.9000,96.3000";

    /// <summary>A control of a page, by x:Name or (pages built in code) by field.</summary>
    static object Named(object page, string name) =>
        (page as Element)?.FindByName(name) ?? page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(page);

    /// <summary>
    /// Reads a property by name and formats it culture-invariantly, so numbers use "." on any
    /// device culture. A missing property gives null, which Convert.ToString turns into an empty
    /// string.
    /// </summary>
    static string Prop(object item, string name) => Convert.ToString(item.GetType().GetProperty(name)?.GetValue(item), System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Accepts an ItemsView, a ListView or a Telerik RadListView. Any other control, or a null
    /// ItemsSource, gives an empty list, so counts read 0 while a page is still loading. ToList
    /// copies the items, so the result does not follow later changes to the source.
    /// </summary>
    static List<object> Rows(object list) => ((list switch
    {
        ItemsView i => i.ItemsSource,
        ListView l => l.ItemsSource,
        Telerik.XamarinForms.DataControls.RadListView r => r.ItemsSource,
        _ => null,
    }) ?? Array.Empty<object>()).Cast<object>().ToList();

    /// <summary>Waits until the read (on the main looper) gives what is wanted, and gives it.</summary>
    static async Task<T> Until<T>(AppSession app, Func<T> read, Func<T, bool> ok, int seconds = 20)
    {
        // The deadline is checked only after a failed read, so there is always at least one read,
        // even with seconds 0.
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            var value = await app.OnMain(read);
            if (ok(value)) return value;
            // The timeout message carries the last value read and a description of the whole
            // screen, for diagnosis.
            if (DateTime.UtcNow > until) throw new TimeoutException($"Still {value}; the screen shows {await app.OnMain(Screen.Describe)}");
            await Task.Delay(100);
        }
    }

    /// <summary>The server's answer to the user (its "data" where it has one).</summary>
    static async Task<JToken> Data(string route, JObject body, string user)
    {
        var reply = JToken.Parse(await AppSession.Server(route, body.ToString(), user));
        // Replies that wrap their result in "data" give that token; others, such as a bare array,
        // come back whole.
        return reply is JObject o && o["data"] != null ? o["data"] : reply;
    }

    /// <summary>
    /// The current month as yyyy-MM, the form that the history and rule routes take.
    /// </summary>
    static string ThisMonth => DateTime.Today.ToString("yyyy-MM");

    /// <summary>
    /// Reads a JSON value as a double so it compares directly with counts parsed from the tiles.
    /// </summary>
    static double Num(JToken t) => t.Value<double>();

    /// <summary>
    /// The dashboard's eight tiles and its rule list must equal the server's monthly history. The
    /// day card, stepped back to the last ordinary working day with both punches, must show that
    /// day's in and out times.
    /// </summary>
    [Fact]
    public async Task DashboardShowsTheMonthsCountersAndRulesAsTheServerCountsThem()
    {
        await using var app = await AppSession.SignedIn("emp01");
        var page = await app.Page("DashboardPage");
        // Waits until all 8 tiles are bound; fewer means the dashboard is still loading.
        var tiles = await Until(app, () => Rows(Named(page, "ItemsListView")), r => r.Count == 8);
        var rules = await app.OnMain(() => Rows(Named(page, "rulecollection")));
        var data = await Data("api/myattendance/GetAttendanceHistoryReportForDetail", new JObject { ["CurrentMonth"] = ThisMonth }, "emp01");

        // Maps each tile's label to its count, parsed invariantly; ToDictionary throws if two
        // tiles share a label.
        var counts = tiles.ToDictionary(t => Prop(t, "ShowName"), t => double.Parse(Prop(t, "ShowCount"), System.Globalization.CultureInfo.InvariantCulture));
        Assert.Equal(Num(data["AttendanceCount"]), counts["Attendance"]);
        Assert.Equal(Num(data["AbsentCount"]), counts["Absent"]);
        Assert.Equal(Num(data["LeaveCount"]), counts["Leave"]);
        Assert.Equal(Num(data["LateCount"]), counts["Late"]);
        Assert.Equal(Num(data["EarlyOutCount"]), counts["Early Out"]);
        Assert.Equal(Num(data["OffDayCount"]), counts["Off Day"]);
        Assert.Equal(Num(data["OverTimeCount"]), counts["Overtime"]);
        Assert.Equal(Num(data["AttendancePendingCount"]), counts["Pending"]);
        // Requires some attendance this month, so the equalities above are not all trivially zero
        // against zero.
        Assert.True(counts["Attendance"] > 0);
        // Rules are compared as ordered "FormulaName=AllowValueString" strings, so both their
        // order and their values must match.
        Assert.Equal(data["Rule"].Select(r => (string)r["FormulaName"] + "=" + (string)r["AllowValueString"]),
            rules.Select(r => Prop(r, "FormulaName") + "=" + Prop(r, "AllowValueString")));

        // The day card, stepped back to the last working day with both punches, shows them.
        var days = (JArray)data["objresponse"];
        // The last day with both punches that is neither an off day nor a holiday.
        var worked = days.Last(d => (string)d["InTime"] != "" && (string)d["OutTime"] != "" && Num(d["OffDay"]) == 0 && Num(d["Holidays"]) == 0);
        // The card starts on the list's last day and needs one move_left for each later day. With
        // worked at index 20 of 23 days, it taps twice.
        for (var i = days.IndexOf(worked); i < days.Count - 1; i++)
            await Screen.Tap("move_left.png");
        // Matches the card's layout: two spaces, the day number, then " ,".
        var card = await Until(app, Screen.Describe, s => s.Contains($"  {DateTime.Parse((string)worked["AttDate"]).Day} ,"));
        // The in and out times appear in h:mm format, each on its own line.
        Assert.Contains("  " + DateTime.Parse((string)worked["InTime"]).ToString("h:mm") + "\n", card);
        Assert.Contains("  " + DateTime.Parse((string)worked["OutTime"]).ToString("h:mm") + "\n", card);
    }

    [Fact]
    public async Task DashboardTilesAndRulesOpenTheirDays()
    {
        await using var app = await AppSession.SignedIn("emp01");
        var dashboard = await app.Page("DashboardPage");
        await Until(app, () => Rows(Named(dashboard, "ItemsListView")).Count, n => n == 8);
        // This route takes the month as MM-yyyy, unlike the yyyy-MM form of the others, and its
        // reply is a bare array.
        var days = (JArray)await Data("mobile/Dashboard/GetAttendanceDetail", new JObject { ["currentMonth"] = DateTime.Today.ToString("MM-yyyy") }, "emp01");
        // Both helpers reduce rows to comma-joined day numbers, so the server's days and the
        // listed days compare as one string, order included.
        string Dates(IEnumerable<JToken> rows) => string.Join(",", rows.Select(d => DateTime.Parse((string)d["CalculatedDate"]).Day));
        string Shown(List<object> rows) => string.Join(",", rows.Select(r => DateTime.Parse(Prop(r, "CalculatedDate")).Day));

        await Screen.Tap("Attendance");
        var attendance = await app.Page("frmAttendance");
        var rows = await Until(app, () => Rows(Named(attendance, "ListAttendance")), r => r.Count > 0);
        // The attendance list must hold exactly the days with AttendanceDay above 0.
        Assert.Equal(Dates(days.Where(d => Num(d["AttendanceDay"]) > 0)), Shown(rows));
        // Its menu's Earlyout opens the early-out report, as the overtime report's does.
        await Screen.Tap("add_new_rounted_blue.png");
        await Screen.Tap("MenuNewEarly.png");
        await app.Page("frmEarlyout");
        await Screen.Back();
        await app.Page("frmAttendance");
        await Screen.Back();
        await app.Page("DashboardPage");
        await Screen.Tap("Overtime");
        await app.Page("frmOverTime");
        await Screen.Tap("add_new_rounted_blue.png");
        await Screen.Tap("MenuNewEarly.png");
        await app.Page("frmEarlyout");
        await Screen.Back();
        await app.Page("frmOverTime");
        await Screen.Back();

        await app.Page("DashboardPage");
        await Screen.Tap("Off Day");
        var offDay = await app.Page("frmOffDay");
        rows = await Until(app, () => Rows(Named(offDay, "ListOffday")), r => r.Count > 0);
        // The off-day list must hold both off days and holidays.
        Assert.Equal(Dates(days.Where(d => Num(d["OffDay"]) > 0 || Num(d["Holidays"]) > 0)), Shown(rows));
        await Screen.Back();

        await app.Page("DashboardPage");
        await Screen.Tap("Late Minutes");
        var rule = await app.Page("frmRuleDeatil");
        // The rule's days for this month, as the server gives them for the Late Minutes formula.
        var ruleDays = (JArray)await Data("api/MyAttendance/GetDetailRuleResultList", new JObject { ["FormulaName"] = "Late Minutes", ["CustomDate"] = ThisMonth }, "emp01");
        rows = await Until(app, () => Rows(Named(rule, "ListRule")), r => r.Count > 0);
        Assert.Equal(Dates(ruleDays), Shown(rows));
        // Each day's AllowValue must match in order; the listed values are parsed invariantly.
        Assert.Equal(ruleDays.Select(r => Num(r["AllowValue"])), rows.Select(r => double.Parse(Prop(r, "AllowValue"), System.Globalization.CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// Selecting a day on the calendar must list that day's entry titles as the server records
    /// them: a late day, an absent day and an off day this month. An absent day last month must
    /// stay listed while it is read.
    /// </summary>
    [Fact]
    public async Task AttendanceCalendarShowsWhatEachDayWas()
    {
        await using var app = await AppSession.SignedIn("emp01");
        await app.More("Attendance Calendar");
        var page = await app.Page("frmAttendanceDetail");
        var calendar = (Telerik.XamarinForms.Input.RadCalendar)Named(page, "calendar");
        // Waits for appointments before selecting days; until they arrive, a selected day would
        // list nothing.
        await Until(app, () => calendar.AppointmentsSource?.Cast<object>().Count() ?? 0, n => n > 0);
        var days = (JArray)await Data("mobile/FrmAttendanceDetail/GetfrmAttendanceDetailList", new JObject { ["CurrentMonth"] = DateTime.Today.ToString("yyyy-MM-01") }, "emp01");

        // Typing a date into the calendar selects it; the helper returns the day's entry titles,
        // comma-joined.
        async Task<string> Select(JToken day)
        {
            await Screen.Type("calendar", (string)day["CalculatedDate"]);
            return string.Join(",", await app.OnMain(() => Rows(Named(page, "listView")).Select(r => Prop(r, "Title"))));
        }
        // A late day lists both a Late entry and an Attendance entry.
        var late = days.First(d => Num(d["Late"]) > 0);
        Assert.Contains("Late", await Select(late));
        Assert.Contains("Attendance", await Select(late));
        // An absent day lists only "Absent".
        Assert.Equal("Absent", await Select(days.First(d => Num(d["Absent"]) == 1)));
        Assert.Contains("Off Day", await Select(days.First(d => Num(d["OffDay"]) > 0)));  // a check-in made that day shows too

        // Last month: a chosen day's entries stay listed while the user reads them.
        var lastMonth = DateTime.Today.AddMonths(-1);
        var before = (JArray)await Data("mobile/FrmAttendanceDetail/GetfrmAttendanceDetailList", new JObject { ["CurrentMonth"] = lastMonth.ToString("yyyy-MM-01") }, "emp01");
        await Screen.Type("calendar", lastMonth.ToString("yyyy-MM"));
        // Waits until appointments dated in last month are present, showing that the calendar has
        // moved and reloaded.
        await Until(app, () => calendar.AppointmentsSource?.Cast<object>().Count(a => DateTime.Parse(Prop(a, "StartDate")).Month == lastMonth.Month) ?? 0, n => n > 0);
        var shown = await Select(before.First(d => Num(d["Absent"]) == 1));
        Assert.Equal("Absent", shown);
        // After 2.5 seconds the list is read again; it must be unchanged, so nothing running in
        // the background may clear the chosen day.
        await Task.Delay(2500);
        Assert.Equal(shown, string.Join(",", await app.OnMain(() => Rows(Named(page, "listView")).Select(r => Prop(r, "Title")))));
    }

    /// <summary>
    /// The history's labels must equal the server's counts for this month, and again after the
    /// filter picks last month. Each tile must open its days and come back to the same history
    /// page.
    /// </summary>
    [Fact]
    public async Task AttendanceHistoryCountsTheChosenMonth()
    {
        await using var app = await AppSession.SignedIn("emp01");
        await app.More("Attendance History");
        var page = await app.Page("frmAttendanceSummaryPage");
        async Task Matches(DateTime month)
        {
            var data = await Data("api/myattendance/GetAttendanceHistoryReportForDetail", new JObject { ["CurrentMonth"] = month.ToString("yyyy-MM") }, "emp01");
            // The three labels are joined as "a/b/c" and compared with the server's values in the
            // same form; for example "20/1/8".
            await Until(app, () => ((Label)Named(page, "lblAttendanceCount")).Text + "/" + ((Label)Named(page, "lblAbsentCount")).Text + "/" + ((Label)Named(page, "lblOffdayCount")).Text,
                s => s == $"{data["AttendanceCount"]}/{data["AbsentCount"]}/{data["OffDayCount"]}");
        }
        await Matches(DateTime.Today);

        // The filter picks last month.
        await Screen.Tap("filter.png");
        await app.Page("AttendanceSummaryFilterPopUpPage");
        var lastMonth = DateTime.Today.AddMonths(-1);
        await Screen.Type("pickdate", lastMonth.ToString("yyyy-MM-dd"));
        await Screen.Tap("FILTER");
        await app.Page("frmAttendanceSummaryPage");
        await Matches(lastMonth);

        // Each tile opens its days; Back comes back to the history.
        foreach (var (tile, days) in new[] { ("Attendance", "frmAttendance"), ("Late", "frmLate"), ("Leave", "frmLeave"), ("Off Day", "frmOffDay") })
        {
            await Screen.Tap(tile);
            await app.Page(days);
            await Task.Delay(500);  // the user reads the days (the page settles its stack meanwhile)
            await Screen.Back();
            // Back must return to the same page instance, not a fresh one.
            await app.Until(() => Screen.Top == page);
        }
    }

    /// <summary>
    /// Today's GPS log for the user; tests compare its count before and after their punches.
    /// </summary>
    static async Task<JArray> Punches(string user) =>
        (JArray)await Data("mobile/GpsLocation/RetrieveGPSLogs", new JObject { ["LogDate"] = DateTime.Today.ToString("yyyy-MM-dd") }, user);

    /// <summary>The check-in tab, once the page has the phone's new place (not the last fix an earlier page got).</summary>
    static async Task<Page> CheckInPage(AppSession app, string place)
    {
        // Set before tapping location, so the page takes its fix from the new place.
        Environment.SetEnvironmentVariable("OBVERIA_LOCATION", place);
        await Screen.Tap("location");
        var page = await app.Page("frmgeoAttendanceRequest");
        // Waits until lat equals the place's latitude, parsed invariantly; "16.7984,96.1491" gives
        // 16.7984.
        await Until(app, () => (double)Named(page, "lat"), lat => lat == double.Parse(place.Split(',')[0], System.Globalization.CultureInfo.InvariantCulture));
        return page;
    }

    /// <summary>Taps In or Out once the page shows the server's clock and has a GPS fix.</summary>
    static async Task Press(AppSession app, Page page, string button)
    {
        // _servertime holds a DateTime whose default has Year 1, so a later year means the
        // server's clock has arrived.
        await Until(app, () => ((DateTime)Named(page, "_servertime")).Year, year => year > 1);
        // Waits for the pressed button to be enabled before tapping it.
        await Until(app, () => ((Button)Named(page, button == "In" ? "btnInTime" : "btnOutTime")).IsEnabled, on => on);
        await Screen.Tap(button);
    }

    /// <summary>
    /// Checking in and out at the office stores both punches, tagged with the office, and the
    /// page's log lists them. A check-in from far away is refused, and no punch is added.
    /// </summary>
    [Fact]
    public async Task CheckInAndOutAtTheOfficeAreKeptAndAwayFromItRefused()
    {
        await using var app = await AppSession.SignedIn("emp01");
        try
        {
            // Counts the punches first so only those added by this test are compared.
            var before = (await Punches("emp01")).Count;
            var page = await CheckInPage(app, AtTheOffice);
            await Press(app, page, "In");
            await app.Shown("In time saved successfully");
            await Press(app, page, "Out");
            await app.Shown("Out time saved successfully");

            // Skip(before) takes the new punches, on the basis that they are appended after the
            // existing ones.
            var punches = (await Punches("emp01")).Skip(before).ToList();
            Assert.Equal(new[] { "Check In", "Check Out" }, punches.Select(p => (string)p["Type"]));
            Assert.All(punches, p => Assert.Equal("Yangon Office", (string)p["InOutType"]));
            // The page's log must list at least every punch of the day.
            await Until(app, () => Rows(((StackLayout)Named(page, "stkCheckInLog")).Children.OfType<ListView>().Single()).Count, n => n >= punches.Count + before);

            // Away from every office the check-in is refused and nothing is kept.
            Environment.SetEnvironmentVariable("OBVERIA_LOCATION", FarAway);
            // The page is still open, and its lat must follow the new location to 16.9 before In
            // is pressed.
            await Until(app, () => (double)Named(page, "lat"), lat => lat == 16.9);
            await Press(app, page, "In");
            await app.Shown("Predefined zone");
            // The count stays at before + 2, so the refused check-in stored nothing.
            Assert.Equal(before + 2, (await Punches("emp01")).Count);
        }
        finally { Environment.SetEnvironmentVariable("OBVERIA_LOCATION", null); }
    }

    /// <summary>
    /// A check-in made after picking Day Shift must store one punch with the label showing that
    /// shift. The log set to the 1st of the month must list exactly the server's punches for that
    /// day.
    /// </summary>
    [Fact]
    public async Task ThePickedShiftGoesWithTheCheckInAndTheLogShowsAChosenDay()
    {
        await using var app = await AppSession.SignedIn("emp02");
        try
        {
            var page = await CheckInPage(app, AtTheOffice);
            await Screen.Tap("Select_Shift");
            var shifts = await app.Page("frmSelectShift");
        await Until(app, () => Rows(Named(shifts, "ShitList")).Count, n => n > 0);
            HostUser.UserAnswers.Queue(true);   // a shift other than the last check-in's: go on
            await Screen.Tap("Day Shift");
            await app.Page("frmgeoAttendanceRequest");
            Assert.Equal("Day Shift", await app.OnMain(() => ((Label)Named(page, "lblSelectedShift")).Text));
            var before = (await Punches("emp02")).Count;
            await Press(app, page, "In");
            await app.Shown("In time saved successfully");
            // Exactly one punch is added.
            Assert.Equal(before + 1, (await Punches("emp02")).Count);

            // The log of another day: the seeded punches of the 1st.
            var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            await Screen.Tap("arrow_up.png");   // the log slides up
            await Until(app, () => ((StackLayout)Named(page, "stkCheckInLog")).IsVisible, v => v);
            await Screen.Type("selected_date", first.ToString("yyyy-MM-dd"));
            var list = await app.OnMain(() => ((StackLayout)Named(page, "stkCheckInLog")).Children.OfType<ListView>().Single());
            var seeded = (JArray)await Data("mobile/GpsLocation/RetrieveGPSLogs", new JObject { ["LogDate"] = first.ToString("yyyy-MM-dd") }, "emp02");
            // Waits until the list holds as many rows as the server's log, each dated the 1st;
            // stale rows from today fail the date check.
            var shown = await Until(app, () => Rows(list), r => r.Count == seeded.Count && r.All(x => DateTime.Parse(Prop(x, "CheckInDate")).Date == first));
            Assert.Equal(seeded.Select(s => (string)s["CheckInTime"]), shown.Select(r => Prop(r, "CheckInTime")));
        }
        finally { Environment.SetEnvironmentVariable("OBVERIA_LOCATION", null); }
    }

    /// <summary>
    /// Body for a user's own attendance requests: page 1, up to 100 rows, every status. It is
    /// shared by the tests and only read, since Data serialises it.
    /// </summary>
    static readonly JObject Mine = new() { ["RType"] = "0", ["pageNumber"] = 1, ["pageSize"] = 100, ["Status"] = "All", ["Filter"] = "" };

    /// <summary>A recent day the user has no in-time request for.</summary>
    static async Task<DateTime> FreeDay(string user)
    {
        // The dates of the user's type-0 requests, kept as a set of days.
        var taken = (await Data("api/AttendanceRequest/GetAttendanceRequestList", Mine, user)).Where(r => (int)r["AttendanceType"] == 0).Select(r => DateTime.Parse((string)r["AttendanceFromDate"]).Date).ToHashSet();
        // Searches from yesterday back 28 days for the first date without such a request; First
        // throws if all 28 are taken.
        return Enumerable.Range(1, 28).Select(d => DateTime.Today.AddDays(-d)).First(d => !taken.Contains(d));
    }

    /// <summary>The Requested tab's attendance list, and its + button tapped.</summary>
    static async Task<Page> NewRequest(AppSession app)
    {
        await Screen.Tap("requested");
        var list = await app.Page("frmAttendanceRequests");
        await Screen.Tap("add_new_rounted_blue.png");
        return list;
    }

    /// <summary>
    /// A request filed from the form is stored as pending with the typed time, can be edited from
    /// its row, and is removed after a confirmed delete; each step is checked on the server.
    /// </summary>
    [Fact]
    public async Task AttendanceRequestIsSubmittedEditedAndDeleted()
    {
        await using var app = await AppSession.SignedIn("emp02");
        var day = await FreeDay("emp02");

        var list = await NewRequest(app);
        await app.Page("AttendanceRequestPage");
        await Screen.Type("dtpFrom", day.ToString("yyyy-MM-dd"));
        await Task.Delay(500);
        await Screen.Type("ShiftTime", "08:55");
        await Screen.Type("txtReason", "forgot to punch in");
        await Screen.Tap("saveIcon");
        await app.Page("StatusPopUpPage");
        await Screen.Tap("OK");
        await app.Page("frmAttendanceRequests");

        // Matches on the reason's start, so the same request is still found after its reason is
        // extended. It returns null when no row matches, which is how the deletion is checked.
        JToken Stored(JToken all) => all.FirstOrDefault(r => r["Reason"]?.ToString() is string s && s.StartsWith("forgot to punch in") && DateTime.Parse((string)r["AttendanceFromDate"]).Date == day);
        var saved = Stored(await Data("api/AttendanceRequest/GetAttendanceRequestList", Mine, "emp02"));
        Assert.NotNull(saved);
        Assert.Equal(0, (int)saved["AttendanceType"]);
        // The typed 08:55 is stored as "08:55 AM".
        Assert.Equal("08:55 AM", (string)saved["RequestFrom"]);
        Assert.Equal("Pending", (string)saved["Status"]);

        // Listed under Pending; a tap opens it to edit.
        await Until(app, () => Rows(Named(list, "ListViewAttendanceRequest")).Count(r => Prop(r, "AttendanceRequestIDval") == (string)saved["AttendanceRequestIDval"]), n => n == 1);
        await Screen.Tap((string)saved["AttendanceRequestIDval"]);
        var edit = await app.Page("AttendanceRequestPage");
        // Their own request: no row for an employee it was made on behalf of.
        Assert.False(await app.OnMain(() => ((View)Named(edit, "stkEmployeeName")).IsVisible));
        await Screen.Type("txtReason", "forgot to punch in, badge left at home");
        await Screen.Tap("editIcon");
        await app.Shown("Updated successfully");
        await app.Page("frmAttendanceRequests");
        Assert.Equal("forgot to punch in, badge left at home", (string)Stored(await Data("api/AttendanceRequest/GetAttendanceRequestList", Mine, "emp02"))["Reason"]);

        // Deleted after the user confirms.
        await Until(app, () => Rows(Named(list, "ListViewAttendanceRequest")).Count(r => Prop(r, "AttendanceRequestIDval") == (string)saved["AttendanceRequestIDval"]), n => n == 1);
        await Screen.Tap((string)saved["AttendanceRequestIDval"]);
        await app.Page("AttendanceRequestPage");
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("deleteIcon");
        await app.Shown("Deleted successfully");
        await app.Page("frmAttendanceRequests");
        // A null result shows the request is gone from the server.
        Assert.Null(Stored(await Data("api/AttendanceRequest/GetAttendanceRequestList", Mine, "emp02")));
    }

    /// <summary>
    /// For a company whose settings make the reason mandatory, saving without a reason shows an
    /// alert and stores nothing. Once a reason is typed, the same form saves and the request is
    /// listed once.
    /// </summary>
    [Fact]
    public async Task ACompanyThatNeedsAReasonRefusesAnAttendanceRequestWithoutOne()
    {
        // gld01 of the company "gold" (ReasonMandatory "1").
        await using var app = await AppSession.SignedIn("gld01", "gold");
        var list = await NewRequest(app);
        await app.Page("AttendanceRequestPage");
        await Screen.Type("ShiftTime", "08:50");
        await Screen.Tap("saveIcon");
        // The refused save keeps the form open, so the reason can be typed on the same page.
        await app.Shown("[alert] Attendance Request: Please fill in the reason.");
        await Screen.Type("txtReason", "Gate reader down");
        await Screen.Tap("saveIcon");
        await app.Page("StatusPopUpPage");
        await Screen.Tap("OK");
        await Until(app, () => Rows(Named(list, "ListViewAttendanceRequest")).Count(r => Prop(r, "Reason") == "Gate reader down"), n => n == 1);
    }

    /// <summary>
    /// A supervisor files for a team member, choosing the employee by typed name and one of that
    /// employee's shifts. The stored request must carry the day and the shift.
    /// </summary>
    [Fact]
    public async Task ASupervisorRequestsAttendanceOnBehalfOfATeamMemberWithTheirShift()
    {
        await using var app = await AppSession.SignedIn("sup01");
        // The free day is found among emp01's requests, since the request is filed for emp01.
        var day = await FreeDay("emp01");
        await NewRequest(app);
        var form = await app.Page("AttendanceRequestPage");
        // Waits for the checkbox's row to be visible before tapping it.
        await app.Until(() => ((View)Named(form, "supervisorCheck")).Parent is View row && row.IsVisible);
        await Screen.Tap("supervisorCheck");
        await Screen.Type("dtpFrom", day.ToString("yyyy-MM-dd"));

        // The employee box offers the team members the typed name matches; one is picked.
        await Screen.Type("EmployeeListView", "Aung");
        await app.Until(() => Screen.Describe().Contains("Aung Min"));
        await Screen.Tap("Aung Min");

        // Their shift is picked among theirs.
        await Screen.Tap("Select_Shift");
        var shifts = await app.Page("frmSelectShift");
        await app.Until(() => Rows(Named(shifts, "ShitList")).Count > 0);
        await Screen.Tap("Night Shift");
        await app.Page("AttendanceRequestPage");
        Assert.Equal("Night Shift", await app.OnMain(() => ((Label)Named(form, "lblSelectedShift")).Text));

        await Screen.Type("txtReason", "On behalf: badge reader down");
        await Screen.Tap("saveIcon");
        await app.Page("StatusPopUpPage");
        await Screen.Tap("OK");
        // Read from emp01's list; Single throws if the reason occurs more than once.
        var saved = (await Data("api/AttendanceRequest/GetAttendanceRequestList", Mine, "emp01")).Single(r => (string)r["Reason"] == "On behalf: badge reader down");
        Assert.Equal(day, DateTime.Parse((string)saved["AttendanceFromDate"]).Date);
        Assert.Equal("Night Shift", (string)saved["ShiftName"]);
    }
}
