/*
 * Drives the signed-in app through its team pages (People Directory, Duty Roster, duty swaps and
 * daily tasks) by tapping, typing and swiping on screen. Results are checked two ways: in the
 * page's elements and view models, read on the main thread, and by calling the server API as a
 * named user. Several tests chain sessions: one user saves a request, that session is disposed,
 * and the next user signs in to act on it, so only server state links the steps. AskForSwap and
 * NewTask wrap the form sequences, and MySwap and MyTask find the saved record by its reason text,
 * so every reason used here must stay unique. Under walks the logical tree so lists inside
 * templates and tabs can be reached.
 */
using Launcher;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

/// <summary>Team jobs: people directory, duty roster, duty swaps, daily tasks and the tasks report.</summary>
public class TeamTests
{
    [Fact]
    public async Task PeopleDirectorySearchesByNameAndOpensTheEmployeesProfile()
    {
        await using var app = await AppSession.SignedIn("sup01");
        await app.More("People Directory");
        await app.Page("Peopledirectorypage");
        await Screen.Type("searchbar", "Kyaw");
        // The fixed delay gives the search time to filter before the visible rows are read.
        await Task.Delay(2000);
        var rows = await app.OnMain(Screen.Describe);
        Assert.Contains("Kyaw Zin", rows);
        Assert.DoesNotContain("Aung Min", rows);

        await Screen.Tap("Kyaw Zin");
        await app.Page("PeopleDirectoryDetailpage");
        await Task.Delay(500);
        var profile = await app.OnMain(Screen.Describe);
        Assert.Contains("emp02@demo.example", profile);
        Assert.Contains("Male", profile);
        // The page was laid out, so it knows its language: the reset confirmation names the employee.
        HostUser.UserAnswers.Queue(false);
        await Screen.Tap("Reset Device");
        Assert.Contains("Are you sure you want to reset device for Kyaw Zin?", await app.Shown("[alert] Confirmation"));
    }

    [Fact]
    public async Task PeopleDirectoryFilterNarrowsTheListAndReopensWithItsChoices()
    {
        await using var app = await AppSession.SignedIn("sup01");
        await app.More("People Directory");
        await app.Page("Peopledirectorypage");
        // Until polls instead of waiting a fixed time, so the list has surely loaded before
        // filtering, and the later check that Kyaw Zin disappears means something.
        await app.Until(() => Screen.Describe().Contains("Kyaw Zin"));
        await Screen.Tap("filter.png");
        await app.Page("frmFilterforPages");
        // The service-month range and the female icon together narrow the list so that Kyaw Zin
        // leaves it and Su Su Hlaing stays.
        await Screen.Type("servicemonthstatus", "Under");
        await Screen.Tap("female.png");
        await Screen.Tap("Done");
        await app.Page("Peopledirectorypage");
        await app.Until(() => !Screen.Describe().Contains("Kyaw Zin") && Screen.Describe().Contains("Su Su Hlaing"));

        // Opened again, the panel shows the range chosen.
        await Screen.Tap("filter.png");
        var filter = await app.Page("frmFilterforPages");
        // The picker is not looked up on the page itself but inside the first child of
        // filterforpagescontent; its Title carries the chosen range.
        Assert.Equal("Under", await app.OnMain(() => filter.FindByName<StackLayout>("filterforpagescontent").Children[0].FindByName<Picker>("servicemonthstatus").Title));
    }

