/*
 * End-to-end tests of the supervisor's approval screens. Each test first files requests directly
 * against the server as an employee through AppSession.Server, then signs in as sup01 and drives
 * the app with taps, long presses, swipes and typing. Afterwards it reads the employee's own list
 * back from the server to confirm the decision was stored. FileForEmp01 tries the days of the
 * current month in turn until the server accepts a filing. Emp01Sees picks the single matching row
 * out of a list reply, and TapWhenShown retries a touch while a page loads. Confirmation prompts
 * are answered in advance by queuing true on HostUser.UserAnswers before the tap that raises them.
 */
using Launcher;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

/// <summary>The supervisor's jobs: sup01 approves or rejects the requests emp01 filed on the HR server.</summary>
public class ApprovalTests
{
    /// <summary>Files emp01's (or another's) request on the first day of this month the server takes it (the store is shared by the run).</summary>
    static async Task<DateTime> FileForEmp01(string route, Func<DateTime, JObject> body, string savedText, string user = "emp01")
    {
        // Starts on the 1st of the current month; the loop ends once AddDays rolls into the next
        // month, so at most that month's 28 to 31 days are tried.
        var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        for (var day = first; day.Month == first.Month; day = day.AddDays(1))
            if ((await AppSession.Server(route, body(day).ToString(), user)).Contains(savedText)) return day;
        // Reached only when no day of the month was accepted; the route in the message shows which
        // filing failed.
        throw new InvalidOperationException($"{route}: no free day this month");
    }

    /// <summary>emp01's (or another's) own row of a request, as the server lists it to them.</summary>
    static async Task<JObject> Emp01Sees(string route, string body, string field, string value, string user = "emp01")
    {
        var reply = await AppSession.Server(route, body, user);
        // The reply's "data" must be an array of objects. SingleOrDefault throws if two rows share
        // the value, so a reason or remark must be unique among that user's rows. With no match,
        // the raw reply becomes the exception message.
        return JObject.Parse(reply)["data"].Children<JObject>().SingleOrDefault(r => (string)r[field] == value) ?? throw new InvalidOperationException(reply);
    }

    /// <summary>Taps (or otherwise touches) a row or button once the page, loading in the background, shows it.</summary>
    static async Task TapWhenShown(string text, Func<string, Task> touch = null)
    {
        // A plain tap by default; callers pass Screen.Hold for a long press or a lambda that
        // swipes.
        touch ??= Screen.Tap;
        // Retries every 100 ms for up to 20 seconds. An InvalidOperationException from the touch
        // is swallowed only while time remains; after the deadline the filter is false and it
        // propagates, failing the test. Other exception types escape at once.
        for (var until = DateTime.UtcNow.AddSeconds(20); ; await Task.Delay(100))
            try { await touch(text); return; }
            catch (InvalidOperationException) when (DateTime.UtcNow < until) { }
    }

