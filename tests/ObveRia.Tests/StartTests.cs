using Launcher;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

/// <summary>The start: MainActivity on the Android stand-in against the HR server stand-in.</summary>
public class StartTests
{
    [Fact]
    public async Task FirstStartChoosesLanguageSignsInToTheUsersTabsAndASecondStartGoesStraightToTheShell()
    {
        await using var app = await AppSession.FirstStart();
        await app.Page("SelectLanguage");
        await Screen.Tap("Myanmar");
        await app.SignIn("emp01");
        // The language chosen at the first start is kept through the sign-in, on the phone and as the user's.
        Assert.Equal("Myanmar", Xamarin.Essentials.Preferences.Get("selectedLang", ""));
        Assert.Equal(1, (int)Newtonsoft.Json.Linq.JObject.Parse(await AppSession.Server("mobile/AuthenticationTest/AuthenticateToken", null, "emp01"))["data"]?["LanguageStatus"]);

        // emp01's menu grants check-in and requests but no approvals.
        var tabs = await app.OnMain(() => ((Shell)Application.Current.MainPage).Items.SelectMany(i => i.Items).Select(t => ((FileImageSource)t.Icon).File).ToList());
        Assert.Equal(new[] { "dashbord.png", "location.png", "requested.png", "more.png" }, tabs);

        await using var again = await app.Restart();
        await again.Page("DashboardPage");
        Assert.Contains("[page] LoadingPage", again.Log);
        Assert.DoesNotContain(again.Log, l => l.Contains("SplashPage") || l.Contains("SelectLanguage"));
    }

    [Fact]
    public async Task ASupervisorGetsTheApprovalsTabAndLogoutGoesBackToTheLoginPage()
    {
        await using var app = await AppSession.SignedIn("sup01");
        var tabs = await app.OnMain(() => ((Shell)Application.Current.MainPage).Items.SelectMany(i => i.Items).Select(t => ((FileImageSource)t.Icon).File).ToList());
        Assert.Contains("approved.png", tabs);

        await app.More("Logout");
        await app.Page("SplashPage");
        Assert.Equal("", Xamarin.Essentials.Preferences.Get("access_token", "x"));
    }
}
