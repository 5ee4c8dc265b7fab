/*
 * Drives each sign-in path from a fresh start: language choice, password login, single sign-on,
 * two-factor codes, and forced, forgotten and changed passwords. Results are checked in four
 * places: the session log, Preferences, a direct call to the server's token check, and the store
 * file the HR server writes. ServerStore finds that file by searching /proc for the server process
 * whose environment names AppSession.ServerUrl. SentCode reads one-time codes from it, which stand
 * in for a message the user would receive. Alert polls the log for an "[alert]" line, as Until
 * does for the screen.
 */
using Launcher;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

/// <summary>Signing in: single sign-on, the silent re-login, two-factor codes, forced, forgotten and changed passwords.</summary>
public class SignInTests
{
    /// <summary>A first start, the language chosen, the login page shown.</summary>
    static async Task<AppSession> LoginPage()
    {
        // A first start shows the language choice, and picking English leads to SplashPage, which
        // holds the login fields.
        var app = await AppSession.FirstStart();
        await app.Page("SelectLanguage");
        await Screen.Tap("English");
        await app.Page("SplashPage");
        return app;
    }

    static async Task TypeSignIn(string user, string password = "Passw0rd!")
    {
        // Every sign-in uses customer code "demo" and, unless told otherwise, the password
        // "Passw0rd!".
        await Screen.Type("txtCustomerCode", "demo");
        await Screen.Type("txtUserID", user);
        await Screen.Type("txtPassword", password);
    }

    /// <summary>The HR server's store as it saved it (the one-time codes it "sent" are there).</summary>
    static JObject ServerStore()
    {
        // Searches each /proc entry for the server's process, and skips entries whose environ
        // cannot be read.
        foreach (var proc in Directory.GetDirectories("/proc"))
        {
            string[] env;
            // environ holds NAME=value pairs separated by NUL characters.
            try { env = File.ReadAllText(Path.Combine(proc, "environ")).Split('\0'); }
            catch (Exception) { continue; }
            // Split('=', 2) keeps any later '=' inside the data folder's path.
            if (env.Contains("OBVERIA_SERVER_URLS=" + AppSession.ServerUrl))
                return JObject.Parse(File.ReadAllText(Path.Combine(env.First(e => e.StartsWith("OBVERIA_SERVER_DATA=")).Split('=', 2)[1], "store.json")));
        }
        // Reached only when no process carries the server's URL in its environment.
        throw new InvalidOperationException("The HR server's store was not found");
    }

    /// <summary>The code the server last sent the employee for this purpose ("twofactor", "reset").</summary>
    static string SentCode(int employeeID, string purpose) =>
        (string)ServerStore()["otps"].Single(o => (int)o["EmployeeID"] == employeeID && (string)o["Purpose"] == purpose)["Code"];

    /// <summary>What the server answers the app's own token on mobile/AuthenticationTest/AuthenticateToken.</summary>
    static async Task<(int status, string body)> CheckToken(string token)
    {
        // Asks the server directly with the token as a bearer header, apart from the app's own
        // client.
        using var http = new HttpClient { BaseAddress = new Uri(AppSession.ServerUrl) };
        var request = new HttpRequestMessage(HttpMethod.Post, "mobile/AuthenticationTest/AuthenticateToken");
        request.Headers.Add("Authorization", "Bearer " + token);
        var reply = await http.SendAsync(request);
        return ((int)reply.StatusCode, await reply.Content.ReadAsStringAsync());
    }

    /// <summary>Waits for an alert of this session whose text contains this.</summary>
    static async Task Alert(AppSession app, string text)
    {
        // Polls the session log every 50 ms for up to 20 s. On timeout it reports the last 30 log
        // lines.
        for (var until = DateTime.UtcNow.AddSeconds(20); !app.Log.Any(l => l.StartsWith("[alert]") && l.Contains(text)); await Task.Delay(50))
            if (DateTime.UtcNow > until) throw new TimeoutException($"No alert \"{text}\"; the log:\n{string.Join("\n", app.Log.TakeLast(30))}");
    }

    /// <summary>
    /// The first try uses an employee code the company lacks and must end back on the login page.
    /// The second one signs in.
    /// </summary>
    [Fact]
    public async Task SingleSignOnAsksTheEmployeeCodeAndSignsInThroughTheBrowser()
    {
        await using var app = await LoginPage();
        await Screen.Type("txtCustomerCode", "demo");

        // An employee code the company does not have: the sign-in page never sends the browser back.
        await Screen.Tap("lblSSO");
        await app.Page("SOSPopPupPage");
        await Screen.Type("EmpCode", "nobody");
        // Queues a yes for the question that ok asks before the browser opens.
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("ok");
        // The opened address carries the customer code, "Mobile" and the employee code in its
        // path.
        await app.Shown("[browser] " + AppSession.ServerUrl + "/api/sso/ssourl/Microsoft/demo_Mobile_nobody_");
        await app.Page("SplashPage");

        await Screen.Tap("lblSSO");
        await app.Page("SOSPopPupPage");
        await Screen.Type("EmpCode", "emp02");
        HostUser.UserAnswers.Queue(true);
        await Screen.Tap("ok");
        await app.Page("DashboardPage");
        Assert.Equal("4", Preferences.Get("SignIn", ""));
        // The saved token must be one the server accepts, and it must belong to emp02.
        var (status, body) = await CheckToken(Preferences.Get("access_token", ""));
        Assert.Equal(200, status);
        Assert.Equal("emp02", (string)JObject.Parse(body)["data"]["EmployeeCode"]);
        Assert.Equal("4", (string)JObject.Parse(body)["data"]["SignIn"]);
    }