    /// <summary>
    /// Two pending requests are filed for emp01: type 0 with a requested time, and type 3 without
    /// one. On the detail page, one is approved with a remark and the other rejected, and both
    /// outcomes are then checked from emp01's side.
    /// </summary>
    [Fact]
    public async Task SupervisorApprovesOneAttendanceRequestAndRejectsAnotherOnTheDetailPage()
    {
        await FileForEmp01("api/AttendanceRequest/SaveAttendanceRequest",
            d => new JObject { ["AttendanceFromDate"] = d, ["AttendanceType"] = 0, ["RequestFrom"] = "08:55:00", ["Reason"] = "forgot to punch in" }, "true");
        await FileForEmp01("api/AttendanceRequest/SaveAttendanceRequest",
            d => new JObject { ["AttendanceFromDate"] = d, ["AttendanceType"] = 3, ["Reason"] = "on duty" }, "true");

        // await using disposes the session when the test ends, after every assertion has run.
        await using var app = await AppSession.SignedIn("sup01");
        await Screen.Tap("approved");
        await app.Page("frmAttendanceApprove");
        await TapWhenShown("forgot to punch in");
        var detail = await app.Page("AttendanceApproveDetailPage");
        // Waits until the detail has bound the request (txtStatus reads "P") before typing the
        // remark, so the typed text is not overwritten by the load.
        await app.Until(() => detail.FindByName<Label>("txtStatus").Text == "P");
        await Screen.Type("txtReasonApprove", "seen on camera");
        // Queued before the tap so the confirmation that ApproveBtn raises is answered yes without
        // blocking the test.
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("ApproveBtn");
        // The success alert proves the approve call went through; only then does the page return
        // to the list.
        await app.Shown("[alert] Attendance Approve: Approved successfully.");
        await app.Page("frmAttendanceApprove");

        await TapWhenShown("on duty");
        await app.Page("AttendanceApproveDetailPage");
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("RejectBtn");
        // No alert is awaited for the reject; returning to the list is the sign that it finished.
        await app.Page("frmAttendanceApprove");

        // Body for emp01's own list: page 1, up to 100 rows, every status, so rows decided moments
        // ago are included.
        const string mine = "{\"pageNumber\":1,\"pageSize\":100,\"Status\":\"All\",\"Filter\":\"\"}";
        var approved = await Emp01Sees("api/AttendanceRequest/GetAttendanceRequestList", mine, "Reason", "forgot to punch in");
        Assert.Equal("Approved", (string)approved["Status"]);
        // ApproveReason carries the remark typed into txtReasonApprove, showing that the remark
        // travels with the approval.
        Assert.Equal("seen on camera", (string)approved["ApproveReason"]);
        Assert.Equal("Rejected", (string)(await Emp01Sees("api/AttendanceRequest/GetAttendanceRequestList", mine, "Reason", "on duty"))["Status"]);
    }

    /// <summary>
    /// Covers two team members: one emp01 request is approved by a swipe, and two emp02 requests
    /// are approved together through multi-select. Each status is then read back as its own filer.
    /// </summary>
    [Fact]
    public async Task SupervisorApprovesAttendanceRequestsBySwipingARowAndSeveralAtOnce()
    {
        await FileForEmp01("api/AttendanceRequest/SaveAttendanceRequest",
            d => new JObject { ["AttendanceFromDate"] = d, ["AttendanceType"] = 5, ["Reason"] = "swiped row" }, "true");
        // These are filed as emp02 (the last argument), which is why their statuses are read back
        // with emp02 as the user below.
        foreach (var reason in new[] { "held row", "tapped row" })
            await FileForEmp01("api/AttendanceRequest/SaveAttendanceRequest",
                d => new JObject { ["AttendanceFromDate"] = d, ["AttendanceType"] = 3, ["Reason"] = reason }, "true", "emp02");

        await using var app = await AppSession.SignedIn("sup01");
        await Screen.Tap("approved");
        await app.Page("frmAttendanceApprove");
        // A long press starts multi-select, a tap adds a row, approving the selection decides
        // both, and the cancel returns to the list where a tap opens a request.
        await TapWhenShown("held row", Screen.Hold);
        await Screen.Tap("tapped row");
        // The selection bar's count confirms that both rows are selected before Approve is tapped.
        Assert.Contains("2 items selected", await app.OnMain(Screen.Describe));
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("Approve");
        // Decided rows leave the pending list, so the disappearance of "tapped row" shows the
        // batch approval finished.
        await app.Until(() => !Screen.Describe().Contains("tapped row"));
        // cross.png leaves multi-select; without it, the next tap would select "swiped row"
        // instead of opening it.
        await Screen.Tap("cross.png");
        await Screen.Tap("swiped row");
        await app.Page("AttendanceApproveDetailPage");
        // Leaving the detail without deciding keeps "swiped row" pending for the swipe approval
        // below.
        await Screen.Back();
        await app.Page("frmAttendanceApprove");

        HostUser.UserAnswers.Queue(true);
        // The swipe reveals the row's approve.png action and fires it. TapWhenShown retries the
        // whole swipe until the row is back on the reloaded list.
        await TapWhenShown("swiped row", row => Screen.Swipe(row, "approve.png"));
        await app.Shown("[alert] Attendance Approve: Approved successfully.");

        const string mine = "{\"pageNumber\":1,\"pageSize\":100,\"Status\":\"All\",\"Filter\":\"\"}";
        Assert.Equal("Approved", (string)(await Emp01Sees("api/AttendanceRequest/GetAttendanceRequestList", mine, "Reason", "swiped row"))["Status"]);
        foreach (var reason in new[] { "held row", "tapped row" })
            Assert.Equal("Approved", (string)(await Emp01Sees("api/AttendanceRequest/GetAttendanceRequestList", mine, "Reason", reason, "emp02"))["Status"]);
    }

