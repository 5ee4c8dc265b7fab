// Stand-in for the HR back end: the supervisor's views of the team's day and month
// (api/SupervisorDashboardWeb/*, api/EmployeeListReport/*, mobile/SupervisorDashboard/*),
// worked out from the punches, leave, shifts and requests in the store.
using System.Text.Json.Nodes;
using HrServer.Core;
using static HrServer.Endpoints.AreaKit;

namespace HrServer.Endpoints;

public static class Supervisor
{
    public static void Map(WebApplication app, Store s)
    {
        Api.Post(app, "api/SupervisorDashboardWeb/GetAttendanceEmployeeCount", c => Counts(c, People(c, false)));
        Api.Post(app, "api/SupervisorDashboardWeb/GetAttendanceEmployeeCountByTeammate", c => Counts(c, People(c, true)));
        Api.Post(app, "api/EmployeeListReport/GetEmployeeList", c => List(c, People(c, false)));
        Api.Post(app, "api/EmployeeListReport/GetEmployeeListByTeammates", c => List(c, People(c, true)));

        Api.Get(app, "api/employeelistreport/GetMobileFilter", c =>
        {
            var emps = c.Store.Colleagues(c.Me).ToList();
            JsonArray Of(string field, string id, string name, Func<string, JsonObject>? more = null)
                => new(Names(c.Store, c.Me, field).Select((n, i) => { var o = more?.Invoke(n) ?? new JsonObject(); o[id] = i + 1; o[name] = n; return (JsonNode)o; }).ToArray());
            return Reply.Data(new JsonObject
            {
                ["company"] = Of("Company", "companyid", "companyname"),
                ["department"] = Of("Department", "departmentid", "departmentname",
                    n => new JsonObject { ["companyname"] = emps.FirstOrDefault(e => e.Str("Department") == n).Str("Company") }),
                ["designation"] = Of("Designation", "designationid", "designationname"),
                ["division"] = Of("Division", "divisionid", "divisionname"),
                ["location"] = Of("Location", "locationid", "locationname"),
                ["shift"] = new JsonArray(c.Store.All("shifts").Select(x => (JsonNode)new JsonObject { ["shiftid"] = x.Int("ShiftID"), ["shiftname"] = x.Str("Description") }).ToArray()),
            });
        });

        // The month's requests of the team by kind: attendance, leave, overtime.
        Api.Post(app, "mobile/SupervisorDashboard/GetAttendanceListForSupervisor", c =>
        {
            var month = c.D("FromDate") ?? DateTime.Today;
            var team = TeamIds(c.Store, c.Me);
            JsonObject Kind(string type, string col, string dateField)
            {
                var rows = c.Store.All(col).Where(r => team.Contains(r.Int("EmployeeID")) && r.Date(dateField) is { } d && d.Year == month.Year && d.Month == month.Month).ToList();
                int n(string st) => rows.Count(r => r.Str("Status") == st);
                return new JsonObject { ["Type"] = type, ["Total"] = rows.Count, ["Pending"] = n(Pending), ["Approved"] = n(Approved), ["Rejected"] = n(Rejected),
                    ["AppRej"] = n(Approved) + n(Rejected), ["AppRejPen"] = rows.Count };
            }
            return Reply.Data(new JsonArray(Kind("Attendance", "attendancerequests", "AttendanceFromDate"), Kind("Leave", "leaverequests", "FromDate"),
                Kind("Overtime", "otrequests", "OtFromDate")));
        });
    }

    /// The supervisor's team, or (as teammates) the other members of the teams they are in.
    static List<JsonObject> People(Call c, bool teammates)
    {
        var me = c.Me.Int("EmployeeID");
        if (!teammates) return c.Store.Team(c.Me).ToList();
        return c.Store.All("teams").Where(t => (t.Node("Members") as JsonArray ?? new JsonArray()).Any(m => J.Int(m) == me))
            .SelectMany(t => (JsonArray)t.Node("Members")!).Select(m => J.Int(m)).Where(id => id != me).Distinct()
            .Select(id => c.Store.Employee(id)).OfType<JsonObject>().ToList();
    }

    record Day(string Kind, JsonObject? In, JsonObject? Out, bool Late, bool EarlyOut, bool OnDuty);

