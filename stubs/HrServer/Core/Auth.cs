// Stand-in for the HR back end: bearer tokens and the sign-in password encryption.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace HrServer.Core;

public static class Auth
{
    public static string? BearerToken(HttpContext ctx)
    {
        var h = ctx.Request.Headers.Authorization.ToString();
        return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && h.Length > 7 ? h[7..].Trim() : null;
    }

    /// The user of a token, or the 401 reply the client expects (expired / force logout).
    public static (JsonObject? user, IResult? problem) Check(Store store, string token)
    {
        var rec = store.ById("tokens", "token", token);
        if (rec == null || Dates.Parse(rec.Str("expires")) is not { } exp || exp < DateTime.Now) return (null, Reply.Expired());
        if (rec.Bool("revoked")) return (null, Reply.ForceLogout());
        var user = store.Employee(rec.Int("EmployeeID"));
        return user == null ? (null, Reply.Expired()) : (user, null);
    }

    /// Issues a new token for the employee and remembers them as the last sign-in of the customer.
    public static string Issue(Store store, JsonObject emp, string customer)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
        var hours = store.Config.GetValue("TokenHours", 24);
        store.List("tokens").Add(new JsonObject
        {
            ["token"] = token, ["EmployeeID"] = emp.Int("EmployeeID"), ["customer"] = customer,
            ["issued"] = Dates.Iso(DateTime.Now), ["expires"] = Dates.Iso(DateTime.Now.AddHours(hours)), ["revoked"] = false,
        });
        store.Obj("lastSignIn")[customer.ToLowerInvariant()] = emp.Int("EmployeeID");
        return token;
    }

    /// Ends every token of the employee with "Force Logout" (device reset, password reset).
    public static void Revoke(Store store, JsonObject emp)
    {
        foreach (var t in store.All("tokens").Where(t => t.Int("EmployeeID") == emp.Int("EmployeeID"))) t["revoked"] = true;
    }

    /// The user of calls the client sends without a token: the last sign-in of this customer
    /// (myOrigin), else the last sign-in at all.
    public static JsonObject? LastSignIn(Store store, string? origin)
    {
        var last = store.Obj("lastSignIn");
        var id = !string.IsNullOrEmpty(origin) && last.Node(origin.ToLowerInvariant()) is { } n ? J.Int(n)
            : store.All("tokens").Where(t => !t.Bool("revoked")).Select(t => t.Int("EmployeeID")).LastOrDefault();
        return id > 0 ? store.Employee(id) : null;
    }

    /// Whether a new password meets the seeded password policy (length, upper, lower, digit, special).
    public static bool MeetsPolicy(Store store, string? pwd)
    {
        var p = store.Obj("passwordpolicy");
        return pwd != null && pwd.Length >= Math.Max(p.Int("minlength"), 1)
            && (!p.Bool("upppercase") || pwd.Any(char.IsUpper)) && (!p.Bool("lowercase") || pwd.Any(char.IsLower))
            && (!p.Bool("numericvalue") || pwd.Any(char.IsDigit)) && (!p.Bool("specialcharacter") || pwd.Any(ch => !char.IsLetterOrDigit(ch)));
    }

    /// Sets a new login password (and the date the expiry policy counts from).
    public static void SetPassword(JsonObject emp, string pwd)
    {
        emp["Password"] = pwd;
        emp["PasswordChangedDate"] = Dates.Day(DateTime.Today);
        emp["RequirePasswordChange"] = false;
    }

    // GlobalFunctions.Encrypt_CBC_256(plain, key, iv): AES-CBC, PKCS7; key = UTF-8 bytes of the
    // key zero-padded / cut to 32, IV = UTF-8 bytes of the iv zero-padded / cut to 16; Base64.
    public const string Key = "ENCRYPTION_KEY_PLACEHOLDER", Iv = "ENCRYPTION_IV_PLACEHOLDER";

    static byte[] Fit(string s, int n) { var b = new byte[n]; var u = Encoding.UTF8.GetBytes(s); Array.Copy(u, b, Math.Min(n, u.Length)); return b; }

    /// The plain password the client encrypted, or null when it is not such a cipher text.
    public static string? Decrypt(string? cipher)
    {
        if (string.IsNullOrEmpty(cipher)) return null;
        try
        {
            using var aes = Aes.Create();
            aes.Key = Fit(Key, 32);
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), Fit(Iv, 16), PaddingMode.PKCS7));
        }
        catch (Exception e) when (e is FormatException or CryptographicException) { return null; }
    }

    public static string Encrypt(string plain)
    {
        using var aes = Aes.Create();
        aes.Key = Fit(Key, 32);
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), Fit(Iv, 16), PaddingMode.PKCS7));
    }
}
