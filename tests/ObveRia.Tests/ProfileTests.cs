/*
 * Drives a signed-in app through the self-service screens by tapping and typing through Screen. It
 * waits on app.Page, app.Until and app.Shown, then checks what the pages show and what the server
 * stores. Each test opens its own session with await using, so the session is disposed when the
 * test ends, pass or fail. Page fields are read through Text by their x:Name. Stored data is read
 * back through AppSession.Server, whose JSON replies are mostly unwrapped from their "data"
 * member.
 */
using Launcher;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

/// <summary>Self-service: personal information, profile photo, QR attachment, family members, payslips, the birthday page.</summary>
public class ProfileTests
{
    /// <summary>
    /// Fetches the user's profile from the server and returns only the object under "data", so
    /// callers index the stored fields such as Phone directly.
    /// </summary>
    static async Task<JObject> MyProfile(string user) =>
        (JObject)JObject.Parse(await AppSession.Server("api/employeeprofileweb/GetEmployeeProfileInformationWeb", null, user))["data"];

    /// <summary>
    /// Reads a named control's text: a Label's Text, or the Text property of any InputView, looked
    /// up by reflection. A null text comes back as "", so waits can compare against ""; an unknown
    /// name or another element type gives null.
    /// </summary>
    static string Text(Page page, string name) => page.FindByName<Element>(name) switch
    {
        Label l => l.Text ?? "",
        InputView i => i.GetType().GetProperty("Text").GetValue(i) as string ?? "",
        _ => null,
    };


    [Fact]
    public async Task TheDashboardAvatarOpensMyProfileAndEditSavesItToTheServer()
    {
        // Signs in as emp02; the same user is read back from the server at the end.
        await using var app = await AppSession.SignedIn("emp02");
        await Screen.Tap("imgLoginUserPhoto");
        var page = await app.Page("frmEmployeeInformation");
        // The profile fills in after a server call, and this wait keeps the reads below from
        // seeing an empty page.
        await app.Until(() => Text(page, "emp_Email") != "");
        Assert.Equal("12/ABC(N)100003", await app.OnMain(() => Text(page, "emp_Nrc")));
        Assert.Equal("Officer", await app.OnMain(() => Text(page, "lblDesignation")));

        await Screen.Tap("Edit");
        var edit = await app.Page("frmEmployeeEdit");
        // The edit form loads its own copy. Waiting until its e-mail matches the profile's keeps
        // the typing below from being overwritten by a late load.
        await app.Until(() => Text(edit, "emp_Email") == Text(page, "emp_Email"));
        // A time-of-day suffix makes the number differ between runs, so the checks cannot pass on
        // a value left by an earlier run; 14:05:09.3 gives 09421405093.
        var phone = "0942" + DateTime.Now.ToString("HHmmssf");
        await Screen.Type("emp_Phone", phone);
        await Screen.Type("emp_ContactAddress", "No. 9, Inya Road, Yangon");
        await Screen.Tap("btnSave");
        // The expected alert text is read from the app's own resources for the current UI culture,
        // so it follows the app's wording.
        var saved = new System.Resources.ResourceManager("ObveRia.Resources.AppResources", typeof(ObveRia.App).Assembly).GetString("SaveSuccess");
        Assert.Contains(saved, await app.Shown("[alert]"));

        // Back on the profile, which reads the saved values again.
        await app.Page("frmEmployeeInformation");
        // Waiting for this run's phone number shows the reload has finished before the address is
        // compared.
        await app.Until(() => Text(page, "emp_Phone") == phone);
        Assert.Equal("No. 9, Inya Road, Yangon", await app.OnMain(() => Text(page, "emp_ContactAddress")));
        // The server copy is checked as well, so a page that only echoed the typed values would
        // not pass.
        var stored = await MyProfile("emp02");
        Assert.Equal(phone, (string)stored["Phone"]);
        Assert.Equal("No. 9, Inya Road, Yangon", (string)stored["ContactAddress"]);
    }

