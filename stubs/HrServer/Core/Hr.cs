// Stand-in for the HR back end: rules shared by the endpoint files (request status, shifts,
// off days and holidays, attendance punches).
using System.Globalization;
using System.Text.Json.Nodes;

namespace HrServer.Core;

public static class Hr
{
    /// Sets a request's Status ("Pending" / "Approved" / "Rejected" / "Withdrawn") and the
    /// display fields the lists bind (StatusDisplayText / StatusDisplayColor, LeaderApprove...).
    public static void SetStatus(JsonObject rec, string status)
    {
        var color = status switch { "Approved" => "#27AE60", "Rejected" => "#E74C3C", "Withdrawn" => "#7F8C8D", _ => "#F39C12" };
        rec["Status"] = status;
        rec["StatusDisplayText"] = status.Length > 0 ? status[..1] : "";
        rec["StatusDisplayColor"] = color;
        rec["LeaderApprove"] = status == "Pending";   // bool in the app's models: the approver may still act
        rec["LeaderApproveColor"] = color;
        rec["IsDisable"] = status == "Pending" ? "0" : "3";
        rec["showButton"] = status == "Pending";
    }

    /// Filters rows by a list's status filter ("All", "" or null = every row).
    public static IEnumerable<JsonObject> ByStatus(IEnumerable<JsonObject> rows, string? status)
        => string.IsNullOrEmpty(status) || status.Equals("All", StringComparison.OrdinalIgnoreCase) ? rows
            : rows.Where(r => string.Equals(r.Str("Status"), status, StringComparison.OrdinalIgnoreCase));

    /// Copies the employee fields the request lists show (val, EmployeeName, EnrollNumber, ...).
    public static void Stamp(JsonObject rec, JsonObject emp)
    {
        rec["EmployeeID"] = emp.Int("EmployeeID");
        rec["val"] = emp.Str("val");
        rec["EmployeeName"] = emp.Str("EmployeeName");
        rec["EnrollNumber"] = emp.Int("EnrollNumber");
        rec["EmployeeCode"] = emp.Str("EmployeeCode");
        rec["RequesterId"] = emp.Int("EmployeeID");
        rec["Designation"] = emp.Str("Designation");
        rec["Department"] = emp.Str("Department");
    }

    /// The shift an employee works on a day: a dated assignment, else their own ShiftID.
    public static JsonObject? ShiftOn(Store store, JsonObject emp, DateTime day)
    {
        var a = store.All("shiftassign").LastOrDefault(s => s.Int("EmployeeID") == emp.Int("EmployeeID")
            && Dates.Parse(s.Str("FromDate")) <= day.Date && day.Date <= (Dates.Parse(s.Str("ToDate")) ?? DateTime.MaxValue));
        return store.ById("shifts", "ShiftID", a?.Int("ShiftID") ?? emp.Int("ShiftID"));
    }

    public static JsonObject? Holiday(Store store, DateTime day) => store.Find("holidays", h => Dates.Parse(h.Str("Date")) == day.Date);

    /// A weekly off day of the employee's shift on that day.
    public static bool IsOffDay(Store store, JsonObject emp, DateTime day)
        => ShiftOn(store, emp, day)?.Node("OffDays") is JsonArray off && off.Any(d => J.Str(d) == day.DayOfWeek.ToString());

    /// A shift time ("09:00") on a day.
    public static DateTime At(DateTime day, string? hhmm) => day.Date + (Dates.Time(hhmm) ?? TimeSpan.Zero);

    /// Records an attendance punch (check-in or check-out) in "gpslogs": the dashboard, calendar,
    /// history, check-in log and supervisor views all read these.
    public static JsonObject Punch(Store store, JsonObject emp, DateTime at, bool isIn, int shiftId = 0, int gpsLocationId = 0,
        double lat = 0, double lng = 0, string? photo = null, string machine = "Mobile")
    {
        var loc = store.ById("gpslocations", "GPSLocationID", gpsLocationId);
        return store.Add("gpslogs", new JsonObject
        {
            ["EmployeeID"] = emp.Int("EmployeeID"),
            ["LogDate"] = Dates.Day(at),
            ["LogTime"] = at.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
            ["InOut"] = isIn ? "In" : "Out",
            ["ShiftID"] = shiftId > 0 ? shiftId : ShiftOn(store, emp, at)?.Int("ShiftID") ?? 0,
            ["GPSLocationID"] = gpsLocationId,
            ["LocationName"] = loc?.Str("LocationName") ?? "",
            ["Lat"] = lat, ["Lng"] = lng,
            ["Photo"] = photo ?? "",
            ["MachineName"] = machine,
        }, "GpsLogID");
    }

    /// An employee's punches on a day, in time order.
    public static List<JsonObject> Punches(Store store, JsonObject emp, DateTime day)
        => store.All("gpslogs").Where(l => l.Int("EmployeeID") == emp.Int("EmployeeID") && l.Str("LogDate") == Dates.Day(day))
            .OrderBy(l => l.Str("LogTime")).ToList();

    /// The employee's approved leave request covering the day (collection "leaverequests"), or null.
    public static JsonObject? LeaveOn(Store store, JsonObject emp, DateTime day)
        => store.All("leaverequests").FirstOrDefault(r => r.Int("EmployeeID") == emp.Int("EmployeeID") && r.Str("Status") == "Approved"
            && Dates.Parse(r.Str("FromDate")) <= day.Date && day.Date <= Dates.Parse(r.Str("ToDate")));

    /// The list period filters the app sends ("By This Month", "By Last Month", "By This Year",
    /// "By Last Year"); anything else (or none) lets every date through.
    public static bool InPeriod(DateTime? d, string? filter)
    {
        var t = DateTime.Today;
        return filter switch
        {
            "By This Month" => d?.Year == t.Year && d?.Month == t.Month,
            "By Last Month" => d?.Year == t.AddMonths(-1).Year && d?.Month == t.AddMonths(-1).Month,
            "By This Year" => d?.Year == t.Year,
            "By Last Year" => d?.Year == t.Year - 1,
            _ => true,
        };
    }
}
