// Stand-in for the HR back end: sign-in (api/token, SSO), token check, sign-out log, menus, language.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

public static class Authentication
{
    public static void Map(WebApplication app, Store store)
    {
        Api.Post(app, "api/token", SignIn, anonymous: true);
        Api.Post(app, "api/sso/GetOpenIDToken", SsoToken, anonymous: true);
        Api.Get(app, "api/sso/ssourl/{type}/{state}", SsoUrl, anonymous: true);
        Api.Post(app, "mobile/AuthenticationTest/AuthenticateToken", c =>
        {
            var token = Auth.BearerToken(c.Http)!;
            var rec = c.Store.ById("tokens", "token", token)!;
            rec["lastActivity"] = Dates.Iso(DateTime.Now);
            rec["DeviceID"] = c.Header("DeviceID") ?? rec.Str("DeviceID");
            return Reply.Data(LoginData(c, c.Me, token));
        });
        Api.Post(app, "api/UserLevel/GetUserLevelMenuData", c =>
        {
            var level = c.Store.ById("userlevels", "UserLevelID", c.Me.Int("UserLevelID"));
            var ids = (level?.Node("MenuIDs") as JsonArray ?? new JsonArray()).Select(n => J.Int(n)).ToHashSet();
            return Reply.Rows(c.Store.All("menus").Where(m => ids.Contains(m.Int("MenuID"))).OrderBy(m => m.Int("MenuID")));
        });
        Api.Post(app, "api/EventLogReport/LogoutEventLog", c =>
        {
            if (c.User != null) Log(c, c.User, "Logout");
            return Reply.Data(c.User != null);
        });
        Api.Post(app, "api/EmployeeAdditionalInformation/ChangeLanguageStatus", c =>
        {
            c.Me["LanguageStatus"] = c.I("LanguageStatus") == 1 ? 1 : 0;
            return Reply.Data(true);
        });
    }