    /// <summary>
    /// The request is rejected straight on the server while its detail page is open. Approving from
    /// that stale page must show a failure alert, keep the user on the detail page, and leave the
    /// stored status Rejected.
    /// </summary>
    [Fact]
    public async Task ARequestDecidedElsewhereWhileItsDetailIsOpenIsNotApprovedAndThePageStays()
    {
        await FileForEmp01("api/AttendanceRequest/SaveAttendanceRequest",
            d => new JObject { ["AttendanceFromDate"] = d, ["AttendanceType"] = 1, ["RequestFrom"] = "18:05:00", ["Reason"] = "forgot to punch out" }, "true");
        const string mine = "{\"pageNumber\":1,\"pageSize\":100,\"Status\":\"All\",\"Filter\":\"\"}";
        // The request's id is read from emp01's list so that the server-side reject below can
        // target the same request.
        var id = (string)(await Emp01Sees("api/AttendanceRequest/GetAttendanceRequestList", mine, "Reason", "forgot to punch out"))["AttendanceRequestIDval"];

        await using var app = await AppSession.SignedIn("sup01");
        await Screen.Tap("approved");
        await app.Page("frmAttendanceApprove");
        await TapWhenShown("forgot to punch out");
        await app.Page("AttendanceApproveDetailPage");
        // sup01 rejects it on another device meanwhile.
        await AppSession.Server("api/AttendanceApprove/SaveAttendanceApprove", new JObject { ["AttendanceRequestIDval"] = id, ["IsApprove"] = 2 }.ToString(), "sup01");
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("ApproveBtn");
        await app.Shown("[alert] Attendance Approve: Approval failed.");
        await app.Page("AttendanceApproveDetailPage");
        Assert.Equal("Rejected", (string)(await Emp01Sees("api/AttendanceRequest/GetAttendanceRequestList", mine, "Reason", "forgot to punch out"))["Status"]);
    }