    [Fact]
    public async Task DutyRosterShowsMyMonthAndMyTeamsDay()
    {
        await using var app = await AppSession.SignedIn("sup01");
        await app.More("Duty Roster");
        var page = await app.Page("frmDutyRosterTabPage");
        await Task.Delay(1000);
        // The tab items are copied to a list on the main thread so their headers and contents can
        // be inspected afterwards.
        var tabs = await app.OnMain(() => ((Telerik.XamarinForms.Primitives.RadTabView)page.FindByName("dutyrostertabView")).Items.ToList());
        Assert.Equal(new[] { "MY ROSTER", "TEAM ROSTER" }, tabs.Select(t => t.Header.Text));

        var mine = await app.OnMain(() => ((ObveRia.ViewModels.DutyRosterViewModel.MyRosterViewModel)tabs[0].Content.BindingContext).MyRosterList.ToList());
        // My roster has one row per day of the current month, for example 31 rows in a 31-day
        // month and 28 in a non-leap February.
        Assert.Equal(DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month), mine.Count);
        // Every Wednesday must be a Day Shift, while only the first Sunday is checked for Off Day.
        Assert.All(mine.Where(d => d.AttDate.DayOfWeek == DayOfWeek.Wednesday), d => Assert.Equal("Day Shift", d.ShiftName));
        Assert.Equal("Off Day", mine.First(d => d.AttDate.DayOfWeek == DayOfWeek.Sunday).ShiftName);

        var team = await app.OnMain(() => ((ObveRia.ViewModels.DutyRosterViewModel.TeamRosterViewModel)tabs[1].Content.BindingContext).TeamRosterList.Cast<ObveRia.Models.Local.DutyRosterModel>().Select(r => r.EmployeeName).ToList());
        // Assert.Equal compares the sequences in order, so the teammates must come back in exactly
        // this order.
        Assert.Equal(new[] { "Aung Min", "Su Su Hlaing", "Kyaw Zin" }, team);