    static JsonObject? Customer(Call c, string? code)
    {
        code = string.IsNullOrWhiteSpace(code) ? c.Origin : code;
        return c.Store.Find("customers", x => string.Equals(x.Str("CustomerURL"), code?.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    /// api/token: customer (CustomerURL / myOrigin), user (initial / UserName / Email) and the
    /// AES-encrypted Password checked against the store; answers the whole login `data` object.
    static IResult SignIn(Call c)
    {
        var customer = Customer(c, c.S("CustomerURL"));
        if (customer == null) return Reply.Error(400, "The company code is not registered.");
        var key = c.S("initial") is { Length: > 0 } i ? i : c.S("UserName");
        var emp = c.Store.All("employees").FirstOrDefault(e => SameCustomer(e, customer)
            && (string.Equals(e.Str("EnrollNumber"), key, StringComparison.OrdinalIgnoreCase)
                || string.Equals(e.Str("EmployeeCode"), key, StringComparison.OrdinalIgnoreCase)
                || (!string.IsNullOrEmpty(c.S("Email")) && string.Equals(e.Str("Email"), c.S("Email"), StringComparison.OrdinalIgnoreCase))));
        if (emp == null || Auth.Decrypt(c.S("Password")) is not { } pwd || pwd != emp.Str("Password"))
            return Reply.Error(400, "The user name or password is incorrect.");
        if (!emp.Bool("IsActive")) return Reply.Error(400, "Your account is not active.");
        return Issue(c, emp, customer, c.S("SignIn") is { Length: > 0 } s ? s : "1");
    }

    static bool SameCustomer(JsonObject emp, JsonObject customer)
        => string.Equals(emp.Str("Customer"), customer.Str("CustomerURL"), StringComparison.OrdinalIgnoreCase);

    static IResult Issue(Call c, JsonObject emp, JsonObject customer, string signIn)
    {
        var token = Auth.Issue(c.Store, emp, customer.Str("CustomerURL")!);
        var rec = c.Store.ById("tokens", "token", token)!;
        rec["SignIn"] = signIn;
        rec["DeviceID"] = c.Header("DeviceID") ?? "";
        // The language the phone signs in with (header LanguageStatus, 1 = Myanmar) becomes the user's.
        if (int.TryParse(c.Header("LanguageStatus"), out var lang)) emp["LanguageStatus"] = lang == 1 ? 1 : 0;
        // Two-factor: a device that passed the OTP before sends its Uniquekey and is trusted.
        var unique = c.S("Uniquekey") is { Length: > 0 } u ? u : c.Header("Uniquekey");
        rec["otpPending"] = emp.Bool("TwoFactor") && !c.Store.All("trustedkeys").Any(t => t.Int("EmployeeID") == emp.Int("EmployeeID") && t.Str("Uniquekey") == unique);
        Log(c, emp, "Login");
        var data = LoginData(c, emp, token);
        data["access_token"] = token;
        data["token_type"] = "bearer";
        data["expires_in"] = c.Store.Config.GetValue("TokenHours", 24) * 3600;
        return Reply.Data(data);
    }

    static void Log(Call c, JsonObject emp, string what) => c.Store.Add("eventlogs", new JsonObject
    {
        ["EmployeeID"] = emp.Int("EmployeeID"), ["Event"] = what, ["Time"] = Dates.Iso(DateTime.Now),
        ["DeviceID"] = c.Header("DeviceID") ?? "", ["PhoneModel"] = c.Header("PhoneModel") ?? "", ["AppVersion"] = c.Header("AppVersion") ?? "",
    }, "EventLogID");

    /// The login `data` the app keeps as login_data (sign-in and AuthenticateToken alike).
    static JsonObject LoginData(Call c, JsonObject emp, string token)
    {
        var customer = c.Store.Find("customers", x => SameCustomer(emp, x)) ?? new JsonObject();
        var tok = c.Store.ById("tokens", "token", token);
        var policy = c.Store.Obj("passwordpolicy");
        var left = int.MaxValue;
        if (policy.Bool("passwordexpire") && Dates.Parse(emp.Str("PasswordChangedDate")) is { } changed)
            left = (int)(changed.AddDays(policy.Int("expiredays")) - DateTime.Today).TotalDays;
        string Flag(string k) => customer.Str(k) ?? "0";
        var self = c.BaseUrl;
        return new JsonObject
        {
            ["UserID"] = emp.Int("EmployeeID"),
            ["logInEmployeeID"] = emp.Int("EmployeeID"),
            ["valEmpID"] = emp.Str("val"),
            ["EmployeeName"] = emp.Str("EmployeeName"),
            ["userName"] = emp.Str("EmployeeName"),
            ["EnrollNumber"] = emp.Int("EnrollNumber"),
            ["enrollNumber"] = emp.Int("EnrollNumber"), // as the payslip viewer reads it from login_data
            ["EmployeeCode"] = emp.Str("EmployeeCode"),
            ["Designation"] = emp.Str("Designation"),
            ["Department"] = emp.Str("Department"),
            ["Gender"] = emp.Str("Gender"),
            ["DOB"] = Dates.Parse(emp.Str("DOB")) is { } dob ? Dates.Iso(dob) : null,
            ["gridPagingsize"] = customer.Int("gridPagingsize", 10),
            ["Rule"] = customer.Bool("Rule"),
            ["IsAllowSubstituteLeave"] = Flag("IsAllowSubstituteLeave"),
            ["UseCheckInPhoto"] = Flag("UseCheckInPhoto"),
            ["UseGPSCheckIn"] = Flag("UseGPSCheckIn"),
            ["UseOTCheckInPhoto"] = Flag("UseOTCheckInPhoto"),
            ["UseOTGPSCheckIn"] = Flag("UseOTGPSCheckIn"),
            ["RestrictedRequesterUpdate"] = Flag("RestrictedRequesterUpdate"),
            ["ShowDOBYear"] = Flag("ShowDOBYear"),
            ["TimeFormat"] = customer.Str("TimeFormat") ?? "hh:mm a",
            ["OTApproveWithApproveType"] = Flag("OTApproveWithApproveType"),
            ["UseBluetoothCheckIn"] = Flag("UseBluetoothCheckIn"),
            ["CustomTimeAttRequest"] = Flag("CustomTimeAttRequest"),
            ["AllowRelievingOT"] = Flag("AllowRelievingOT"),
            ["RestrictedSelectShift"] = Flag("RestrictedSelectShift"),
            ["ReasonMandatory"] = Flag("ReasonMandatory"),
            ["UsePayslipPassword"] = Flag("UsePayslipPassword"),
            ["Message"] = customer.Str("Message") ?? "",
            ["AuthOTP_status"] = tok != null && tok.Bool("otpPending") ? "0" : "1",
            ["LanguageStatus"] = emp.Int("LanguageStatus"),
            ["RequirePasswordChange"] = emp.Bool("RequirePasswordChange") || left < 0,
            ["RequirePayslipPasswordChange"] = emp.Bool("RequirePayslipPasswordChange"),
            ["IsExpirePassword"] = left < 0,
            ["ExpireDays"] = left >= 0 && left <= 7 ? left : 0,
            ["SignIn"] = tok?.Str("SignIn") ?? "1",
            ["ServerURL"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(self + "@" + self)),
        };
    }

    // ---- single sign-on: this server stands in for the identity provider as well ----

    /// The page the app opens in the browser: state = "{customer}_Mobile_{EmployeeCode}_{8 digits}".
    /// The employee is looked up and the browser is sent back to the app with a one-time code.
    static IResult SsoUrl(Call c)
    {
        var state = c.Route("state") ?? "";
        var parts = state.Split('_');
        var customer = parts.Length >= 4 ? Customer(c, parts[0]) : null;
        var emp = customer == null ? null : c.Store.All("employees").FirstOrDefault(e => SameCustomer(e, customer)
            && string.Equals(e.Str("EmployeeCode"), string.Join('_', parts[2..^1]), StringComparison.OrdinalIgnoreCase));
        if (emp == null) return Results.Content("<html><body>Single sign-on: unknown company or employee code.</body></html>", "text/html", Encoding.UTF8, 404);
        var code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        var session = Guid.NewGuid().ToString();
        c.Store.List("ssocodes").Add(new JsonObject
        {
            ["Code"] = code, ["SessionState"] = session, ["EmployeeID"] = emp.Int("EmployeeID"),
            ["Customer"] = customer!.Str("CustomerURL"), ["Expires"] = Dates.Iso(DateTime.Now.AddMinutes(5)),
        });
        c.Store.Save();
        return Results.Redirect($"obveriaapp://?code={code}&state={Uri.EscapeDataString(state)}&session_state={session}");
    }

    /// api/sso/GetOpenIDToken: exchanges the one-time code for a sign-in (as api/token answers).
    static IResult SsoToken(Call c)
    {
        var rec = c.Store.ById("ssocodes", "Code", c.S("Code"));
        if (rec == null || rec.Str("SessionState") != c.S("SessionState") || Dates.Parse(rec.Str("Expires")) < DateTime.Now)
            return Reply.Error(400, "The single sign-on code is not valid.");
        c.Store.Remove("ssocodes", rec);
        var emp = c.Store.Employee(rec.Int("EmployeeID"))!;
        if (!string.Equals(emp.Str("EmployeeCode"), c.S("EmployeeCode"), StringComparison.OrdinalIgnoreCase))
            return Reply.Error(400, "The single sign-on code belongs to another employee.");
        return Issue(c, emp, Customer(c, rec.Str("Customer"))!, "4");
    }
}
