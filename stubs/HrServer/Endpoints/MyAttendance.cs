// Stand-in for the HR back end: an employee's own attendance (dashboard counts, history,
// calendar, rules), computed from punches, shifts, off days, holidays, leave and requests.
using System.Globalization;
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

/// One employee's attendance on one day.
public sealed record AttDay(DateTime Date, JsonObject? Shift, DateTime? DutyIn, DateTime? DutyOut, JsonObject? In, JsonObject? Out,
    DateTime? ActualIn, DateTime? ActualOut, bool Off, JsonObject? Holiday, JsonObject? Leave, double LeaveDays, double Present,
    double Absent, int LateMin, int EarlyMin, bool Pending, double OtHours, bool OnDuty);

public static class MyAttendance
{
    static readonly CultureInfo Ci = CultureInfo.InvariantCulture;

    public static void Map(WebApplication app, Store store)
    {
        // Attendance is computed when read, so there is nothing left to calculate here.
        Api.Post(app, "api/myattendance/CalculateAttendanceDataForEmp", c => Reply.Data(c.Me != null));
        Api.Post(app, "api/myattendance/GetAttendanceHistoryReportForDetail", c =>
        {
            var emp = Whom(c, c.S("EmployeeID"));
            var days = Days(c.Store, emp, Month(c.S("CurrentMonth")));
            var rows = new JsonArray(days.Select(d => (JsonNode)HistoryRow(d)).ToArray());
            var data = new JsonObject { ["objresponse"] = rows, ["Rule"] = new JsonArray(Rules(c.Store, days).Select(r => (JsonNode)r).ToArray()) };
            foreach (var (k, v) in Counts(days)) data[k] = v;
            return Reply.Data(data);
        });
        Api.Post(app, "api/myattendance/GetAttendanceRules", c =>
        {
            var emp = Whom(c, c.S("EmployeeID"));
            var days = Days(c.Store, emp, Month(c.S("CurrentMonth")));
            return Reply.Rows(Rules(c.Store, days).Select(r => new JsonObject
            {
                ["RuleName"] = r.Str("FormulaName"), ["ShowName"] = r.Str("FormulaName"), ["ShowCount"] = r["AllowValue"]!.DeepClone(), ["IsChecked"] = false,
            }));
        });
        Api.Post(app, "api/MyAttendance/GetDetailRuleResultList", c =>
        {
            var rule = c.Store.Find("attendancerules", r => r.Str("FormulaName") == c.S("FormulaName"));
            var days = Days(c.Store, c.Me, Month(c.S("CustomDate")));
            var rows = rule == null ? new List<JsonObject>() : days.Select(d => (d, v: Measure(rule.Str("Measure"), d))).Where(x => x.v > 0)
                .Select(x => new JsonObject
                {
                    ["FormulaName"] = rule.Str("FormulaName"), ["AllowValue"] = x.v, ["AllowValueString"] = x.v,
                    ["ColorName"] = rule.Str("ColorName"), ["CalculatedDate"] = Dates.Iso(x.d.Date),
                }).ToList();
            return Reply.Raw(J.Arr(rows));
        });
        Api.Post(app, "api/myattendance/GetOTApprovedListForDetail", c =>
        {
            var month = Month(c.S("CustomDate"));
            var rows = c.Store.All("otrequests").Where(r => r.Int("EmployeeID") == c.Me.Int("EmployeeID") && r.Str("Status") == "Approved"
                && Dates.Parse(r.Str("AttendanceFromDate")) is { } d && d.Year == month.Year && d.Month == month.Month)
                .OrderBy(r => Dates.Parse(r.Str("AttendanceFromDate"))).Select(r =>
                {
                    var d = Dates.Parse(r.Str("AttendanceFromDate"))!.Value;
                    return new JsonObject
                    {
                        ["RequestType"] = r.Int("RequestType", 1), ["EmployeeID"] = c.Me.Int("EmployeeID"), ["EmployeeName"] = c.Me.Str("EmployeeName"),
                        ["EnrollNumber"] = c.Me.Str("EnrollNumber"), ["AttendanceFromDate"] = Dates.Iso(d),
                        ["AttendanceToDate"] = Dates.Iso(Dates.Parse(r.Str("AttendanceToDate")) ?? d), ["Type"] = r.Str("OvertimeType") ?? "Overtime",
                        ["Month"] = d.Month, ["Year"] = d.Year, ["Status"] = r.Str("Status"),
                        ["RequestFrom"] = r.Str("RequestFrom"), ["RequestTo"] = r.Str("RequestTo"), ["ApproveFrom"] = r.Str("ApproveFrom"), ["ApproveTo"] = r.Str("ApproveTo"),
                        ["ApproveFromTime"] = r.Str("ApproveFrom") ?? r.Str("RequestFrom"), ["ApproveToTime"] = r.Str("ApproveTo") ?? r.Str("RequestTo"),
                        ["DurationTime"] = TimeSpan.FromHours(OtHours(r)).ToString(@"hh\:mm\:ss", Ci),
                    };
                });
            return Reply.Rows(rows);
        });
        Api.Post(app, "api/myattendance/GetAttendancePendingDetailList", c =>
            Reply.Rows(Days(c.Store, c.Me, Month(c.S("CustomDate"))).Where(d => d.Pending)
                .Select(d => new JsonObject { ["CalculatedDate"] = Dates.Iso(d.Date), ["AttendancePending"] = 1 })));
        Api.Post(app, "mobile/Dashboard/GetAttendanceDetail", c =>
            Reply.Rows(Days(c.Store, c.Me, Month(c.S("currentMonth"))).Select(d => DetailRow(c.Store, c.Me, d))));
        Api.Post(app, "mobile/FrmAttendanceDetail/GetfrmAttendanceDetailList", c =>
            Reply.Rows(Days(c.Store, c.Me, Month(c.S("CurrentMonth"))).Select(d => DetailRow(c.Store, c.Me, d))));
    }

