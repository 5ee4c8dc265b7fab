/*
 * Drives the app's leave, overtime and claim screens as a signed-in employee through Screen and
 * AppSession, then checks what the HR server stored by calling its list endpoints through
 * AppSession.Server. Setup helpers pick dates from those same lists, so each new request lands on
 * a day the user has not used yet. ApprovedOt files overtime and has sup01 approve it straight
 * through the API, which gives the app approved rows to show. Every wait goes through Until, which
 * runs a check on the main thread every 50 ms and fails with a description of the screen once time
 * runs out. Row, Items and Find build on it to reach list rows and named controls on the top page.
 */
using Launcher;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

/// <summary>Leave, overtime and claim requests.</summary>
public class RequestTests
{
    /// <summary>A new leave request is saved, listed, changed and deleted.</summary>
    [Fact]
    public async Task LeaveRequestIsSavedListedUpdatedAndDeleted()
    {
        // Each test signs in anew, and `await using` disposes the session when the test ends, even
        // when an assertion fails.
        await using var app = await AppSession.SignedIn("emp02");
        await Screen.Tap("requested");
        await Screen.Tap("Leave");
        await app.Page("frmLeaveRequests");
        await Screen.Tap("add_new_rounted_blue.png");
        await app.Page("frm_LeaveRequest");
        await Screen.Tap("Select Leave Name");
        await app.Page("frmLeaveSelect");
        // Waits for the leave-name list to be filled before tapping, because a tap on "Annual
        // Leave" before the items exist would find nothing to tap.
        await Until(() => Screen.Top.FindByName<ListView>("ListViewLeaveSelect").ItemsSource?.Cast<object>().Any() == true);
        await Screen.Tap("Annual Leave");
        await app.Page("frm_LeaveRequest");
        // A free working day keeps the save from clashing with leave the user already holds from
        // earlier runs against the same server.
        var day = await FreeLeaveDay("emp02");
        await Screen.Type("dtpFrom", day.ToString("yyyy-MM-dd"));
        await Screen.Type("dtpTo", day.ToString("yyyy-MM-dd"));
        await Screen.Type("txtReason", "family visit");
        await Screen.Tap("Save");
        await app.Shown("[alert] Leave Request: Your leave request has been saved.");
        await app.Page("frmLeaveRequests");
        // Row polls until a matching row appears, so the list may finish loading after the page is
        // already shown.
        var row = await Row<ObveRia.Models.Local.LeaveRequest>(app, "ListViewLeaveRequest", r => r.Remark == "family visit");
        Assert.Equal("Annual Leave", row.LeaveName);
        Assert.Equal(day, row.FromDate);

        // Tapping the row by its remark text opens the same form, this time holding the saved
        // request.
        await Screen.Tap("family visit");
        await app.Page("frm_LeaveRequest");
        await Screen.Type("txtReason", "family visit, changed");
        await Screen.Tap("Update");
        await app.Shown("Your leave request has been updated.");
        await app.Page("frmLeaveRequests");
        // Checks the server's store rather than the list, so the change must have been sent, not
        // just shown.
        Assert.Contains("family visit, changed", await LeaveStore("emp02"));

        // Waits for the row with the new remark before tapping it, because a tap on text that is
        // not yet listed would find nothing.
        await Row<ObveRia.Models.Local.LeaveRequest>(app, "ListViewLeaveRequest", r => r.Remark == "family visit, changed");
        await Screen.Tap("family visit, changed");
        await app.Page("frm_LeaveRequest");
        // Queues a yes for the confirmation question that Delete asks. Without it, the delete
        // would wait on an answer that never comes.
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("Delete");
        await app.Shown("Your leave request has been deleted.");
        await app.Page("frmLeaveRequests");
        // "family visit" is a prefix of the changed remark, so this one check rules out both the
        // first and the changed text.
        Assert.DoesNotContain("family visit", await LeaveStore("emp02"));
    }

