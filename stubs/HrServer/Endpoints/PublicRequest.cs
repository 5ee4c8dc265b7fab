// Stand-in for the HR back end: one-time codes for two-factor sign-in and forgotten passwords.
// The codes go to stdout, standing in for the e-mail / SMS the real server sends.
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

public static class PublicRequest
{
    public static void Map(WebApplication app, Store store)
    {
        Api.Post(app, "api/PublicRequest/CheckEmailandSmsbyEmployee", c =>
        {
            var customer = c.Store.Find("customers", x => string.Equals(x.Str("CustomerURL"), c.Origin, StringComparison.OrdinalIgnoreCase));
            if (customer == null) return Reply.Raw(new JsonObject { ["data"] = "False", ["Message"] = "The company code is not registered." });
            return Reply.Data(new JsonObject { ["emailResponse"] = customer.Bool("UseEmailOTP"), ["smsResponse"] = customer.Bool("UseSmsOTP") });
        }, anonymous: true);
        Api.Post(app, "api/publicrequest/ConfirmEmail", c => SendReset(c, c.S("loginEmployeeCode")), anonymous: true);
        Api.Post(app, "api/publicrequest/ResendOTP", c => SendReset(c, c.S("EmployeeCode")), anonymous: true);
        Api.Post(app, "api/publicrequest/SaveNewPasswordAndOTP", c =>
        {
            var emp = Employee(c, c.S("loginEmployeeCode"));
            if (emp == null || !Contact(emp, c.S("EP_value"), c.I("check_value")))
                return Answer("0", "The employee code and contact do not match.");
            var pwd = c.S("new_password");
            if (!Auth.MeetsPolicy(c.Store, pwd)) return Answer("0", "The new password does not meet the password policy.");
            if (!Take(c, emp, "reset", c.S("otpcode"))) return Answer("0", "The code is wrong or has expired.");
            Auth.SetPassword(emp, pwd!);
            return Answer("1", "Your password has been changed.");
        }, anonymous: true);
        Api.Post(app, "api/PublicRequest/GetPublicPasswordPolicy", c => Reply.Data(c.Store.Obj("passwordpolicy").Copy()), anonymous: true);

        Api.Get(app, "api/publicrequest/SendTwoFactorOTP", c =>
        {
            var r = Send(c, c.Me, "twofactor", c.Me.Str("Email")!);
            c.Store.Save();
            return r;
        });
        Api.Post(app, "api/publicrequest/ChecktwoFactorOTP", c =>
        {
            if (!Take(c, c.Me, "twofactor", c.S("Auth_OTP"))) return Answer("0", "The code is wrong or has expired.");
            var key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            c.Store.List("trustedkeys").Add(new JsonObject { ["EmployeeID"] = c.Me.Int("EmployeeID"), ["Uniquekey"] = key, ["Device"] = c.S("browserInfo") ?? "" });
            if (Auth.BearerToken(c.Http) is { } t && c.Store.ById("tokens", "token", t) is { } tok) tok["otpPending"] = false;
            var a = new JsonObject { ["status"] = "1", ["Message"] = "Verified.", ["Uniquekey"] = key };
            return Reply.Data(a);
        });
    }

    static IResult Answer(string status, string message, string prefix = "")
        => Reply.Data(new JsonObject { ["status"] = status, ["Message"] = message, ["prefix_char"] = prefix });

    static JsonObject? Employee(Call c, string? code) => string.IsNullOrWhiteSpace(code) ? null
        : c.Store.All("employees").FirstOrDefault(e => string.Equals(e.Str("Customer"), c.Origin, StringComparison.OrdinalIgnoreCase)
            && string.Equals(e.Str("EmployeeCode"), code.Trim(), StringComparison.OrdinalIgnoreCase));

    /// check_value 1 = the employee's e-mail, 2 = their phone.
    static bool Contact(JsonObject emp, string? value, int check)
        => !string.IsNullOrWhiteSpace(value) && string.Equals(emp.Str(check == 2 ? "Phone" : "Email")?.Trim(), value.Trim(), StringComparison.OrdinalIgnoreCase);

    static IResult SendReset(Call c, string? code)
    {
        var emp = Employee(c, code);
        var check = c.I("check_value");
        if (emp == null || !Contact(emp, c.S("EP_value"), check))
            return Answer("0", check == 2 ? "The phone number is not the one registered for this employee." : "The e-mail is not the one registered for this employee.");
        return Send(c, emp, "reset", c.S("EP_value")!);
    }

    /// Makes a code "<prefix>-<6 digits>" valid for 10 minutes and "sends" it.
    static IResult Send(Call c, JsonObject emp, string purpose, string to)
    {
        var prefix = new string(Enumerable.Range(0, 3).Select(_ => (char)('A' + RandomNumberGenerator.GetInt32(26))).ToArray());
        var digits = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
        foreach (var old in c.Store.All("otps").Where(o => o.Int("EmployeeID") == emp.Int("EmployeeID") && o.Str("Purpose") == purpose).ToList())
            c.Store.Remove("otps", old);
        c.Store.List("otps").Add(new JsonObject
        {
            ["EmployeeID"] = emp.Int("EmployeeID"), ["Purpose"] = purpose, ["Code"] = $"{prefix}-{digits}",
            ["Expires"] = Dates.Iso(DateTime.Now.AddMinutes(10)),
        });
        Console.WriteLine($"[message to {to}] Your one-time code is {prefix}-{digits} (valid for 10 minutes).");
        return Answer("1", $"A one-time code has been sent to {to}.", prefix);
    }

    /// Checks and uses up a code.
    static bool Take(Call c, JsonObject emp, string purpose, string? code)
    {
        var o = c.Store.Find("otps", o => o.Int("EmployeeID") == emp.Int("EmployeeID") && o.Str("Purpose") == purpose);
        if (o == null || Dates.Parse(o.Str("Expires")) < DateTime.Now || !string.Equals(o.Str("Code"), code?.Trim(), StringComparison.OrdinalIgnoreCase)) return false;
        c.Store.Remove("otps", o);
        return true;
    }
}