    [Fact]
    public async Task APhotoFromTheGalleryIsShrunkAndUploadedAsMyProfilePhoto()
    {
        // A fresh temporary directory per run keeps the picked file from clashing with one left by
        // an earlier test.
        var picked = Path.Combine(Directory.CreateTempSubdirectory("obveria-photo-").FullName, "holiday.jpg");
        // Builds an 800×600 single-colour JPEG at quality 90 as the picture the gallery returns.
        // The bitmap is disposed once its bytes are written.
        using (var bitmap = new SkiaSharp.SKBitmap(800, 600))
        {
            bitmap.Erase(new SkiaSharp.SKColor(30, 120, 200));
            using var data = SkiaSharp.SKImage.FromBitmap(bitmap).Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 90);
            File.WriteAllBytes(picked, data.ToArray());
        }
        await using var app = await AppSession.SignedIn("emp02");
        await Screen.Tap("imgLoginUserPhoto");
        await app.Page("frmEmployeeInformation");
        // Tapping the photo a second time, now on the profile page, opens the camera-or-gallery
        // choice.
        await Screen.Tap("imgLoginUserPhoto");
        await app.Page("CameraorGalleryPopupPage");
        // The path is queued before From Gallery is tapped, so the picker that tap opens receives
        // it as the user's choice.
        HostUser.UserAnswers.Queue(picked);
        await Screen.Tap("From Gallery");
        await app.Page("ImageEditorforProfilePhoto");
        await Screen.Tap("saveIcon");
        Assert.Contains("Upload", await app.Shown("[alert]"));
        await app.Page("frmEmployeeInformation");

