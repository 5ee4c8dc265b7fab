// Stand-in for the HR back end: its database, in memory and saved as one JSON file in the
// server's data folder (env OBVERIA_SERVER_DATA, else a folder under temp), seeded from seed.json.
using System.Text.Json.Nodes;

namespace HrServer.Core;

public sealed class Store
{
    readonly string file;
    public JsonObject Root { get; }
    public string DataDir { get; }
    public IConfiguration Config { get; }

    Store(string dataDir, JsonObject root, IConfiguration config)
    {
        DataDir = dataDir;
        file = Path.Combine(dataDir, "store.json");
        Root = root;
        Config = config;
    }

    public static Store Open(IConfiguration config)
    {
        var dir = Environment.GetEnvironmentVariable("OBVERIA_SERVER_DATA");
        if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "obveria-hrserver");
        Directory.CreateDirectory(dir);
        var path = Path.Combine(dir, "store.json");
        var seeded = !File.Exists(path);
        var text = File.ReadAllText(seeded ? Path.Combine(AppContext.BaseDirectory, "seed.json") : path);
        var store = new Store(dir, (JsonObject)J.Parse(text)!, config);
        if (seeded) store.Save();
        Console.WriteLine($"HrServer store: {path}" + (seeded ? " (seeded from seed.json)" : ""));
        return store;
    }

    public void Save()
    {
        var tmp = file + ".tmp";
        File.WriteAllText(tmp, Root.ToJsonString(J.Write));
        File.Move(tmp, file, true);
    }

    /// A named collection of records (created empty when missing).
    public JsonArray List(string name)
    {
        if (Root[name] is JsonArray a) return a;
        var n = new JsonArray();
        Root[name] = n;
        return n;
    }

    public IEnumerable<JsonObject> All(string name) => List(name).OfType<JsonObject>();

    public JsonObject? Find(string name, Func<JsonObject, bool> match) => All(name).FirstOrDefault(match);

    /// The record whose idField equals id (compared as text).
    public JsonObject? ById(string name, string idField, object? id)
    {
        var s = id is JsonNode n ? J.Str(n) : id?.ToString();
        return s == null ? null : Find(name, r => r.Str(idField) == s);
    }

    /// Next integer id of a collection: above both its counter and the largest id present.
    public int NextId(string name, string idField)
    {
        var counters = Root["counters"] as JsonObject ?? (JsonObject)(Root["counters"] = new JsonObject());
        var next = Math.Max(counters.Int(name), All(name).Select(r => r.Int(idField)).DefaultIfEmpty(0).Max()) + 1;
        counters[name] = next;
        return next;
    }

    /// Adds a record; when idField is given, it gets the next id (as a number) first.
    public JsonObject Add(string name, JsonObject rec, string? idField = null)
    {
        if (idField != null) rec[idField] = NextId(name, idField);
        List(name).Add(rec);
        return rec;
    }

    public bool Remove(string name, JsonObject rec) => List(name).Remove(rec);

    /// An object kept under a name (settings, password policy, ...), created empty when missing.
    public JsonObject Obj(string name) => Root[name] as JsonObject ?? (JsonObject)(Root[name] = new JsonObject());

    // ---- people ----

    /// An employee by EmployeeID, val, EnrollNumber or EmployeeCode (case-insensitive codes).
    public JsonObject? Employee(object? key)
    {
        var s = key is JsonNode n ? J.Str(n) : key?.ToString();
        if (string.IsNullOrWhiteSpace(s)) return null;
        return Find("employees", e => e.Str("EmployeeID") == s || e.Str("val") == s
            || string.Equals(e.Str("EnrollNumber"), s, StringComparison.OrdinalIgnoreCase)
            || string.Equals(e.Str("EmployeeCode"), s, StringComparison.OrdinalIgnoreCase));
    }

    /// The employees of this one's company (customer).
    public IEnumerable<JsonObject> Colleagues(JsonObject emp) => All("employees").Where(e => string.Equals(e.Str("Customer"), emp.Str("Customer"), StringComparison.OrdinalIgnoreCase));

    /// The employees whose SupervisorID is this employee (whose requests this one approves).
    public IEnumerable<JsonObject> Team(JsonObject sup) => All("employees").Where(e => e.Int("SupervisorID") == sup.Int("EmployeeID"));

    public JsonObject? Supervisor(JsonObject emp) => Employee(emp.Int("SupervisorID") is var id && id > 0 ? id : null);

    // ---- notifications (what the app lists under the bell) ----

    /// Saves a notification for `to`: NotiName is the page it opens (e.g. "Leave Request",
    /// "Leave Approve"), IDVal the record's id, status e.g. "Approved"/"Rejected"/"Pending".
    public JsonObject Notify(JsonObject to, string notiName, string message, object? recordId, JsonObject? from = null, string status = "")
    {
        var rec = new JsonObject
        {
            ["EmployeeID"] = to.Int("EmployeeID"),
            ["IDVal"] = recordId?.ToString() ?? "",
            ["NotiDate"] = Dates.Iso(DateTime.Now),
            ["Type"] = notiName.Replace(" Approve", "RequestForApprove").Replace(" ", ""),
            ["NotiName"] = notiName,
            ["NotiType"] = notiName.Contains("Approve") ? "Approve" : "Request",
            ["NotiStatus"] = status,
            ["Message"] = message,
            ["EmployeeName"] = from?.Str("EmployeeName") ?? "",
            ["LeaveStatus"] = notiName.StartsWith("Leave") ? status : "",
            ["AttStatus"] = notiName.StartsWith("Attendance") ? status : "",
            ["LeaveStatusForApprove"] = notiName == "Leave Approve" ? status : "",
            ["AttStatusForApprove"] = notiName == "Attendance Approve" ? status : "",
            ["FPvalue"] = 0,
            ["Isoff"] = false,
        };
        Console.WriteLine($"[notification to {to.Str("EnrollNumber")}] {notiName}: {message}");
        return Add("notifications", rec, "ID");
    }

    // ---- files (uploads, attachments) ----

    public string FilesDir => Directory.CreateDirectory(Path.Combine(DataDir, "files")).FullName;

    /// Stores an uploaded file under a new unique name (keeping the extension) and returns that name.
    public string PutFile(string fileName, byte[] data)
    {
        var ext = Path.GetExtension(fileName);
        var name = $"{DateTime.Now:yyyyMMddHHmmssfff}_{NextId("files", "id")}{ext}";
        File.WriteAllBytes(Path.Combine(FilesDir, name), data);
        return name;
    }

    public byte[]? GetFile(string? name)
    {
        if (string.IsNullOrEmpty(name) || name.Contains('/') || name.Contains('\\') || name.Contains("..")) return null;
        var p = Path.Combine(FilesDir, name);
        return File.Exists(p) ? File.ReadAllBytes(p) : null;
    }
}