    /// <summary>A new overtime request is saved, listed, changed and deleted.</summary>
    [Fact]
    public async Task OvertimeRequestIsSavedListedUpdatedAndDeleted()
    {
        await using var app = await AppSession.SignedIn("emp02");
        await Screen.Tap("requested");
        await Screen.Tap("Overtime");
        await app.Page("frmOvertimeRequests");
        await Screen.Tap("add_new_rounted_blue.png");
        await app.Page("frmOvertimeRequest");
        // FreeOtDay gives the first day of this month on which emp02 has no overtime request.
        var day = await FreeOtDay("emp02");
        await Screen.Type("dtpOvertime", day.ToString("yyyy-MM-dd"));
        await Screen.Type("tpRequestFrom", "18:00");
        await Screen.Type("tpRequestTo", "20:30");
        await Screen.Type("txtReason", "stock count");
        await Screen.Tap("Save");
        // This save reports through a status popup, not an alert. Popup checks its message and
        // closes it, and only then does the list page come back.
        await Popup(app, "Overtime request saved successfully.");
        await app.Page("frmOvertimeRequests");
        var row = await Row<ObveRia.Models.Local.OvertimeRequest>(app, "ListViewOvertimeRequest", r => r.Reason == "stock count");
        Assert.Equal(day, row.OtFromDate);
        // The list shows times in 12-hour form: 18:00 typed into the form is listed as "06:00 PM".
        Assert.Equal("06:00 PM", row.RequestFrom);

        await Screen.Tap("stock count");
        await app.Page("frmOvertimeRequest");
        // The update button shows only once the form has loaded the request. Text typed earlier
        // could be overwritten by that load.
        await Until(() => Find<Button>("btnUpdate").IsVisible);
        await Screen.Type("txtReason", "stock count, changed");
        await Screen.Tap("Update");
        await app.Shown("Overtime request updated successfully.");
        await app.Page("frmOvertimeRequests");
        var stored = await OtStore("emp02");
        Assert.Contains("stock count, changed", stored);
        // The server keeps times with seconds: 20:30 typed into the form is stored as "20:30:00".
        Assert.Contains("\"RequestTo\":\"20:30:00\"", stored);

        await Row<ObveRia.Models.Local.OvertimeRequest>(app, "ListViewOvertimeRequest", r => r.Reason == "stock count, changed");
        await Screen.Tap("stock count, changed");
        await app.Page("frmOvertimeRequest");
        await Until(() => Find<Button>("btnDelete").IsVisible);
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("Delete");
        // No message is awaited for this delete: it is checked by the return to the list and by
        // the store no longer holding the reason.
        await app.Page("frmOvertimeRequests");
        Assert.DoesNotContain("stock count", await OtStore("emp02"));

        // Filed on another device meanwhile, a request shows once the list is pulled down.
        await Until(() => !Items(Find<Element>("ListViewOvertimeRequest")).OfType<ObveRia.Models.Local.OvertimeRequest>().Any(r => r.Reason.StartsWith("stock count")));
        // Files a request through the API as emp02, outside the app, so the open list does not
        // hold it yet.
        Assert.Contains("saved", await AppSession.Server("api/OTRequest/SaveOTRequestWebandMobile", new Newtonsoft.Json.Linq.JObject
        {
            ["AttendanceFromDate"] = (await FreeOtDay("emp02")).ToString("yyyy-MM-dd"), ["RequestFrom"] = "06:00:00", ["RequestTo"] = "07:00:00", ["Reason"] = "filed on the web",
        }.ToString(), "emp02"));
        // Pulling the list down reloads it from the server, and Row then waits for the request
        // filed on the web to appear.
        await Screen.Refresh();
        await Row<ObveRia.Models.Local.OvertimeRequest>(app, "ListViewOvertimeRequest", r => r.Reason == "filed on the web");
    }