        // The stored photo comes back from the server as base64 text under "data".
        var photo = (string)JObject.Parse(await AppSession.Server("mobile/File/Mobile_GetEmployeeLoginPhoto", "{\"Val\":1}", "emp02"))["data"];
        using var uploaded = SkiaSharp.SKBitmap.Decode(Convert.FromBase64String(photo));
        // The uploaded image keeps the 4:3 shape at a width of 170: 600 × 170 / 800 = 127.5, which
        // ends as 127.
        Assert.Equal((170, 127), (uploaded.Width, uploaded.Height));
        // The profile shows (and keeps) the new photo.
        await app.Until(() => Xamarin.Essentials.Preferences.Get("login_photo", "") == photo);
    }

    [Fact]
    public async Task TheQrIconOnMyProfileShowsMyQrCode()
    {
        await using var app = await AppSession.SignedIn("emp02");
        await Screen.Tap("imgLoginUserPhoto");
        var profile = await app.Page("frmEmployeeInformation");
        await Screen.Tap("qrcode.png");
        var page = await app.Page("frmMyAttachment");
        // The QR code is shown in a RadImageEditor named QRCode. The wait below treats its Source
        // becoming a StreamImageSource as the sign that the code has arrived.
        var editor = (Telerik.XamarinForms.ImageEditor.RadImageEditor)page.FindByName("QRCode");
        await app.Until(() => editor.Source is StreamImageSource);
        var stream = await ((IStreamImageSource)editor.Source).GetStreamAsync();
        using var qr = SkiaSharp.SKBitmap.Decode(stream);
        // A QR code: square, a light quiet zone round the dark corner of the top-left finder pattern.
        Assert.True(qr.Width > 100 && qr.Width == qr.Height);
        // Walks down the diagonal from the top-left to the first dark pixel, a red value under
        // 128.
        var corner = Enumerable.Range(0, qr.Width).First(i => qr.GetPixel(i, i).Red < 128);
        // corner > 0 needs light pixels before that point, the quiet zone. Dark pixels two steps
        // right and two steps down show the diagonal hit the corner of a dark border, not a lone
        // dot.
        Assert.True(corner > 0 && qr.GetPixel(corner + 2, corner).Red < 128 && qr.GetPixel(corner, corner + 2).Red < 128);
        // With a code shown, the NoQRCode placeholder view must stay hidden.
        Assert.False(await app.OnMain(() => ((View)page.FindByName("NoQRCode")).IsVisible));
    }

    [Fact]
    public async Task AFamilyMemberIsAddedEditedAndDeletedFromMyProfile()
    {
        await using var app = await AppSession.SignedIn("emp02");
        await Screen.Tap("imgLoginUserPhoto");
        var profile = await app.Page("frmEmployeeInformation");
        await Screen.Tap("Family");
        await Screen.Tap("plus.png");

        var form = await app.Page("frmFamilyEdit");
        var relation = form.FindByName<Telerik.XamarinForms.Input.RadListPicker>("FamilyRelation");
        var status = form.FindByName<Telerik.XamarinForms.Input.RadListPicker>("FamilyStatus");
        // The relation and status pickers get their choices asynchronously; typing "Mother" or
        // "Dependent" before they have items would find nothing to select.
        await app.Until(() => relation.ItemsSource.Cast<object>().Any() && status.ItemsSource.Cast<object>().Any());
        // Milliseconds make the name unique per run, so every lookup by name below finds only this
        // run's member.
        var name = "Daw Hla " + DateTime.Now.ToString("HHmmssfff");
        await Screen.Type("FamilyMemberName", name);
        await Screen.Tap("Female");
        await Screen.Type("FamilyRelation", "Mother");
        await Screen.Type("FamilyStatus", "Dependent");
        await Screen.Type("FamilyDOB", "1968-03-05");
        await Screen.Type("FamilyNRC", "12/ABC(N)200001");
        await Screen.Tap("plus.png");
        await Screen.Tap("plus.png");
        await Screen.Type("FamilyRemark", "Lives with me");
        await Screen.Tap("SaveorEdit");
        Assert.Contains("saved", await app.Shown("[toast]"));

        // Back on the family list, which the server's store now holds the member for.
        await app.Page("frmEmployeeInformation");
        var list = profile.FindByName<Telerik.XamarinForms.DataControls.RadListView>("FamilyListView");
        // Looks up this run's member in whatever ItemsSource the list holds at the time of the
        // call, or returns null. Each poll therefore sees a reloaded list.
        ObveRia.Models.Local.FamilyModel Listed() => ((IEnumerable<ObveRia.Models.Local.FamilyModel>)list.ItemsSource).FirstOrDefault(m => m.DependentName == name);
        // Both are assigned inside the Until predicates, so after each wait they hold the item the
        // successful poll found.
        ObveRia.Models.Local.FamilyModel added = null, edited = null;
        await app.Until(() => (added = Listed()) != null);
        Assert.True(await app.OnMain(() => profile.FindByName<View>("FamilyListStackLayout").IsVisible));
        // DOB is compared by its Date so a time part cannot matter; .Value throws if no birth date
        // was stored. Gender true goes with the Female choice and Female.png.
        Assert.Equal(("Mother", "Dependent", new DateTime(1968, 3, 5), true, 2, "Female.png"), (added.Relation, added.Status, added.DOB.Value.Date, added.Gender, added.Count, added.GenderImage));

        // Edit: the row's pencil opens the form filled in; a new remark and NRC are saved.
        await Screen.TapInRow(name, "edit.png");
        form = await app.Page("frmFamilyEdit");
        Assert.Equal(name, await app.OnMain(() => Text(form, "FamilyMemberName")));
        await Screen.Type("FamilyNRC", "12/ABC(N)200002");
        await Screen.Type("FamilyRemark", "Moved to Mandalay");
        await Screen.Tap("SaveorEdit");
        await app.Page("frmEmployeeInformation");
        // The form edits the row's item in place; the list then reloads it from the server.
        await app.Until(() => (edited = Listed()) != added && edited?.Remark == "Moved to Mandalay");
        Assert.Equal(("12/ABC(N)200002", "Mother", "Dependent", true, 2), (edited.NRC, edited.Relation, edited.Status, edited.Gender, edited.Count));

        // Delete: the row's bin asks first; No keeps the member, Yes removes it.
        HostUser.UserAnswers.Queue(false);
        // The queued false answers the delete confirmation with No.
        await Screen.TapInRow(name, "delete.png");
        await app.Shown("[confirm]");
        // After No, the server must still hold the member.
        Assert.Contains(JObject.Parse(await AppSession.Server("api/familydata/GetEmployeeDependentWeb", null, "emp02"))["data"], d => (string)d["DependentName"] == name);
        HostUser.UserAnswers.Queue(true);
        await Screen.TapInRow(name, "delete.png");
        // The wait also needs the list enabled again before the server is queried.
        await app.Until(() => Listed() == null && list.IsEnabled);
        var stored = JObject.Parse(await AppSession.Server("api/familydata/GetEmployeeDependentWeb", null, "emp02"))["data"];
        Assert.DoesNotContain(stored, d => (string)d["DependentName"] == name);
    }

    [Fact]
    public async Task MorePayslipListsMyPayslipsAndOpensAndDownloadsTheMonthsPdf()
    {
        await using var app = await AppSession.SignedIn("emp01");
        await app.More("Payslip");
        var page = await app.Page("PayslipListPage");
        var list = page.FindByName<ListView>("PayslipListView");
        // emp01 has exactly three payslips; the list fills asynchronously, so the count is polled.
        await app.Until(() => list.ItemsSource.Cast<object>().Count() == 3);
        var months = await app.OnMain(() => list.ItemsSource.Cast<ObveRia.Models.Local.PayslipModel>().Select(p => p.PaymonthDate).ToList());
        // The months must arrive newest first.
        Assert.Equal(new[] { new DateTime(2026, 11, 1), new DateTime(2026, 10, 1), new DateTime(2026, 9, 1) }, months);

        // The October row asks first, then the viewer fetches that month's PDF and hands it to the PDF app.
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("Oct-2026 ( 1 - 31 )");
        Assert.Contains("Oct-2026", await app.Shown("[alert] Payslip"));
        await app.Page("PayslipViewerPage");
        // app.Shown returns the logged line; cutting off the "[open] " prefix leaves the path of
        // the file handed to the PDF app.
        var opened = (await app.Shown("[open]"))["[open] ".Length..];
        // Read as ASCII, the PDF's plain-text parts can be searched for the %PDF header and the
        // title and name strings.
        var pdf = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(opened));
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains("(Payslip October 2026)", pdf);
        Assert.Contains("Aung Min", pdf);

        await Screen.Tap("downloadBtn");
        Assert.Contains("Successfully Downloaded", await app.Shown("[alert] Payslip: Successfully"));
        // The download goes to a Payslips folder under the public Downloads directory, named by
        // month, with a wildcard for the rest.
        var saved = Directory.GetFiles(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath + "/Payslips", "October 2026 Payslip For *.pdf");
        // Assert.Single fails on zero or several matches. The saved file's ASCII text must equal
        // the viewed PDF's.
        Assert.Equal(pdf, System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Assert.Single(saved))));
    }

    [Fact]
    public async Task ThePayslipPasswordIsChangedFromThePayslipListAndAWrongCurrentOneIsRefused()
    {
        await using var app = await AppSession.SignedIn("emp01");
        await app.More("Payslip");
        await app.Page("PayslipListPage");
        await Screen.Tap("imgChgPass");
        await app.Page("ChangePayslipPasswordPage");
        await Screen.Type("currentpassword", "Wr0ngPass!");
        await Screen.Type("newpassword", "Sl1pSecret!");
        await Screen.Type("confirmpassword", "Sl1pSecret!");
        await Screen.Tap("btnChange");
        // The refusal is matched case-insensitively on "incorrect".
        Assert.Contains("incorrect", (await app.Shown("[alert] Change")).ToLowerInvariant());
        // A confirmation that differs keeps Change off, also when the current password is typed last.
        await Screen.Type("confirmpassword", "Sl1pSecret?");
        await Screen.Type("currentpassword", "Passw0rd!");
        // Screen.Tap throws InvalidOperationException on the disabled button, which is how the
        // test shows Change stays off.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Screen.Tap("btnChange"));
        await Screen.Type("confirmpassword", "Sl1pSecret!");
        await Screen.Tap("btnChange");
        await app.Page("frmMoreMenu");
        // The server accepting the new password proves the change was stored. This reply carries
        // validatePassword at its top level, not under "data".
        var check = JObject.Parse(await AppSession.Server("mobile/EmployeeProfile/ValidatePayslipPassword", "{\"Password\":\"Sl1pSecret!\"}", "emp01"));
        Assert.Equal("true", (string)check["validatePassword"]);
    }

    [Fact]
    public async Task ACompanyWithPayslipPasswordsAsksForItBeforeThePayslipList()
    {
        // gld01 of the company "gold" (UsePayslipPassword "1"); the payslip password starts as the sign-in one.
        await using var app = await AppSession.SignedIn("gld01", "gold");
        await app.More("Payslip");
        await app.Page("ConfirmPasswordPopUp");
        // OK with an empty field gives a fill-in alert; a wrong password gives another. Only the
        // sign-in password then opens the list.
        await Screen.Tap("OK");
        await app.Shown("[alert] Payslip Password: Please fill the password");
        await Screen.Type("PasswordEntry", "Wr0ngPass!");
        await Screen.Tap("OK");
        await app.Shown("[alert] Payslip Password: Wrong PayslipPassword");
        await Screen.Type("PasswordEntry", "Passw0rd!");
        await Screen.Tap("OK");
        await app.Page("PayslipListPage");
        // Screen.Describe returns the screen as text; waiting for the newest month's label shows
        // the rows have been drawn.
        await app.Until(() => Screen.Describe().Contains("Nov-2026"));
    }

    [Fact]
    public async Task ABirthdayPushOpensTheBirthdayPageWhenTapped()
    {
        await using var app = await AppSession.SignedIn("emp01");
        // form_name names the page type to open; request_id and val are sent as "0".
        HostUser.PushMessages.Send(new Dictionary<string, string>
        {
            ["icon_url"] = "", ["title_message"] = "Happy Birthday", ["body_message"] = "Many happy returns, Aung Min!",
            ["form_name"] = "ObveRia.Pages.Birthday.BirthdayPage", ["request_id"] = "0", ["val"] = "0",
        });
        await app.Shown("[notification]");
        var notifications = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);
        // Last throws if no active notification has this title, so a missing notification fails
        // here.
        await Screen.OnMain(() => { notifications.ActiveNotifications.Last(n => n.Title == "Happy Birthday").Tap(); return true; });
        var page = await app.Page("BirthdayPage");
        // The page must show the signed-in user's name and a non-empty first wish.
        await app.Until(() => Text(page, "lblUserName") == "Aung Min");
        Assert.NotEqual("", await app.OnMain(() => Text(page, "FirstWish")));
    }
}