    /// <summary>
    /// Leave approvals go through emp01's grouped row and the multi-leave list. Approving the sick
    /// leave passes through the off-day confirmation page, and another leave is rejected. Two more
    /// leaves, from two employees, are then approved together by multi-select.
    /// </summary>
    [Fact]
    public async Task SupervisorApprovesLeaveFromTheMultiLeaveListThroughItsOffDaysAndRejectsAnother()
    {
        // Builds a body factory for leave. A remark, a LeaveID and a function from the start day
        // to the end day give a lambda that FileForEmp01 calls with each candidate day. For
        // example, leave("trip", 2, d => d) files a one-day leave, and d => d.AddDays(2) files a
        // three-day leave.
        Func<string, int, Func<DateTime, DateTime>, Func<DateTime, JObject>> leave = (remark, type, to) => d => new JObject { ["FromDate"] = d, ["ToDate"] = to(d), ["LeaveID"] = type, ["LeaveType"] = "2", ["Remark"] = remark, ["NeedAttFile"] = 0 };
        // from keeps the accepted start day, so the stored ToDate can later be checked against
        // from plus two days.
        var from = await FileForEmp01("api/LeaveRequest/SaveLeaveRequest", leave("family matter", 2, d => d.AddDays(2)), "\"color\":0");
        await FileForEmp01("api/LeaveRequest/SaveLeaveRequest", leave("trip", 2, d => d), "\"color\":0");
        // Medical leave counts off days: a Friday and the Saturday after it.
        await FileForEmp01("api/LeaveRequest/SaveLeaveRequest", leave("sick", 3, d => d.AddDays(d.DayOfWeek == DayOfWeek.Friday ? 1 : -1)), "\"color\":0");

        await using var app = await AppSession.SignedIn("sup01");
        await Screen.Tap("approved");
        await app.Page("frmAttendanceApprove");
        await Screen.Tap("Leave");
        await app.Page("frmLeaveApprove");
        // emp01's pending leaves show as one row that opens the multi-leave list.
        foreach (var (row, remark) in new[] { ("3 leave requests", "family matter"), ("2 leave requests", "sick") })
        {
            await TapWhenShown(row);
            await app.Page("frmMultiLeaveList");
            await TapWhenShown(remark);
            await app.Page("frmLeaveRequestDetail");
            HostUser.UserAnswers.Queue(true);
            await TapWhenShown("Approve");
            // Only the first approval returns straight to frmLeaveApprove; approving "sick" leads
            // to the off-day confirmation page awaited after the loop.
            if (remark == "family matter") await app.Page("frmLeaveApprove");
        }
        await app.Page("frmConfirmOffDayLeaveRequest");
        // Waits for the confirmation page to load its leave type before its text is checked.
        await app.Until(() => Screen.Describe().Contains("Medical Leave"));
        Assert.DoesNotContain("0001", await app.OnMain(Screen.Describe));
        // Confirming on btnApprove completes the sick leave approval and returns to the leave
        // list.
        await Screen.Tap("btnApprove");
        await app.Page("frmLeaveApprove");

        // With one leave left in emp01's group, "trip" is listed by its own remark and opens the
        // detail page directly.
        await TapWhenShown("trip");
        await app.Page("frmLeaveRequestDetail");
        HostUser.UserAnswers.Queue(true);
        await TapWhenShown("Reject");
        await app.Page("frmLeaveApprove");

        // A long press starts multi-select (its bar and count), another adds a row, approving
        // the selection decides both, and the cancel returns to the dated list.
        await FileForEmp01("api/LeaveRequest/SaveLeaveRequest", leave("errand", 2, d => d), "\"color\":0");
        await FileForEmp01("api/LeaveRequest/SaveLeaveRequest", leave("moving house", 2, d => d), "\"color\":0", "emp02");
        // Refresh pulls the two new filings into the list that is already open.
        await Screen.Refresh();
        await TapWhenShown("moving house", Screen.Hold);
        await TapWhenShown("errand", Screen.Hold);
        Assert.Contains("2 items selected", await app.OnMain(Screen.Describe));
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("Approve");
        // The approved rows leave the pending list; the disappearance of "moving house" shows the
        // batch finished.
        await app.Until(() => !Screen.Describe().Contains("moving house"));
        await Screen.Tap("close.png");
        // Once multi-select is closed, the dated list and its date picker are back on screen.
        Assert.Contains("dpDatePicker", await app.OnMain(Screen.Describe));

        // The leave list pages by Cur_Row where the attendance list uses pageNumber.
        const string mine = "{\"Cur_Row\":1,\"pageSize\":100,\"Status\":\"All\",\"Filter\":\"\"}";
        var family = await Emp01Sees("api/LeaveRequest/GetLeaveRequest", mine, "Remark", "family matter");
        Assert.Equal("Approved", (string)family["Status"]);
        // The end date stays as filed through the off-day flow: two days after the accepted start.
        Assert.Equal(from.AddDays(2), (DateTime)family["ToDate"]);
        Assert.Equal("Approved", (string)(await Emp01Sees("api/LeaveRequest/GetLeaveRequest", mine, "Remark", "sick"))["Status"]);
        Assert.Equal("Rejected", (string)(await Emp01Sees("api/LeaveRequest/GetLeaveRequest", mine, "Remark", "trip"))["Status"]);
        Assert.Equal("Approved", (string)(await Emp01Sees("api/LeaveRequest/GetLeaveRequest", mine, "Remark", "errand"))["Status"]);
        Assert.Equal("Approved", (string)(await Emp01Sees("api/LeaveRequest/GetLeaveRequest", mine, "Remark", "moving house", "emp02"))["Status"]);
    }