    /// <summary>An approved overtime request is checked in and out from its row, with the
    /// place and a photo.</summary>
    [Fact]
    public async Task ApprovedOvertimeIsCheckedInAndOutWithPlaceAndPhoto()
    {
        // An approved request for today gives the Approved tab a row whose swipe panel offers
        // check-in.
        var id = await ApprovedOt("emp02", DateTime.Today, "server move");
        // A 64 by 48 orange JPEG in the temp folder is what the camera page hands back when the
        // queued answer is used below.
        var photo = Path.Combine(Path.GetTempPath(), "j20-photo.jpg");
        using (var bitmap = new SkiaSharp.SKBitmap(64, 48))
        using (var file = File.Create(photo))
        {
            bitmap.Erase(SkiaSharp.SKColors.Orange);
            bitmap.Encode(file, SkiaSharp.SKEncodedImageFormat.Jpeg, 80);
        }
        // The map is expected to centre on this position (latitude 16.8409). The finally block
        // clears the variable again so that later tests start without it.
        Environment.SetEnvironmentVariable("OBVERIA_LOCATION", "16.8409,96.1735");
        try
        {
            await using var app = await AppSession.SignedIn("emp02");
            // The loop runs twice, first for check-in and then for check-out. Each tuple names the
            // swipe icon to use, the icon that must be missing, the button, the stored time field
            // that must be set and the success message.
            foreach (var (side, other, button, done, said) in new[] { ("checkinGPS.png", "checkoutGPS.png", "In", "CheckinTime", "Checked in successfully."), ("checkoutGPS.png", "checkinGPS.png", "Out", "CheckoutTime", "Checked out successfully.") })
            {
                await Screen.Tap("requested");
                await Screen.Tap("Overtime");
                await app.Page("frmOvertimeRequests");
                await Screen.Tap("Approved");
                await Row<ObveRia.Models.Local.OvertimeRequest>(app, "ListViewOvertimeRequest", r => r.Reason == "server move" && r.Status == "Approved");
                // The row's swipe panel shows only the button the row allows: check-in, then check-out.
                await Assert.ThrowsAsync<InvalidOperationException>(() => Screen.Swipe("server move", other));
                await Screen.Swipe("server move", side);
                await app.Page("frmgeoOvertimeRequest");
                // The map follows the phone to where it is (the warehouse) before the user taps.
                await Until(() => Find<Button>("btnInTime").IsEnabled && Math.Abs(Find<Xamarin.Forms.Maps.Map>("customMap").VisibleRegion.Center.Latitude - 16.8409) < 0.001);
                // The button is "In" on the first pass and "Out" on the second, and either one
                // leads to the camera page.
                await Screen.Tap(button);
                await app.Page("CameraViewPage");
                // Queues the photo's bytes as the answer that the capture takes.
                HostUser.UserAnswers.Queue(File.ReadAllBytes(photo));
                await Screen.Tap("Capture Photo");
                await Screen.Tap("Use Photo");
                await app.Shown(said);
                await app.Page("frmOvertimeRequests");
                // Finds the request in the server's list by its id and checks that the check-in or
                // check-out time is now set.
                var stored = Newtonsoft.Json.Linq.JObject.Parse(await OtStore("emp02"))["data"].First(r => (string)r["AttendanceRequestIDval"] == id);
                Assert.NotNull((DateTime?)stored[done]);
            }
            // The supervisor sees where and with which photo the check-in was made.
            var checkin = (DateTime)Newtonsoft.Json.Linq.JObject.Parse(await OtStore("emp02"))["data"].First(r => (string)r["AttendanceRequestIDval"] == id)["CheckinTime"];
            // B64 encodes text as UTF-8 and then as Base64. It is used twice on the photo path
            // below.
            string B64(string text) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
            // The path is built from B64("3"), the check-in time as yyyyMMddHHmmss and "/0", and
            // the whole is encoded again. It is then asked as sup01, the supervisor who approved
            // the request.
            var seen = Newtonsoft.Json.Linq.JObject.Parse(await AppSession.Server("api/OTApprove/GetOTEmployeePhoto/" + B64(B64("3") + "/" + checkin.ToString("yyyyMMddHHmmss") + "/0"), null, "sup01"))["data"];
            // The server returns the latitude as text with a dash where the set position had a
            // dot: 16.8409 comes back as "16-8409".
            Assert.Equal("16-8409", (string)seen["latitude"]);
            Assert.NotEmpty((string)seen["EmployeeDefaultImage"]);
        }
        finally { Environment.SetEnvironmentVariable("OBVERIA_LOCATION", null); }
    }

