// Stand-in for the HR back end: small helpers shared by the request / approval area files
// (Overtime, Claims, Roster, Tasks, ...): employees as rows, status colours, list filters, paging.
using System.Globalization;
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

static class AreaKit
{
    public const string Pending = "Pending", Approved = "Approved", Rejected = "Rejected";

    /// The status fields of a row as the core sets them (Hr.SetStatus), with LeaderApprove /
    /// showButton as booleans for the viewer: true when they may approve it now.
    public static JsonObject Status(JsonObject row, string status, bool lead)
    {
        Hr.SetStatus(row, status);
        row["LeaderApprove"] = lead;
        row["LeaderApproveColor"] = lead ? "#27AE60" : "#7F8C8D";
        row["showButton"] = lead;
        return row;
    }

    /// The employee fields every request row carries.
    public static JsonObject Who(JsonObject? e, JsonObject row)
    {
        row["val"] = e.Str("val");
        row["EmployeeID"] = e.Int("EmployeeID");
        row["EmployeeName"] = e.Str("EmployeeName");
        row["EnrollNumber"] = e.Node("EnrollNumber")?.DeepClone();
        row["EmployeeCode"] = e.Str("EmployeeCode");
        row["Department"] = e.Str("Department");
        row["Designation"] = e.Str("Designation");
        row["Email"] = e.Str("Email");
        row["Phone"] = e.Str("Phone");
        return row;
    }

    /// Status filter of the lists: "Pending" / "Approved" / "Rejected"; "All" or empty = every one.
    public static bool StatusIs(JsonObject rec, string? filter)
        => string.IsNullOrEmpty(filter) || filter.Equals("All", StringComparison.OrdinalIgnoreCase)
           || string.Equals(rec.Str("Status"), filter, StringComparison.OrdinalIgnoreCase);

    /// A from/to range sent as dates; an unset DateTime (year 1) leaves that end open.
    public static bool InRange(DateTime? d, DateTime? from, DateTime? to)
        => d == null || ((from == null || from.Value.Year < 2 || d.Value.Date >= from.Value.Date)
                         && (to == null || to.Value.Year < 2 || d.Value.Date <= to.Value.Date));

    /// Whether `who` approves `requester`'s requests (the requester's supervisor).
    public static bool Approves(Store s, JsonObject? who, JsonObject? requester)
        => who != null && requester != null && s.Supervisor(requester)?.Int("EmployeeID") == who.Int("EmployeeID");

    /// The employees `who` approves for (their team).
    public static HashSet<int> TeamIds(Store s, JsonObject who) => s.Team(who).Select(e => e.Int("EmployeeID")).ToHashSet();

    public static string Time(TimeSpan? t) => t == null ? "" : t.Value.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);

    /// The 1-based page number: the first of the keys present, else 1.
    public static int PageNo(Call c, params string[] keys) => keys.Select(k => c.I(k)).FirstOrDefault(v => v > 0, 1);

    public static JsonArray Page(IEnumerable<JsonObject> rows, int page, int size) => new(Api.Page(rows, page, size).ToArray());

    public static string? Pick(JsonObject b, params string[] keys) => keys.Select(b.Str).FirstOrDefault(v => !string.IsNullOrEmpty(v));

    /// The ids the filters use for company, department, designation, division, location: the
    /// 1-based place of the name among the distinct names of the company's employees (field = employee field).
    public static List<string> Names(Store s, JsonObject of, string field) => s.Colleagues(of).Select(e => e.Str(field) ?? "").Where(n => n != "").Distinct().Order().ToList();

    /// A filter value ("3", "1,3", a name, empty = any) against the employee's field.
    public static bool Matches(Store s, JsonObject e, string field, string? filter)
    {
        var ids = (filter ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (ids.Length == 0) return true;
        var name = e.Str(field) ?? "";
        var id = (Names(s, e, field).IndexOf(name) + 1).ToString();
        return ids.Any(i => i == id || i.Equals(name, StringComparison.OrdinalIgnoreCase));
    }
}