    /// <summary>
    /// An overtime request with times is approved on its detail page, and the stored approved times
    /// must equal the requested ones. A second request with an OTType is then opened from its
    /// notification.
    /// </summary>
    [Fact]
    public async Task SupervisorApprovesAnOvertimeRequestOnTheDetailPage()
    {
        await FileForEmp01("api/OTRequest/SaveOTRequestWebandMobile",
            d => new JObject { ["AttendanceFromDate"] = d, ["RequestFrom"] = "17:00:00", ["RequestTo"] = "19:30:00", ["Reason"] = "stock count", ["RequestType"] = 1 }, "\"status_color\":0");

        await using var app = await AppSession.SignedIn("sup01");
        await Screen.Tap("approved");
        await app.Page("frmAttendanceApprove");
        await Screen.Tap("Overtime");
        await app.Page("frmOvertimeApprove");
        await TapWhenShown("stock count");
        await app.Page("frmOvertimeApproveDetail");
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("Approve");
        await app.Page("frmOvertimeApprove");

        // The approved row's ApproveFrom and ApproveTo must equal the requested 17:00:00 and
        // 19:30:00, since the approval left the times unchanged.
        var mine = await Emp01Sees("api/OTRequest/GetOTRequestList", "{\"RType\":\"1\",\"pageNumber\":1,\"pageSize\":100,\"Status\":\"All\",\"Filter\":\"\"}", "Reason", "stock count");
        Assert.Equal("Approved", (string)mine["Status"]);
        Assert.Equal("17:00:00", (string)mine["ApproveFrom"]);
        Assert.Equal("19:30:00", (string)mine["ApproveTo"]);

        // A request for an overtime type, opened from its notification, shows the type in place of the times.
        var day = await FileForEmp01("api/OTRequest/SaveOTRequestWebandMobile",
            d => new JObject { ["AttendanceFromDate"] = d, ["OTType"] = 1, ["Reason"] = "holiday duty" }, "\"status_color\":0");
        await Screen.Tap("dashbord");
        await app.Page("DashboardPage");
        await Screen.Tap("notification.png");
        await app.Page("frmNotification");
        await TapWhenShown($"Aung Min requested overtime on {day:dd MMM yyyy}.");
        var typed = await app.Page("frmOvertimeApproveDetail");
        // Waits for stkMain to show before reading the two panels together in one main-thread
        // read.
        await app.Until(() => typed.FindByName<StackLayout>("stkMain").IsVisible);
        Assert.True(await app.OnMain(() => typed.FindByName<StackLayout>("stkOtType").IsVisible && !typed.FindByName<StackLayout>("stkRequestTime").IsVisible));
    }

    /// <summary>
    /// A claim is filed against overtime that the server has already approved. The supervisor then
    /// opens it from the More menu, checks the bound fields, approves it with a remark, and
    /// confirms status and remark from the employee's side.
    /// </summary>
    [Fact]
    public async Task SupervisorApprovesAClaimFromTheMoreMenu()
    {
        // A claim needs approved overtime to claim against.
        await FileForEmp01("api/OTRequest/SaveOTRequestWebandMobile",
            d => new JObject { ["AttendanceFromDate"] = d, ["RequestFrom"] = "18:00:00", ["RequestTo"] = "21:00:00", ["Reason"] = "overtime to be paid", ["RequestType"] = 1 }, "\"status_color\":0");
        var ot = await Emp01Sees("api/OTRequest/GetOTRequestList", "{\"RType\":\"1\",\"pageNumber\":1,\"pageSize\":100,\"Status\":\"All\",\"Filter\":\"\"}", "Reason", "overtime to be paid");
        // Approves the overtime directly as sup01 (IsApprove 1) before the claim is filed.
        await AppSession.Server("api/OTApprove/SaveOTApprove", new JObject { ["IsApprove"] = 1, ["AttendanceRequestIDval"] = ot["AttendanceRequestIDval"] }.ToString(), "sup01");
        await FileForEmp01("api/ClaimRequest/SaveClaimRequest",
            d => new JObject { ["ClaimDate"] = d, ["RequestType"] = 1, ["ClaimType"] = 1, ["LabelIDval"] = "2", ["ClaimValue"] = "1.5", ["Reason"] = "overtime payment claim" }, "\"statusColor\":1");

        await using var app = await AppSession.SignedIn("sup01");
        await app.More("ClaimApprove");
        await app.Page("frmClaimApprove");
        await TapWhenShown("overtime payment claim");
        var detail = await app.Page("ClaimApproveDetailPage");
        // Waits for the employee name to be bound so the fields below are not read before the
        // detail has loaded.
        await app.Until(() => detail.FindByName<Label>("txtEmpName").Text == "Aung Min");
        // Reads the claimed value, the reason and the claim type's label in one main-thread read
        // and compares all three at once.
        Assert.Equal(new[] { "1.5", "overtime payment claim", "OT Payment" }, await app.OnMain(() => new[] {
            detail.FindByName<Entry>("ClaimValue").Text, detail.FindByName<Editor>("txtReason").Text, detail.FindByName<Label>("selectedClaimLbl").Text }));
        await Screen.Type("LeaderRemark", "checked the timesheet");
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("Approve");
        await app.Page("frmClaimApprove");

        // The claim list body uses Cur_Row and carries no Filter.
        var mine = await Emp01Sees("api/ClaimRequest/GetClaimRequestList", "{\"Cur_Row\":1,\"pageSize\":100,\"Status\":\"All\"}", "Reason", "overtime payment claim");
        Assert.Equal("Approved", (string)mine["Status"]);
        Assert.Equal("checked the timesheet", (string)mine["ApproverRemark"]);
    }