    /// <summary>A claim against approved overtime is saved, listed, changed and deleted.</summary>
    [Fact]
    public async Task ClaimIsSavedListedUpdatedAndDeleted()
    {
        // A claim needs approved overtime to claim against, so one is filed and approved first on
        // a free day.
        await ApprovedOt("emp02", await FreeOtDay("emp02"), "overtime to claim");
        await using var app = await AppSession.SignedIn("emp02");
        await app.More("ClaimRequest");
        await app.Page("frmClaimRequests");
        // plus.png opens the floating buttons, and ClaimFlBtn picks a plain claim, as opposed to
        // LeaveFromOtFlBtn further down.
        await Screen.Tap("plus.png");
        await Screen.Tap("ClaimFlBtn");
        await app.Page("frm_ClaimRequest");
        // Tapping Label opens the label list, whose SearchBar filters the labels by name.
        await Screen.Tap("Label");
        await Screen.Type("SearchBar", "Leave");
        await Row<ObveRia.Models.Local.LabelModel>(app, "TelerikLabelList", l => l.LabelName == "Leave from OT");
        // A search that finds no label empties the list.
        await Screen.Type("SearchBar", "No such label");
        // Items gives an empty sequence when the list has no item source, so this wait holds
        // whether the source is empty or missing.
        await Until(() => !Items(Find<Element>("TelerikLabelList")).Any());
        await Screen.Type("SearchBar", "Leave");
        await Row<ObveRia.Models.Local.LabelModel>(app, "TelerikLabelList", l => l.LabelName == "Leave from OT");
        await Screen.Tap("Leave from OT");
        // The claim value is typed as text, and 1.5 shows it takes fractions.
        await Screen.Type("ClaimValue", "1.5");
        await Screen.Type("txtReason", "extra hours");
        await Screen.Tap("Save");
        await Popup(app, "Claim request saved successfully.");
        await app.Page("frmClaimRequests");
        var row = await Row<ObveRia.Models.Local.ClaimRequest>(app, "ListViewClaimRequest", r => r.Reason == "extra hours");
        Assert.Equal("Leave from OT", row.LabelName);

        await Screen.Tap("extra hours");
        await app.Page("frm_ClaimRequest");
        await Until(() => Find<Button>("btnUpdate").IsVisible);
        await Screen.Type("ClaimValue", "1");
        await Screen.Tap("Update");
        await Popup(app, "Claim request updated successfully.");
        await app.Page("frmClaimRequests");
        // The stored ClaimValue is a string, so the check looks for "1" in quotes.
        Assert.Contains("\"ClaimValue\":\"1\"", await ClaimStore("emp02"));

        // Waits until the list shows the new value before tapping, so that the form opens the
        // updated claim.
        await Row<ObveRia.Models.Local.ClaimRequest>(app, "ListViewClaimRequest", r => r.Reason == "extra hours" && r.ClaimValue.ToString() == "1");
        await Screen.Tap("extra hours");
        await app.Page("frm_ClaimRequest");
        await Until(() => Find<Button>("btnDelete").IsVisible);
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("Delete");
        await app.Shown("Claim request deleted successfully.");
        await app.Page("frmClaimRequests");
        Assert.DoesNotContain("extra hours", await ClaimStore("emp02"));

        // Leave from OT asks no label nor hours: a full day takes the day's shift hours (8).
        await ApprovedOt("emp02", await FreeOtDay("emp02"), "long overtime", "13:00:00");
        await Screen.Tap("plus.png");
        await Screen.Tap("LeaveFromOtFlBtn");
        await app.Page("frm_ClaimRequest");
        // With the full-day box ticked, no hours are typed, and the stored value comes from the
        // day's shift hours.
        await Screen.Tap("checkboxFullDayLeave");
        await Screen.Type("txtReason", "day off");
        await Screen.Tap("Save");
        await Popup(app, "Claim request saved successfully.");
        var leave = Newtonsoft.Json.Linq.JObject.Parse(await ClaimStore("emp02"))["data"].First(r => (string)r["Reason"] == "day off");
        // A single tuple compare checks RequestType 0, ClaimType 2 and ClaimValue "8" together.
        Assert.Equal((0, 2, "8"), ((int)leave["RequestType"], (int)leave["ClaimType"], (string)leave["ClaimValue"]));
    }