    /// The employee a request names when it is the user or one of their team, else the user.
    public static JsonObject Whom(Call c, string? key)
        => c.Store.Employee(key) is { } e && (e.Int("EmployeeID") == c.Me.Int("EmployeeID") || e.Int("SupervisorID") == c.Me.Int("EmployeeID")) ? e : c.Me;

    /// The month a request names ("MM-yyyy", "yyyy-MM", "yyyy-MM-dd", ISO); this month when none.
    public static DateTime Month(string? s)
    {
        var d = Dates.Parse(s) ?? DateTime.Today;
        return new DateTime(d.Year, d.Month, 1);
    }

    /// The days of a month up to today (a past month: all its days).
    public static List<AttDay> Days(Store store, JsonObject emp, DateTime month)
    {
        var last = new[] { month.AddMonths(1).AddDays(-1), DateTime.Today }.Min();
        var list = new List<AttDay>();
        for (var d = month; d <= last; d = d.AddDays(1)) list.Add(Day(store, emp, d));
        return list;
    }

    /// The attendance of one day: the supervisor views use this too.
    public static AttDay Day(Store store, JsonObject emp, DateTime day)
    {
        day = day.Date;
        var shift = Hr.ShiftOn(store, emp, day);
        DateTime? dutyIn = shift == null ? null : Hr.At(day, shift.Str("DutyIn")), dutyOut = shift == null ? null : Hr.At(day, shift.Str("DutyOut"));
        if (dutyOut < dutyIn) dutyOut = dutyOut.Value.AddDays(1);
        var punches = Hr.Punches(store, emp, day);
        var pin = punches.FirstOrDefault(p => p.Str("InOut") == "In");
        var pout = punches.LastOrDefault(p => p.Str("InOut") == "Out");
        DateTime? aIn = pin == null ? null : Hr.At(day, pin.Str("LogTime")), aOut = pout == null ? null : Hr.At(day, pout.Str("LogTime"));
        // Approved attendance requests without times: on duty / travel / WHP count as present, off day as off.
        var dayReqs = store.All("attendancerequests").Where(r => r.Int("EmployeeID") == emp.Int("EmployeeID") && r.Str("Status") == "Approved"
            && Dates.Parse(r.Str("AttendanceFromDate")) == day).Select(r => r.Int("AttendanceType")).ToList();
        var onDuty = dayReqs.Any(t => t is 3 or 4 or 6);
        var off = Hr.IsOffDay(store, emp, day) || dayReqs.Contains(5);
        var holiday = Hr.Holiday(store, day);
        var leave = Hr.LeaveOn(store, emp, day);
        var working = shift != null && !off && holiday == null;
        var leaveDays = leave == null || !working ? 0 : leave.Str("LeaveType") is "0" or "1" ? 0.5 : 1;
        var present = pin != null || pout != null || onDuty ? (leaveDays == 0.5 ? 0.5 : 1) : 0;
        var absent = working && present == 0 && day < DateTime.Today ? 1 - leaveDays : 0;
        var late = working && aIn > dutyIn ? (int)(aIn.Value - dutyIn!.Value).TotalMinutes : 0;
        var early = working && aOut != null && dutyOut?.Date == day && aOut < dutyOut ? (int)(dutyOut.Value - aOut.Value).TotalMinutes : 0;
        var pending = store.All("attendancerequests").Any(r => r.Int("EmployeeID") == emp.Int("EmployeeID") && r.Str("Status") == "Pending"
            && Dates.Parse(r.Str("AttendanceFromDate")) == day);
        var ot = store.All("otrequests").Where(r => r.Int("EmployeeID") == emp.Int("EmployeeID") && r.Str("Status") == "Approved"
            && Dates.Parse(r.Str("AttendanceFromDate"))?.Date == day).Sum(OtHours);
        return new AttDay(day, shift, dutyIn, dutyOut, pin, pout, aIn, aOut, off, holiday, leave, leaveDays, present, absent, late, early, pending, ot, onDuty);
    }

    /// Hours of an overtime request: approved times, else requested times.
    static double OtHours(JsonObject r)
    {
        var from = Dates.Time(r.Str("ApproveFrom")) ?? Dates.Time(r.Str("RequestFrom"));
        var to = Dates.Time(r.Str("ApproveTo")) ?? Dates.Time(r.Str("RequestTo"));
        if (from == null || to == null) return 0;
        var h = (to.Value - from.Value).TotalHours;
        return h < 0 ? h + 24 : h;
    }