    /// <summary>
    /// sup01 files an on-duty day today for employee id "3" and approves it on the server. The
    /// daily view must then count a team of 2, its list must name the team, and the "On duty"
    /// filter must narrow the list to that one employee.
    /// </summary>
    [Fact]
    public async Task SupervisorDashboardCountsTheTeamAndItsGaugeListsThem()
    {
        // sup01 files Kyaw Zin's on-duty day today and approves it.
        await AppSession.Server("api/AttendanceRequest/SaveAttendanceRequest", new JObject { ["AttendanceFromDate"] = DateTime.Today, ["AttendanceType"] = 3, ["EmployeeId"] = "3", ["Reason"] = "site visit" }.ToString(), "sup01");
        // The new request's id is found in sup01's approval list by reason; First takes the first
        // row if more than one carries it.
        var onDuty = JObject.Parse(await AppSession.Server("api/AttendanceApprove/GetAttendanceApproveList", "{\"limitRow\":100}", "sup01"))["data"].First(r => (string)r["Reason"] == "site visit");
        await AppSession.Server("api/AttendanceApprove/SaveAttendanceApprove", new JObject { ["AttendanceRequestIDval"] = onDuty["AttendanceRequestIDval"], ["IsApprove"] = 1 }.ToString(), "sup01");
        await using var app = await AppSession.SignedIn("sup01");
        await Screen.Tap("supervisorButton");
        // The daily view's BindingContext is fetched once on the main thread; its TotalEmp is then
        // read by reflection.
        var daily = await app.OnMain(() => ((ContentView)Screen.Top.FindByName("viwDailyAtt")).BindingContext);
        // Polls every 50 ms until TotalEmp, read as a double, equals 2. The assertion inside the
        // loop fails the test once 20 seconds have passed.
        for (var until = DateTime.UtcNow.AddSeconds(20); (double)daily.GetType().GetProperty("TotalEmp").GetValue(daily) != 2; await Task.Delay(50))
            Assert.True(DateTime.UtcNow < until, "the team's count did not show");

        await TapWhenShown("Daily Attendance");
        var list = await app.Page("frmDailyAttendanceSupervisorList");
        var rows = (ObveRia.ViewModels.DailyAttendanceListSupervisorViewModel.DailyAttendanceListSupervisorViewModel)list.BindingContext;
        var shown = "";
        // Rebuilds the comma-joined names on each pass until the on-duty employee appears. On
        // timeout, the assertion message shows the last list.
        for (var until = DateTime.UtcNow.AddSeconds(20); !shown.Contains("Kyaw Zin"); await Task.Delay(50))
        {
            shown = await app.OnMain(() => string.Join(", ", rows.DailyAttendanceListSource.Cast<ObveRia.Models.Local.DailyAttendanceSupervisor>().Select(r => r.EmployeeName)));
            Assert.True(DateTime.UtcNow < until, shown);
        }
        Assert.Contains("Aung Min", shown);
        Assert.DoesNotContain("Su Su Hlaing", shown);

        await Screen.Tap("On duty");
        // The "On duty" filter must leave exactly one row, that employee.
        await app.Until(() => rows.DailyAttendanceListSource.Cast<ObveRia.Models.Local.DailyAttendanceSupervisor>().Select(r => r.EmployeeName).SequenceEqual(new[] { "Kyaw Zin" }));
    }