        // The team roster's search lists the teammates found, each row showing the name.
        var search = await app.OnMain(() => Under(tabs[1].Content).OfType<Telerik.XamarinForms.DataControls.RadListView>().First());
        await Screen.Tap("TEAM ROSTER");
        await Screen.Type("EmployeeListView", "Kyaw");
        await app.Until(() => search.ItemsSource.Cast<ObveRia.Models.Local.DutyRosterModel>().Any(r => r.SelectEmpName == "Kyaw Zin"));
    }

    /// <summary>
    /// Walks the logical tree depth first and yields each child before its own descendants, without
    /// the starting element: for a page with child A, which holds B, it yields A and then B.
    /// </summary>
    static IEnumerable<Element> Under(Element e) => ((IElementController)e).LogicalChildren.SelectMany(c => Under(c).Prepend(c));

    /// <summary>emp01 asks emp02 to swap duty on a day (the + button of the request list).</summary>
    static async Task AskForSwap(AppSession app, DateTime day, string reason)
    {
        // The caller must be signed in as the asker; the helper ends back on the request list so
        // that rows can be tapped next.
        await app.More("DutySwap Request");
        await app.Page("frmDutySwapRequestList");
        await Screen.Tap("add_new_rounted_blue.png");
        await app.Page("frmDutySwapRequestDetail");
        await Screen.Type("DutySwapSelected_date", day.ToString("yyyy-MM-dd"));
        await Screen.Type("EmployeeListView", "Kyaw");
        // The pause lets the employee search fill its list before Kyaw Zin is tapped.
        await Task.Delay(2000);
        await Screen.Tap("Kyaw Zin");
        await Screen.Type("txtReason", reason);
        await Screen.Tap("btnSave");
        await app.Shown("Duty swap request saved");
        await app.Page("frmDutySwapRequestList");
    }

    /// <summary>
    /// Posts Status All as the user and returns the first entry whose Reason matches, or null when
    /// none does, so indexing the result of a missing swap throws.
    /// </summary>
    static async Task<JObject> MySwap(string user, string reason) =>
        (JObject)JObject.Parse(await AppSession.Server("api/DutySwap/GetDutySwapApproverList", "{\"Status\":\"All\"}", user))["data"]
            .FirstOrDefault(s => (string)s["Reason"] == reason);

    [Fact]
    public async Task ADutySwapRequestIsSavedEditedAndWithdrawn()
    {
        await using var app = await AppSession.SignedIn("emp01");
        // The swap day lies in December 2026; the other swap test uses the 22nd, so the two
        // requests do not share a day.
        await AskForSwap(app, new DateTime(2026, 12, 21), "Family visit");
        var saved = await MySwap("emp01", "Family visit");
        Assert.Equal("Kyaw Zin", (string)saved["ApproverName"]);
        Assert.Equal("Pending", (string)saved["Status"]);

        await Task.Delay(500);
        await Screen.Tap("Family visit");
        await app.Page("frmDutySwapRequestDetail");
        await Task.Delay(500);
        await Screen.Type("txtReason", "Family wedding");
        await Screen.Tap("btnUpdate");
        await app.Shown("Duty swap request updated");
        await app.Page("frmDutySwapRequestList");
        // The DutySwapID from before and after the edit are compared, so an update that created a
        // new request instead of changing the saved one fails here.
        Assert.Equal((int)saved["DutySwapID"], (int)(await MySwap("emp01", "Family wedding"))["DutySwapID"]);

        await Task.Delay(500);
        await Screen.Tap("Family wedding");
        await app.Page("frmDutySwapRequestDetail");
        await Task.Delay(500);
        // Agreeing to the next confirmation lets the delete go ahead; the request stays on the
        // server as Withdrawn, which a query with status All still returns.
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("btnDelete");
        await app.Shown("Duty swap withdrawn");
        await app.Page("frmDutySwapRequestList");
        Assert.Equal("Withdrawn", (string)(await MySwap("emp01", "Family wedding"))["Status"]);
    }

    [Fact]
    public async Task TheTeammateAcceptsADutySwapAndTheSupervisorApprovesItIntoBothRosters()
    {
        // Each using block disposes its session before the next user signs in, so the teammate and
        // the supervisor see the request only through the server.
        await using (var asker = await AppSession.SignedIn("emp01"))
            await AskForSwap(asker, new DateTime(2026, 12, 22), "Doctor appointment");

        await using (var mate = await AppSession.SignedIn("emp02"))
        {
            await mate.More("DutySwap Approve");
            await mate.Page("frmDutySwapApprove");
            await Task.Delay(500);
            await Screen.Tap("Doctor appointment");
            await mate.Page("frmDutySwapApproveDetail");
            await Task.Delay(500);
            await Screen.Type("txtRemark", "Fine with me");
            await Screen.Tap("approveBtn");
            await mate.Shown("Duty swap accepted");
        }

        await using var sup = await AppSession.SignedIn("sup01");
        await sup.More("DutySwapped List");
        await sup.Page("DutySwappedList");
        await Task.Delay(500);
        await Screen.Tap("Doctor appointment");
        await sup.Page("frmDutySwapFinalApproveDetail");
        await Task.Delay(500);
        // The supervisor's detail page must show the remark the teammate entered when accepting.
        Assert.Contains("Fine with me", await sup.OnMain(Screen.Describe));
        await Screen.Type("txtRemark", "Approved");
        await Screen.Tap("approveBtn");
        await sup.Shown("Duty swap approved");

        // After final approval the two people have swapped shifts on the day: emp01 now has the
        // Morning Shift and emp02 the Day Shift.
        foreach (var (user, shift) in new[] { ("emp01", "Morning Shift"), ("emp02", "Day Shift") })
        {
            var month = JObject.Parse(await AppSession.Server("api/DutyRoster/GetMyDutyRosterForMobile", "{\"CurrentMonth\":\"2026-12-01\"}", user));
            // Read as one entry per day from the first of the month, index 21 is December 22, the
            // day the swap was asked for.
            Assert.Equal(shift, (string)month["data"][21]["ShiftName"]);
        }
    }

    /// <summary>The user taps a picker field (it opens its list), scrolls the list to load it and picks a row.</summary>
    static async Task Pick(string field, string row)
    {
        // LoadMore scrolls the opened list so its rows load, and the pause lets them appear before
        // the row is tapped.
        await Screen.Tap(field);
        await Screen.LoadMore();
        await Task.Delay(500);
        await Screen.Tap(row);
    }

    /// <summary>emp01 sets up a task for themself today at City Mart Hledan (Tasks Assign, + button), with a photo from the (in-app) camera if given.</summary>
    static async Task<Page> NewTask(AppSession app, string reason, string photo = null)
    {
        // The More menu is only opened when the task page is not already on top, so a second call
        // reuses the page the first call left open.
        if (await app.OnMain(() => Screen.Top.GetType().Name) != "VisitCheckInOutPage") await app.More("Tasks Assign");
        await app.Page("VisitCheckInOutPage");
        await Screen.Tap("add_new_rounted_blue.png");
        await app.Page("DailyTaskSetUpPage");
        if (photo != null)
        {
            await Screen.Tap("Camera");
            await app.Page("CameraViewPage");
            // The queued path answers the camera page, so Capture Photo takes this file as the
            // photo.
            HostUser.UserAnswers.Queue(photo);
            await Screen.Tap("Capture Photo");
            await Screen.Tap("Use Photo");
            await app.Page("DailyTaskSetUpPage");
        }
        await Pick("TaskGroupListView", "Sales Visit");
        await Pick("TaskTypeListView", "New customer");
        await Pick("LocationListView", "City Mart Hledan");
        await Screen.Type("txtReason", reason);
        await Screen.Tap("Save");
        await app.Shown("Task saved successfully");
        var page = await app.Page("VisitCheckInOutPage");
        // The page is only returned once the new reason shows in its task list, so callers can
        // read or swipe that row at once.
        await app.Until(() => VisitList(page).Any(v => v.reason == reason));
        return page;
    }

    /// <summary>
    /// The first list with a swipe template is taken as the task list; First throws if no such list
    /// is present.
    /// </summary>
    static Telerik.XamarinForms.DataControls.RadListView TaskList(Page page) =>
        Under(page).OfType<Telerik.XamarinForms.DataControls.RadListView>().First(l => l.ItemSwipeContentTemplate != null);

    /// <summary>The day's tasks as the page's task list shows them.</summary>
    static IEnumerable<ObveRia.Models.Local.VisitModel> VisitList(Page page) =>
        TaskList(page).ItemsSource?.Cast<ObveRia.Models.Local.VisitModel>() ?? Enumerable.Empty<ObveRia.Models.Local.VisitModel>();

    /// <summary>
    /// Works like MySwap but with filter_value all and the lower-case reason field; returns null
    /// when no task matches.
    /// </summary>
    static async Task<JObject> MyTask(string user, string reason) =>
        (JObject)JObject.Parse(await AppSession.Server("api/Visit/GetVisitAssignLogList", "{\"filter_value\":\"all\"}", user))["data"]
            .FirstOrDefault(t => (string)t["reason"] == reason);

    [Fact]
    public async Task ADailyTaskIsSetUpAndListedForTheDay()
    {
        await using var app = await AppSession.SignedIn("emp01");
        // Each run writes to a fresh temporary folder a 1280 x 960 single-colour JPEG at quality
        // 100, larger than the stored size checked below.
        var photo = Path.Combine(Directory.CreateTempSubdirectory("obveria-photo-").FullName, "shelf.jpg");
        using (var bitmap = new SkiaSharp.SKBitmap(1280, 960))
        {
            bitmap.Erase(new SkiaSharp.SKColor(200, 120, 30));
            File.WriteAllBytes(photo, SkiaSharp.SKImage.FromBitmap(bitmap).Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 100).ToArray());
        }
        await NewTask(app, "Show the new model");
        var page = await NewTask(app, "Collect the order", photo);
        var task = await MyTask("emp01", "Show the new model");
        Assert.Equal("City Mart Hledan", (string)task["schedulename"]);
        Assert.Equal("New customer", (string)task["tasktypename"]);
        // Opened from the list and saved without a new photo, the task keeps its photo.
        await Screen.Tap("Collect the order");
        var edit = await app.Page("DailyTaskSetUpPage");
        // Waits until the edit page is filled from the saved task (the group field's placeholder
        // shows Sales Visit) before typing into it.
        await app.Until(() => edit.FindByName<Entry>("TaskGroupListView").Placeholder == "Sales Visit");
        await Screen.Type("txtRemark", "Two boxes");
        await Screen.Tap("Save");
        await app.Shown("Task updated successfully");
        await app.Page("VisitCheckInOutPage");
        // The set-up photo is attached shrunk, as the app's compressor asks (400 x 400).
        var attached = JObject.Parse(await AppSession.Server("mobile/File/GetVisitAttachDownloadImage", new JObject { ["AssignID"] = (string)(await MyTask("emp01", "Collect the order"))["assignid"] }.ToString(), "emp01"));
        // Single requires exactly one attachment; the stored base64 image is decoded to check that
        // the 1280 x 960 photo came back as 400 x 400.
        var stored = Convert.FromBase64String((string)attached["data"].Single());
        using (var kept = SkiaSharp.SKBitmap.Decode(stored)) Assert.Equal((400, 400), (kept.Width, kept.Height));

        var listed = await app.OnMain(() => VisitList(page).ToList());
        Assert.Contains("Show the new model", listed.Select(v => v.reason));
        Assert.Contains("Collect the order", listed.Select(v => v.reason));
        // Each row shows the task's time.
        Assert.All(listed, v => Assert.StartsWith(v.assign_date.ToString("hh:mm"), v.asstimeprep ?? ""));
        Assert.DoesNotContain("You have no daily tasks", await app.OnMain(Screen.Describe));
    }

    [Fact]
    public async Task ATaskIsCheckedInAndOutAtItsPlace()
    {
        // These coordinates are the ones asserted below as the check-in latitude and check-out
        // longitude; finally clears the variable so later tests start without it.
        Environment.SetEnvironmentVariable("OBVERIA_LOCATION", "16.8239,96.129");
        try
        {
            await using var app = await AppSession.SignedIn("emp01");
            await NewTask(app, "Install the purifier");
            await Task.Delay(2500); // the page's location timer gets the first fix
            // The row is found by its reason and swiped to reach its Check In action.
            await Screen.Swipe("Install the purifier", "Check In");
            await app.Shown("In time saved successfully");
            await Task.Delay(1000);
            await Screen.Swipe("Install the purifier", "Check Out");
            await app.Shown("Out time saved successfully");
            var task = await MyTask("emp01", "Install the purifier");
            Assert.Equal(16.8239, (double)task["CheckInLat"]);
            Assert.Equal(96.129, (double)task["CheckOutLon"]);
            // Check-out is confirmed by the server's CheckOutStatus flag as well as by the saved
            // longitude.
            Assert.True((bool)task["CheckOutStatus"]);
        }
        finally { Environment.SetEnvironmentVariable("OBVERIA_LOCATION", null); }
    }

    [Fact]
    public async Task TheSupervisorSeesATeamMembersTasksInTheReport()
    {
        // The task is posted straight to the server as emp01, without the screens, with its assign
        // time set to 15:00 today; the response has to contain "1".
        var body = new JObject { ["EmployeeID"] = "1", ["TaskGroupID"] = "2", ["TaskTypeID"] = "3", ["LocationID"] = "2", ["Assign_DateTime"] = DateTime.Today.AddHours(15), ["Reason"] = "Fix the air conditioner" };
        Assert.Contains("\"1\"", await AppSession.Server("api/Visit/SaveTaskFoMobile", body.ToString(), "emp01"));
        await using var sup = await AppSession.SignedIn("sup01");
        await sup.More("Tasks Report");
        await sup.Page("frmVisitEmpList");
        await Task.Delay(500);
        await Screen.Tap("Aung Min");
        var detail = await sup.Page("EmpVisitDetail");
        await Task.Delay(1000);
        // The view model's VisitList is read by reflection, so if that property were renamed
        // GetProperty would return null and this line would throw.
        var tasks = await sup.OnMain(() => ((IEnumerable<ObveRia.Models.Local.VisitModel>)detail.BindingContext.GetType().GetProperty("VisitList").GetValue(detail.BindingContext)).ToList());
        var task = Assert.Single(tasks, t => t.reason == "Fix the air conditioner");
        Assert.Equal("Junction Square", task.schedulename);
        // Every listed task must belong to the employee tapped in the report list.
        Assert.All(tasks, t => Assert.Equal("Aung Min", t.employee_name));
    }
}
