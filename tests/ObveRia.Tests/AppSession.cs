using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Looper = Android.OS.Looper;
using Launcher;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObveRia.Tests;

/// <summary>
/// The app as a user runs it: the HR server stand-in on a free loopback port (one per test run,
/// its store fresh), the main looper, and MainActivity opened on the Android stand-in over a fresh
/// app-data folder. Pages, alerts and notifications are read from the host log; touches go through
/// the launcher's Screen.
/// </summary>
public sealed class AppSession : IAsyncDisposable
{
    static readonly Lazy<string> server = new(StartServer);

    /// <summary>The test phone's clock (and the server's) stands in a zone where it is midday,
    /// inside the seeded day shifts' check-in hours, whatever the hour of the run: the check-in
    /// page refuses a check-in before the shift's earliest in-time.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void MiddayClock()
    {
        var hours = 12 - DateTime.UtcNow.Hour;
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (hours > 0 ? "-" : "+") + Math.Abs(hours));
        TimeZoneInfo.ClearCachedData();
    }
    public static string ServerUrl => server.Value;

    public IxtaRa.MainActivity Activity { get; private set; }
    public string DataFolder { get; }
    int logFrom;

    AppSession(string dataFolder) { DataFolder = dataFolder; }

    /// <summary>Opens the app over a new, empty app-data folder (a first start).</summary>
    public static Task<AppSession> FirstStart() =>
        Start(Directory.CreateTempSubdirectory("obveria-app-").FullName);

    /// <summary>Opens the app again over this session's app data (the user starts it again,
    /// or a tapped notification does with its intent).</summary>
    public async Task<AppSession> Restart(Android.Content.Intent launch = null)
    {
        await Phone.Close(Activity);
        return await Start(DataFolder, launch);
    }

    static async Task<AppSession> Start(string dataFolder, Android.Content.Intent launch = null)
    {
        _ = ServerUrl;
        Environment.SetEnvironmentVariable("OBVERIA_DATA", dataFolder);
        if (Looper.MainLooper == null) Looper.StartMainLooper();
        HostUser.UserAnswers.Clear();
        var session = new AppSession(dataFolder) { logFrom = HostUser.HostLog.Lines.Count };
        session.Activity = await Phone.Open(launch);
        return session;
    }

    /// <summary>A first start, the language chosen, and the user signed in to the shell.</summary>
    public static async Task<AppSession> SignedIn(string user, string company = "demo")
    {
        var app = await FirstStart();
        await app.Page("SelectLanguage");
        await Screen.Tap("English");
        await app.SignIn(user, company: company);
        return app;
    }

    /// <summary>Signs in on the login page with the seeded company and password, and waits for the shell.</summary>
    public async Task SignIn(string user, string password = "Passw0rd!", string company = "demo")
    {
        await Page("SplashPage");
        await Screen.Type("txtCustomerCode", company);
        await Screen.Type("txtUserID", user);
        await Screen.Type("txtPassword", password);
        await Screen.Tap("btnLogin");
        await Page("DashboardPage");
    }

    /// <summary>Opens an entry of the More tab.</summary>
    public async Task More(string entry)
    {
        await Screen.Tap("more");
        await Page("frmMoreMenu");
        await Screen.Tap(entry);
    }

    /// <summary>Waits until the page on top is of this type, and gives it.</summary>
    public async Task<Page> Page(string type, int seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            var top = await Screen.OnMain(() => Screen.Top);
            // Shown by this session's app: a page is also in the log, a popup is not.
            if (top?.GetType().Name == type && (top is Rg.Plugins.Popup.Pages.PopupPage || Log.Any(l => l.StartsWith("[page]") && l.Contains(type))))
            { await Looper.MainLooper.WhenIdle(); return top; }
            if (DateTime.UtcNow > until)
                throw new TimeoutException($"Expected {type}; the screen shows {await Screen.OnMain(Screen.Describe)}\n{string.Join("\n", Log.TakeLast(30))}");
            await Task.Delay(50);
        }
    }

    /// <summary>Waits until a host-log line of this session contains the text, and gives it.</summary>
    public async Task<string> Shown(string text, int seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            var line = Log.FirstOrDefault(l => l.Contains(text));
            if (line != null) return line;
            if (DateTime.UtcNow > until)
                throw new TimeoutException($"Nothing showed \"{text}\"; the log:\n{string.Join("\n", Log.TakeLast(30))}");
            await Task.Delay(50);
        }
    }

    /// <summary>Waits until the condition, read on the main looper once the app is idle, holds.</summary>
    public async Task Until(Func<bool> ok, int seconds = 20)
    {
        for (var until = DateTime.UtcNow.AddSeconds(seconds); !await OnMain(ok); await Task.Delay(50))
            if (DateTime.UtcNow > until)
                throw new TimeoutException($"Still waiting; the screen shows {await Screen.OnMain(Screen.Describe)}\n{string.Join("\n", Log.TakeLast(30))}");
    }

    /// <summary>The host-log lines written since this session started.</summary>
    public IEnumerable<string> Log => HostUser.HostLog.Lines.Skip(logFrom);

    /// <summary>Runs on the main looper once the app is idle, and gives the result.</summary>
    public async Task<T> OnMain<T>(Func<T> func)
    {
        await Looper.MainLooper.WhenIdle();
        return await Screen.OnMain(func);
    }

    /// <summary>Calls the HR server as another client would (to check its store), with a user's token.</summary>
    public static async Task<string> Server(string route, string body = null, string user = null)
    {
        using var http = new HttpClient { BaseAddress = new Uri(ServerUrl) };
        var request = new HttpRequestMessage(HttpMethod.Post, route) { Content = new StringContent(body ?? "{}", System.Text.Encoding.UTF8, "application/json") };
        request.Headers.Add("myOrigin", "demo");
        if (user != null)
        {
            var password = ObveRia.Util.GlobalFunctions.Encrypt_CBC_256("Passw0rd!", "ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_IV_PLACEHOLDER");
            var token = await http.PostAsync("api/token", new StringContent(
                new Newtonsoft.Json.Linq.JObject { ["UserName"] = user, ["Password"] = password, ["initial"] = user, ["CustomerURL"] = "demo", ["grant_type"] = "password" }.ToString(),
                System.Text.Encoding.UTF8, "application/json"));
            var data = Newtonsoft.Json.Linq.JObject.Parse(await token.Content.ReadAsStringAsync())["data"];
            request.Headers.Add("Authorization", "Bearer " + data["access_token"]);
        }
        var reply = await http.SendAsync(request);
        return await reply.Content.ReadAsStringAsync();
    }

    public async ValueTask DisposeAsync()
    {
        await Phone.Close(Activity);
        await Screen.OnMain(() => { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(false); return true; });
    }

    static string StartServer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        // The server's build output sits beside this one: stubs/HrServer/bin/<Configuration>/net10.0.
        var here = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var root = here.Parent.Parent.Parent.Parent.Parent.FullName;
        var dll = Path.Combine(root, "stubs", "HrServer", "bin", here.Parent.Name, here.Name, "HrServer.dll");
        var start = new ProcessStartInfo("dotnet", $"\"{dll}\"") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["OBVERIA_SERVER_URLS"] = url;
        start.Environment["OBVERIA_SERVER_DATA"] = Directory.CreateTempSubdirectory("obveria-server-").FullName;
        var process = Process.Start(start);
        var output = new System.Text.StringBuilder();
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { process.Kill(); } catch { } };
        Environment.SetEnvironmentVariable("OBVERIA_BASE_URL", url + "/");
        for (var until = DateTime.UtcNow.AddSeconds(30); ; Thread.Sleep(100))
        {
            try { using var probe = new TcpClient("127.0.0.1", new Uri(url).Port); return url; }
            catch (SocketException) when (DateTime.UtcNow < until && !process.HasExited) { }
            catch (SocketException e) { lock (output) throw new InvalidOperationException($"The HR server ({dll}) did not start: {output}", e); }
        }
    }
}