    /// <summary>A token the server does not know (it has forgotten it) is answered "The Token has expired".</summary>
    const string Expired = "0123456789abcdef";

    [Fact]
    public async Task AnExpiredTokenSignsInAgainSilentlyOnResumeAndOnStartWhenRememberedElseTheLoginPageShows()
    {
        await using var app = await LoginPage();
        await TypeSignIn("emp02");
        // Remember me is switched on here. The last part of the test shows that without it, an
        // expired token ends on the login page.
        await Screen.Tap("RemembermeSwitch");
        await Screen.Tap("btnLogin");
        await app.Page("DashboardPage");

        // The user leaves the app and comes back: App checks the token and signs in again.
        Preferences.Set("access_token", Expired);
        // Sets the token both in memory and in Preferences. It then runs the activity through
        // pause, stop, start and resume on the main thread, which makes the app check the token on
        // resume.
        await Screen.OnMain(() => { ObveRia.Util.HttpGlobalFunction._ACCESS_TOKEN = Expired; app.Activity.PerformPause(); app.Activity.PerformStop(); app.Activity.PerformStart(); app.Activity.PerformResume(); return true; });
        // Waits up to 20 s for the expired token to be replaced. The check below fails if it never
        // was.
        for (var until = DateTime.UtcNow.AddSeconds(20); Preferences.Get("access_token", "") == Expired && DateTime.UtcNow < until;) await Task.Delay(50);
        Assert.Equal(200, (await CheckToken(Preferences.Get("access_token", ""))).status);
        await app.Page("DashboardPage");

        // The next start finds it expired: LoadingPage signs in again.
        Preferences.Set("access_token", Expired);
        await using var again = await app.Restart();
        await again.Page("DashboardPage");
        // The log must show LoadingPage and never SplashPage, so the login page was skipped.
        Assert.Contains("[page] LoadingPage", again.Log);
        Assert.DoesNotContain(again.Log, l => l.Contains("SplashPage"));
        var token = Preferences.Get("access_token", "");
        Assert.NotEqual(Expired, token);
        Assert.Equal(200, (await CheckToken(token)).status);

        // Not remembered: an expired token ends on the login page.
        Preferences.Set("RemembermeSwitch", "False");
        Preferences.Set("access_token", Expired);
        await using var third = await again.Restart();
        await third.Page("SplashPage");
    }

    // The code's acceptance is left out: OtpAuthenticationPage is a modal, and App.GoToRoot() then sets
    // an AppShell as MainPage, which the Android stand-in's page presenter does not survive (it spins
    // popping the modal through the new shell).
    [Fact]
    public async Task TwoFactorSignInShowsThePrefixOfTheCodeTheServerSentRefusesAWrongCodeAndTakesTheRightOne()
    {
        await using var app = await LoginPage();
        await TypeSignIn("otp01");
        await Screen.Tap("btnLogin");
        var page = await app.Page("OtpAuthenticationPage");
        var prefix = "";
        // Polls the Prefix label until it has text, for up to 20 s.
        for (var until = DateTime.UtcNow.AddSeconds(20); prefix == "" && DateTime.UtcNow < until; await Task.Delay(50))
            prefix = await app.OnMain(() => page.FindByName<Label>("Prefix").Text ?? "");
        // Codes have the form prefix-digits: the page shows the prefix, and the user types the
        // digits.
        var code = SentCode(4, "twofactor");
        Assert.Equal(code.Split('-')[0], prefix);

        // Picks a six-digit code that cannot equal the sent one.
        await Screen.Type("OTP", code.EndsWith("000000") ? "111111" : "000000");
        await Screen.Tap("Verify");
        await Alert(app, "The code is wrong or has expired.");
        await app.Page("OtpAuthenticationPage");
        // A wrong try leaves the sent code unchanged in the store.
        Assert.Equal(code, SentCode(4, "twofactor"));

        // The right code signs in to the shell.
        await Screen.Type("OTP", code.Split('-')[1]);
        await Screen.Tap("Verify");
        await app.Page("DashboardPage");
    }