    /// What a day was for an employee (from MyAttendance.Day): "Attendance", "Leave", "Off Day", "Absent" or "" (not yet).
    static Day DayOf(Store s, JsonObject emp, DateTime day)
    {
        var d = MyAttendance.Day(s, emp, day);
        var kind = d.Present > 0 ? "Attendance" : d.LeaveDays > 0 ? "Leave" : d.Off || d.Holiday != null || d.Shift == null ? "Off Day"
            : d.Absent > 0 || (day.Date == DateTime.Today && DateTime.Now > d.DutyIn) ? "Absent" : "";
        return new Day(kind, d.In, d.Out, d.LateMin > 0, d.EarlyMin > 0, d.OnDuty);
    }

    static IResult Counts(Call c, List<JsonObject> people)
    {
        var day = (c.D("Date") ?? DateTime.Today).Date;
        var days = people.Select(e => DayOf(c.Store, e, day)).ToList();
        var ids = people.Select(e => e.Int("EmployeeID")).ToHashSet();
        return Reply.Data(new JsonObject
        {
            ["EmpCount"] = people.Count,
            ["AttendanceCount"] = days.Count(d => d.Kind == "Attendance"),
            ["AbsentCount"] = days.Count(d => d.Kind == "Absent"),
            ["LeaveCount"] = days.Count(d => d.Kind == "Leave"),
            ["OffCount"] = days.Count(d => d.Kind == "Off Day"),
            ["LateCount"] = days.Count(d => d.Late),
            ["EarlyOutCount"] = days.Count(d => d.EarlyOut),
            ["AttendancePendingCount"] = c.Store.All("attendancerequests").Count(r => ids.Contains(r.Int("EmployeeID")) && r.Str("Status") == Pending
                && r.Date("AttendanceFromDate")?.Date == day),
        });
    }

    static IResult List(Call c, List<JsonObject> people)
    {
        var f = c.Body.Node("data") as JsonObject;
        var grid = c.Body.Node("gridState") as JsonObject;
        var day = (f.Date("AttDate") ?? DateTime.Today).Date;
        var type = f.Str("Type") ?? "All";
        string? At(JsonObject? p) => p == null ? null : p.Str("LogDate") + "T" + p.Str("LogTime");
        var rows = people.Where(e => Matches(c.Store, e, "Company", f.Str("Company")) && Matches(c.Store, e, "Department", f.Str("Department"))
                && Matches(c.Store, e, "Designation", f.Str("Designation")))
            .Select(e => (e, d: DayOf(c.Store, e, day)))
            .Where(x => type switch
            {
                "Late" => x.d.Late, "EarlyOut" => x.d.EarlyOut, "AttendanceOnly" => x.d.Kind == "Attendance", "Onduty" => x.d.OnDuty,
                "Leave" or "Off Day" or "Absent" => x.d.Kind == type, _ => true,
            })
            .OrderBy(x => x.e.Str("EnrollNumber"))
            .Select(x =>
            {
                var status = x.d.Kind == "Attendance" ? (x.d.Late ? "Late" : x.d.EarlyOut ? "Early Out" : "Present") : x.d.Kind;
                return Who(x.e, new JsonObject
                {
                    ["ActualIn"] = At(x.d.In), ["ActualOut"] = At(x.d.Out), ["ActualInDetail"] = At(x.d.In), ["ActualOutDetail"] = At(x.d.Out),
                    ["InMachineName"] = x.d.In.Str("MachineName"), ["OutMachineName"] = x.d.Out.Str("MachineName"),
                    ["InOutStatus"] = x.d.In != null || x.d.Out != null, ["DetailStatus"] = x.d.In != null || x.d.Out != null,
                    ["StatusDisplayColor"] = status switch { "Present" => "#27AE60", "Late" or "Early Out" => "#F39C12", "Absent" => "#E74C3C", _ => "#7F8C8D" },
                    ["HavePhoneNumber"] = !string.IsNullOrEmpty(x.e.Str("Phone")),
                });
            });
        return Reply.Data(Page(rows, grid.Int("page", 1), grid.Int("pageSize", 30)));
    }
}