    /// <summary>
    /// The month's attendance summary must match the server's own figures. The arrows must reload
    /// it for last month and back again, and the summary rows must open the matching approval
    /// lists.
    /// </summary>
    [Fact]
    public async Task SupervisorMonthlySummaryCountsTheTeamsRequestsAndOpensTheirApprovals()
    {
        await FileForEmp01("api/AttendanceRequest/SaveAttendanceRequest",
            d => new JObject { ["AttendanceFromDate"] = d, ["AttendanceType"] = 4, ["Reason"] = "travel" }, "true");
        var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        // The server's summary for this month, its single Attendance row, is the reference the app
        // must match.
        var server = JObject.Parse(await AppSession.Server("mobile/SupervisorDashboard/GetAttendanceListForSupervisor", new JObject { ["FromDate"] = month }.ToString(), "sup01"))["data"]
            .Single(r => (string)r["Type"] == "Attendance");

        await using var app = await AppSession.SignedIn("sup01");
        await Screen.Tap("supervisorButton");
        await Screen.Tap("Monthly");
        var monthly = await app.OnMain(() => (ObveRia.ViewModels.MonthlyApproval.monthlyApprovalViewModel)((ContentView)Screen.Top.FindByName("viwMonthlyAtt")).BindingContext);
        // The count is read on the main thread each pass; it stays 0 until the summary has loaded.
        for (var until = DateTime.UtcNow.AddSeconds(20); await app.OnMain(() => monthly.AttendanceSource.Count) == 0; await Task.Delay(50))
            Assert.True(DateTime.UtcNow < until, "the month's summary did not show");
        var shown = await app.OnMain(() => monthly.AttendanceSource[0]);
        Assert.Equal((double)server["Pending"], shown.Pending);
        Assert.Equal((double)server["Total"], shown.Total);


        // The left arrow moves to last month (filed more requests than this one), which the summary reloads for.
        var lastMonth = month.AddMonths(-1);
        // Files Total + 1 requests last month, one a day from its 1st (i runs 0 to Total); with
        // Total 3, four are filed. The NotEqual below checks that last month's Total then differs
        // from this month's.
        for (var i = 0; i <= (int)server["Total"]; i++)
            await AppSession.Server("api/AttendanceRequest/SaveAttendanceRequest", new JObject { ["AttendanceFromDate"] = lastMonth.AddDays(i), ["AttendanceType"] = 4, ["Reason"] = "last month" }.ToString(), "emp01");
        var before = JObject.Parse(await AppSession.Server("mobile/SupervisorDashboard/GetAttendanceListForSupervisor", new JObject { ["FromDate"] = lastMonth }.ToString(), "sup01"))["data"]
            .Single(r => (string)r["Type"] == "Attendance");
        await Screen.Tap("left_arrow.png");
        // Waits for the single reloaded row to carry last month's Total and Pending as the server
        // counts them.
        await app.Until(() => monthly.AttendanceSource.Count == 1 && monthly.AttendanceSource[0].Total == (double)before["Total"] && monthly.AttendanceSource[0].Pending == (double)before["Pending"]);
        Assert.NotEqual((double)server["Total"], (double)before["Total"]);
        await Screen.Tap("right_arrow.png");
        // The right arrow returns to this month, whose Total must be restored.
        await app.Until(() => monthly.AttendanceSource.Count == 1 && monthly.AttendanceSource[0].Total == (double)server["Total"]);

        // The month's Attendance row opens the approval list, where the "travel" request filed
        // above is found.
        await Screen.Tap("Attendance");
        await app.Page("frmAttendanceApprove");
        await TapWhenShown("travel");
        await app.Page("AttendanceApproveDetailPage");

        // The month's Leave and Overtime rows open their approval lists.
        await Screen.Back();
        await app.Page("frmAttendanceApprove");
        await Screen.Back();
        await app.Page("DashboardPage");
        await Screen.Tap("Leave");
        await app.Page("frmLeaveApprove");
        await Screen.Back();
        await app.Page("DashboardPage");
        await Screen.Tap("Overtime");
        await app.Page("frmOvertimeApprove");
    }
}