    /// <summary>Once the supervisor has approved a leave or an overtime request, its
    /// form shows it read-only: no update, no delete.</summary>
    [Fact]
    public async Task ApprovedLeaveAndOvertimeCanNoLongerBeChanged()
    {
        var day = await FreeLeaveDay("emp02");
        // Files the leave through the API as emp02, so the approval can follow at once without the
        // app.
        Assert.Contains("saved", await AppSession.Server("api/LeaveRequest/SaveLeaveRequest", new Newtonsoft.Json.Linq.JObject
        {
            ["FromDate"] = day.ToString("yyyy-MM-dd"), ["ToDate"] = day.ToString("yyyy-MM-dd"), ["LeaveID"] = 2, ["LeaveType"] = "2", ["Remark"] = "decided leave",
        }.ToString(), "emp02"));
        // Takes the new leave's id from the server's list by its remark. First picks the earliest
        // match if the remark repeats.
        var leaveId = (string)Newtonsoft.Json.Linq.JObject.Parse(await LeaveStore("emp02"))["data"].First(r => (string)r["Remark"] == "decided leave")["LeaveRequestIdval"];
        // sup01 approves the leave with ApproveStatus 1, and the reply must mention "approved".
        Assert.Contains("approved", await AppSession.Server("api/LeaveApprove/SaveLeaveApprover", $"{{\"LeaveRequestIdval\":\"{leaveId}\",\"ApproveStatus\":1}}", "sup01"));
        await ApprovedOt("emp02", await FreeOtDay("emp02"), "decided overtime");

        await using var app = await AppSession.SignedIn("emp02");
        await Screen.Tap("requested");
        await Screen.Tap("Leave");
        await app.Page("frmLeaveRequests");
        // Waiting for the first load means the Approved tap below comes after that load has
        // finished.
        await Until(() => !Find<ListView>("ListViewLeaveRequest").IsRefreshing);  // the first (Pending) load is done
        await Screen.Tap("Approved");
        await Row<ObveRia.Models.Local.LeaveRequest>(app, "ListViewLeaveRequest", r => r.Remark == "decided leave");
        await Screen.Tap("decided leave");
        await app.Page("frm_LeaveRequest");
        // All three button states are read in one main-thread call. An enabled update or delete
        // button, or a visible save button, fails the test.
        Assert.False(await app.OnMain(() => Find<Button>("btnUpdate").IsEnabled || Find<Button>("btnDelete").IsEnabled || Find<Button>("btnSave").IsVisible));

        await Screen.Back();
        await app.Page("frmLeaveRequests");
        await Screen.Tap("Overtime");
        await app.Page("frmOvertimeRequests");
        await Screen.Tap("Approved");
        await Row<ObveRia.Models.Local.OvertimeRequest>(app, "ListViewOvertimeRequest", r => r.Reason == "decided overtime");
        await Screen.Tap("decided overtime");
        await app.Page("frmOvertimeRequest");
        // The overtime form hides its buttons rather than disabling them. Waiting for the approved
        // message makes the check run after the form has set itself up.
        await Until(() => Find<Label>("lblApprovedMessage").IsVisible);
        Assert.False(await app.OnMain(() => Find<Button>("btnUpdate").IsVisible || Find<Button>("btnDelete").IsVisible || Find<Button>("btnSave").IsVisible));
    }

    /// <summary>
    /// Returns the server's raw JSON for all of the user's overtime requests, up to 100 of them.
    /// The helpers and assertions read its "data" array.
    /// </summary>
    static Task<string> OtStore(string user) =>
        AppSession.Server("api/OTRequest/GetOTRequestList", "{\"Status\":\"All\",\"pageSize\":100}", user);

    /// <summary>
    /// The same query as OtStore, made against the claim list.
    /// </summary>
    static Task<string> ClaimStore(string user) =>
        AppSession.Server("api/ClaimRequest/GetClaimRequestList", "{\"Status\":\"All\",\"pageSize\":100}", user);

    /// <summary>A day of this month on which the user has no overtime request yet.</summary>
    static async Task<DateTime> FreeOtDay(string user)
    {
        // Gathers the start date of every overtime request the user already has.
        var taken = Newtonsoft.Json.Linq.JObject.Parse(await OtStore(user))["data"].Select(r => (DateTime)r["OtFromDate"]).ToList();
        var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        // Tries day 1 through the last day of this month and returns the first day not taken.
        // First throws if every day is taken.
        return Enumerable.Range(0, DateTime.DaysInMonth(first.Year, first.Month)).Select(i => first.AddDays(i)).First(d => !taken.Contains(d));
    }