    [Fact]
    public async Task AForcedPasswordChangeAtSignInKeepsToThePolicyThenTheNewPasswordSignsIn()
    {
        await using var app = await LoginPage();
        await TypeSignIn("new01");
        await Screen.Tap("btnLogin");
        await app.Page("RequireChangePasswordPage");

        // A password that breaks the policy is refused with an alert, and the page stays open.
        await Screen.Type("newpassword", "weakpassword");
        await Screen.Type("confirmpassword", "weakpassword");
        await Screen.Tap("btnChange");
        await Alert(app, "Password policy");
        await app.Page("RequireChangePasswordPage");

        await Screen.Type("newpassword", "N3w-Passw0rd!");
        await Screen.Type("confirmpassword", "N3w-Passw0rd!");
        await Screen.Tap("btnChange");
        await app.Page("SplashPage");
        // The default "x" tells an emptied token apart from a missing one: after the change it
        // must be empty.
        Assert.Equal("", Preferences.Get("access_token", "x"));
        // The new password must then work for a normal sign-in.
        await app.SignIn("new01", "N3w-Passw0rd!");
    }

    [Fact]
    public async Task AForgottenPasswordIsResetWithTheCodeSentToTheRegisteredContact()
    {
        await using var app = await LoginPage();
        await Screen.Type("txtCustomerCode", "demo");
        await Screen.Type("txtUserID", "fgt01");
        await Screen.Tap("lblForgotPassword");
        var page = await app.Page("forgotpasswordpage");
        var asked = "";
        // Waits for the email field's placeholder to be set, which shows the page has asked for
        // the contact it wants.
        for (var until = DateTime.UtcNow.AddSeconds(20); asked == "" && DateTime.UtcNow < until; await Task.Delay(50))
            asked = await app.OnMain(() => page.FindByName<Entry>("emailValue").Placeholder ?? "");
        Assert.Equal("Email or Phone", asked);

        // An address other than the registered one is refused, and the page stays open.
        await Screen.Type("emailValue", "someone@demo.example");
        await Screen.Tap("recover");
        await Alert(app, "The e-mail is not the one registered for this employee.");
        await app.Page("forgotpasswordpage");

        await Screen.Type("emailValue", "fgt01@demo.example");
        await Screen.Tap("recover");
        await app.Page("VerificationPage");
        // Reads the reset code that the server stored for employee 6 and types its digits.
        await Screen.Type("OTP", SentCode(6, "reset").Split('-')[1]);
        await Screen.Type("newpassword", "Res3t-Passw0rd!");
        await Screen.Type("confirmpassword", "Res3t-Passw0rd!");
        await Screen.Tap("Verify");
        // A successful reset returns to the login page, and the store then holds the new password
        // for fgt01.
        await app.Page("SplashPage");
        // (Signing in from here is left out: this login page is a modal, see the two-factor test.)
        Assert.Equal("Res3t-Passw0rd!", (string)ServerStore()["employees"].Single(e => (string)e["EmployeeCode"] == "fgt01")["Password"]);
    }

    [Fact]
    public async Task AForgottenPasswordTakesTheRegisteredEmailWrittenWithCapitals()
    {
        await using var app = await LoginPage();
        await Screen.Type("txtCustomerCode", "demo");
        await Screen.Type("txtUserID", "fgt01");
        await Screen.Tap("lblForgotPassword");
        var page = await app.Page("forgotpasswordpage");
        // The placeholder being set shows the page has loaded before the address is typed.
        await app.Until(() => page.FindByName<Entry>("emailValue").Placeholder != null);
        // The registered address in different capitals still leads on to the code page.
        await Screen.Type("emailValue", "Fgt01@Demo.example");
        await Screen.Tap("recover");
        await app.Page("VerificationPage");
    }

    [Fact]
    public async Task ChangePasswordFromMoreRefusesAWrongCurrentPasswordThenTheNewOneSignsIn()
    {
        await using var app = await AppSession.SignedIn("chg01");
        // Change Password is reached through the More menu of a signed-in session.
        await app.More("Change Password");
        await app.Page("frmEmployeeChangePassword");

        await Screen.Type("currentpassword", "Wrong-Passw0rd");
        await Screen.Type("newpassword", "Chang3d-Passw0rd!");
        await Screen.Type("confirmpassword", "Chang3d-Passw0rd!");
        await Screen.Tap("btnChange");
        // A wrong current password is refused with an alert, and the page stays open.
        await Alert(app, "Incorrect password");
        await app.Page("frmEmployeeChangePassword");

        // Only the current password is retyped; the new and confirm fields keep what was typed
        // before.
        await Screen.Type("currentpassword", "Passw0rd!");
        await Screen.Tap("btnChange");
        // A successful change returns to the login page, where the new password must sign in.
        await app.Page("SplashPage");
        await app.SignIn("chg01", "Chang3d-Passw0rd!");
    }
}