    static string Clock(DateTime? t) => t?.ToString("hh:mm tt", Ci) ?? "";

    static JsonObject HistoryRow(AttDay d) => new()
    {
        ["AttDate"] = Dates.Iso(d.Date),
        ["ShiftName"] = d.Shift?.Str("Description") ?? "",
        ["MachineName"] = d.In?.Str("MachineName") ?? "",
        ["InTime"] = Clock(d.ActualIn),
        ["ShiftIn"] = d.DutyIn?.ToString("h:mm tt", Ci),
        ["OutMachineName"] = d.Out?.Str("MachineName") ?? "",
        ["OutTime"] = Clock(d.ActualOut),
        ["ShiftOut"] = d.DutyOut?.ToString("h:mm tt", Ci),
        ["OffDay"] = d.Off ? 1 : 0,
        ["Holidays"] = d.Holiday != null ? 1 : 0,
        ["Absent"] = d.Absent,
        ["OnDuty"] = d.OnDuty ? 1 : 0,
        ["Late"] = d.LateMin,
        ["EarlyOut"] = d.EarlyMin,
        ["LeaveDay"] = d.LeaveDays,
        ["Gazette"] = d.Holiday?.Str("Name") ?? "",
    };

    static JsonObject DetailRow(Store store, JsonObject emp, AttDay d) => new()
    {
        ["AttendanceDay"] = d.Present, ["Holidays"] = d.Holiday != null ? 1 : 0, ["OffDay"] = d.Off ? 1 : 0, ["Absent"] = d.Absent,
        ["LeaveDay"] = d.LeaveDays, ["OnDuty"] = d.OnDuty ? 1 : 0, ["AttDate"] = Dates.Iso(d.Date), ["CalculatedDate"] = Dates.Iso(d.Date),
        ["InTime"] = Clock(d.ActualIn), ["OutTime"] = Clock(d.ActualOut),
        ["LeaveStatus"] = d.Leave != null ? d.Leave.Str("LeaveName") : "",
        ["OffDay_OT"] = 0, ["HOT_OT"] = 0, ["ForgetPress"] = d.In != null && d.Out == null && d.Date < DateTime.Today ? 1 : 0,
        ["ShiftName"] = d.Shift?.Str("Description") ?? "", ["Gazette"] = d.Holiday?.Str("Name") ?? "", ["EmployeeID"] = emp.Int("EmployeeID"),
        ["Late"] = d.LateMin, ["AttendancePending"] = d.Pending ? 1 : 0, ["EarlyOut"] = d.EarlyMin,
        ["OffDayOT"] = d.Off ? d.OtHours : 0, ["HolidayOT"] = d.Holiday != null ? d.OtHours : 0, ["MOT"] = 0,
        ["EOT"] = !d.Off && d.Holiday == null ? d.OtHours : 0, ["OTRequest"] = d.OtHours, ["DepartmentId"] = null,
        ["DutyIn"] = d.DutyIn is { } i ? Dates.Iso(i) : null, ["DutyOut"] = d.DutyOut is { } o ? Dates.Iso(o) : null,
        ["ActualIn"] = d.ActualIn is { } ai ? Dates.Iso(ai) : null, ["ActualOut"] = d.ActualOut is { } ao ? Dates.Iso(ao) : null,
        ["Hot_Day"] = 0, ["LateStartTime"] = d.LateMin > 0 && d.DutyIn is { } ls ? Dates.Iso(ls) : null,
    };

    /// The eight dashboard counters.
    public static IEnumerable<(string, JsonNode)> Counts(List<AttDay> days) => new (string, JsonNode)[]
    {
        ("AttendanceCount", days.Sum(d => d.Present)), ("AbsentCount", days.Sum(d => d.Absent)), ("LeaveCount", days.Sum(d => d.LeaveDays)),
        ("LateCount", days.Count(d => d.LateMin > 0)), ("EarlyOutCount", days.Count(d => d.EarlyMin > 0)),
        ("OffDayCount", days.Count(d => d.Off || d.Holiday != null)), ("OverTimeCount", days.Count(d => d.OtHours > 0)),
        ("AttendancePendingCount", days.Count(d => d.Pending)),
    };

    static double Measure(string? kind, AttDay d) => kind switch
    {
        "LateMinutes" => d.LateMin,
        "EarlyMinutes" => d.EarlyMin,
        "MissingOut" => d.In != null && d.Out == null && d.Date < DateTime.Today ? 1 : 0,
        _ => 0,
    };

    /// The month's value of each seeded attendance rule.
    static IEnumerable<JsonObject> Rules(Store store, List<AttDay> days) => store.All("attendancerules").Select(r =>
    {
        var v = days.Sum(d => Measure(r.Str("Measure"), d));
        return new JsonObject { ["FormulaName"] = r.Str("FormulaName"), ["AllowValue"] = v, ["AllowValueString"] = v };
    });
}