    /// <summary>An overtime request of the user (22:00, or from, to 23:30 that day), approved by sup01; its id.</summary>
    static async Task<string> ApprovedOt(string user, DateTime day, string reason, string from = "22:00:00")
    {
        // Files the overtime through the API as the user, from the given start time to 23:30 and
        // with OTType null.
        var saved = await AppSession.Server("api/OTRequest/SaveOTRequestWebandMobile", new Newtonsoft.Json.Linq.JObject
        {
            ["AttendanceFromDate"] = day.ToString("yyyy-MM-dd"), ["RequestFrom"] = from, ["RequestTo"] = "23:30:00", ["Reason"] = reason, ["OTType"] = null,
        }.ToString(), user);
        Assert.Contains("saved", saved);
        // The id is looked up by reason, so the reason should be unique among the user's requests,
        // since First takes the earliest match.
        var id = (string)Newtonsoft.Json.Linq.JObject.Parse(await OtStore(user))["data"].First(r => (string)r["Reason"] == reason)["AttendanceRequestIDval"];
        // sup01 approves it, and the reply must contain "1" in quotes.
        Assert.Contains("\"1\"", await AppSession.Server("api/OTApprove/SaveOTApprove",
            $"{{\"IsApprove\":1,\"Status\":\"1\",\"RequestType\":\"1\",\"AttendanceRequestIDval\":\"{id}\"}}", "sup01"));
        return id;
    }

    /// <summary>Waits for the status popup with this message, and closes it.</summary>
    static async Task Popup(AppSession app, string message)
    {
        // Waits for the popup page before reading its Message label, which would not exist
        // earlier.
        await app.Page("StatusPopUpPage");
        Assert.Equal(message, await Screen.OnMain(() => Find<Label>("Message").Text));
        await Screen.Tap("Close");
    }

    /// <summary>
    /// Returns the server's raw JSON for all of the user's leave requests, up to 100. FreeLeaveDay
    /// and the assertions read it.
    /// </summary>
    static async Task<string> LeaveStore(string user) =>
        await AppSession.Server("api/LeaveRequest/GetLeaveRequest", "{\"Status\":\"All\",\"pageSize\":100}", user);

    /// <summary>A working day of this month on which the user has no leave yet.</summary>
    static async Task<DateTime> FreeLeaveDay(string user)
    {
        // Each leave becomes an inclusive from-to range.
        var taken = Newtonsoft.Json.Linq.JObject.Parse(await LeaveStore(user))["data"]
            .Select(r => ((DateTime)r["FromDate"], (DateTime)r["ToDate"])).ToList();
        var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        // Skips Saturdays, Sundays, 25 December and any day inside an existing range. For example,
        // leave from the 3rd to the 5th blocks the 3rd, 4th and 5th.
        return Enumerable.Range(0, DateTime.DaysInMonth(first.Year, first.Month)).Select(i => first.AddDays(i))
            .First(d => d.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday) && !(d.Month == 12 && d.Day == 25)
                && !taken.Any(t => t.Item1 <= d && d <= t.Item2));
    }

    /// <summary>Waits for the list's row that matches, and gives it.</summary>
    static async Task<T> Row<T>(AppSession app, string list, Func<T, bool> match)
    {
        // row is set inside the polled lambda, so after the wait it holds the match the last poll
        // found.
        T row = default;
        await Until(() => (row = Items(Find<Element>(list)).OfType<T>().FirstOrDefault(match)) != null);
        return row;
    }

    /// <summary>
    /// Reads the ItemsSource of either a ListView or a Telerik RadListView. Any other element, or a
    /// null source, gives an empty sequence.
    /// </summary>
    static IEnumerable<object> Items(Element list) => (list switch
    {
        ListView l => l.ItemsSource,
        Telerik.XamarinForms.DataControls.RadListView r => r.ItemsSource,
        _ => null,
    })?.Cast<object>() ?? Enumerable.Empty<object>();

    static async Task Until(Func<bool> done, int seconds = 20)
    {
        // Each poll runs the check on the main thread and treats an exception as "not yet", for
        // example a control that is not on the page so far. It waits 50 ms between polls and 20 s
        // by default, and the timeout message carries Screen.Describe.
        for (var until = DateTime.UtcNow.AddSeconds(seconds); !await Screen.OnMain(() => { try { return done(); } catch (Exception) { return false; } }); await Task.Delay(50))
            if (DateTime.UtcNow > until) throw new TimeoutException("Waited in vain on " + await Screen.OnMain(Screen.Describe));
    }

    /// <summary>An element of the page on top by its name (a XAML name or, for pages built in code, a field).</summary>
    static T Find<T>(string name) where T : Element => (T)(Screen.Top.FindByName(name)
        ?? Screen.Top.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(Screen.Top));
}
