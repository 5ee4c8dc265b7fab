// Stand-in for the HR back end: attendance requests (missed punches, on duty, travel, off day)
// and their approval by the requester's supervisor.
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

public static class AttendanceRequest
{
    const string Col = "attendancerequests";
    static readonly string[] TypeNames = { "In Time", "Out Time", "Ferry Late", "On Duty", "Travel", "Off Day", "WHP Day" };

    public static void Map(WebApplication app, Store store)
    {
        Api.Post(app, "api/AttendanceRequest/GetAttendanceRequestList", c =>
        {
            var rows = c.Store.All(Col).Where(r => r.Int("EmployeeID") == c.Me.Int("EmployeeID") && Hr.InPeriod(r.Date("AttendanceFromDate"), c.S("Filter")));
            rows = Hr.ByStatus(rows, c.S("Status")).OrderByDescending(r => r.Str("AttendanceFromDate")).ThenByDescending(r => r.Int("AttendanceRequestID"));
            return Reply.Rows(Api.Page(rows, c.I("pageNumber", 1), c.I("pageSize", 10)));
        });
        Api.Post(app, "api/AttendanceRequest/SaveAttendanceRequest", c => Save(c, false));
        Api.Post(app, "api/AttendanceRequest/SaveAttendanceByDateRage", c => Save(c, true));
        Api.Post(app, "api/AttendanceRequest/UpdateAttendanceRequest", c =>
        {
            var r = Own(c);
            if (r == null) return Reply.Data("The request was not found.");
            if (r.Str("Status") != "Pending") return Reply.Data("Only a pending request can be changed.");
            var date = c.D("AttendanceFromDate") ?? r.Date("AttendanceFromDate")!.Value;
            if (Locked(date)) return Reply.Data("5");
            Fill(c, r, date, c.I("AttendanceType", r.Int("AttendanceType")));
            return Reply.Data("true");
        });
        Api.Post(app, "api/AttendanceRequest/DeleteAttendanceRequest", c =>
        {
            var r = Own(c);
            if (r == null || r.Str("Status") != "Pending") return Reply.Data("0");
            c.Store.Remove(Col, r);
            return Reply.Data("1");
        });
        Api.Post(app, "api/attendancerequest/GetApproverInfoByAttRequest", c =>
        {
            var r = c.Store.ById(Col, "AttendanceRequestIDval", c.S("AttendanceRequestIDval"));
            return Reply.Rows(r == null ? Array.Empty<JsonObject>() : new[] { ApproverRow(c.Store, r) });
        });
        Api.Post(app, "api/AttendanceRequest/CheckUser", c => Reply.Data(c.Store.Team(c.Me).Count()));
        Api.Post(app, "api/AttendanceRequest/GetEmployeeLists", c =>
        {
            var removed = (c.Body.Node("RemoveEmployee") as JsonArray ?? new JsonArray()).Select(n => J.Str(n)).ToHashSet();
            var name = c.S("EmployeeName") ?? "";
            var team = c.Store.Team(c.Me).Where(e => !removed.Contains(e.Str("val")) && !removed.Contains(e.Str("EmployeeID"))
                && (e.Str("EmployeeName")!.Contains(name, StringComparison.OrdinalIgnoreCase) || e.Str("EnrollNumber")!.Contains(name)));
            var page = Api.Page(team, c.I("Cur_Row", 1), c.I("limitRow", 10)).Select(e => new JsonObject
            {
                ["val"] = e.Str("val"), ["EmployeeName"] = e.Str("EmployeeName"), ["EnrollNumber"] = e.Int("EnrollNumber"),
                ["EmployeeCode"] = e.Str("EmployeeCode"), ["Designation"] = e.Str("Designation"), ["Department"] = e.Str("Department"),
            }).ToList();
            return page.Count == 0 && c.I("Cur_Row", 1) == 1 && !c.Store.Team(c.Me).Any() ? Reply.Data("False") : Reply.Rows(page);
        });

        // ---- approval (the requester's supervisor) ----
        Api.Post(app, "api/AttendanceApprove/GetAttendanceApproveList", c =>
        {
            DateTime? from = c.D("FromDate"), to = c.D("ToDate");
            var team = c.Store.Team(c.Me).Select(e => e.Int("EmployeeID")).ToHashSet();
            var rows = c.Store.All(Col).Where(r => team.Contains(r.Int("EmployeeID")) && (from == null || r.Date("AttendanceFromDate") >= from.Value.Date)
                && (to == null || r.Date("AttendanceFromDate") <= to.Value.Date));
            var status = c.S("Status");
            rows = string.IsNullOrEmpty(status) && !c.B("showApproved") ? Hr.ByStatus(rows, "Pending") : Hr.ByStatus(rows, status);
            return Reply.Rows(Api.Page(rows.OrderBy(r => r.Str("AttendanceFromDate")), c.I("Cur_Row", 1), c.I("limitRow", 10)));
        });
        Api.Post(app, "api/AttendanceApprove/GetAttendanceRequestDetail", c =>
        {
            var r = c.Store.ById(Col, "AttendanceRequestIDval", c.S("AttendanceRequestIDval"));
            return r == null || (r.Int("EmployeeID") != c.Me.Int("EmployeeID") && r.Int("ApproverID") != c.Me.Int("EmployeeID"))
                ? Reply.Data("False") : Reply.Data(r.Copy());
        });
        Api.Post(app, "api/AttendanceApprove/SaveAttendanceApprove", c =>
        {
            var r = c.Store.ById(Col, "AttendanceRequestIDval", c.S("AttendanceRequestIDval"));
            return Reply.Data(Decide(c, r, c.I("IsApprove") == 1, c.S("ApproveReason") ?? c.S("Reason"), c.S("ApproveFromTime"), c.I("ShiftID")));
        });
        Api.Post(app, "api/AttendanceApprove/SaveMultiAttendanceApprove", c =>
        {
            var items = (c.Body.Node("data") as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            var results = items.Select(i => Decide(c, c.Store.ById(Col, "AttendanceRequestIDval", i.Str("AttendanceRequestIDval")),
                c.I("IsApprove") == 1, i.Str("ApproveReason"), null, 0)).ToList();
            return Reply.Data(results.Count > 0 && results.All(x => x == "1") ? "1" : results.FirstOrDefault(x => x != "1") ?? "0");
        });
        // Whether approvals are final / editable: one approval level, and approvers may edit.
        Api.Post(app, "api/AttendanceApprove/checkApproverSetting", c => Reply.Data(Setting(c, c.S("checkFieldName")) ? "True" : "False"));
    }

    /// One of the company's approval settings (its customer record's "ApproverSettings" in the store).
    public static bool Setting(Call c, string? field)
        => (c.Store.Find("customers", x => string.Equals(x.Str("CustomerURL"), c.Me.Str("Customer"), StringComparison.OrdinalIgnoreCase))
            ?.Node("ApproverSettings") as JsonObject)?.Bool(field?.ToLowerInvariant() ?? "") == true;

    /// A request of the signed-in user (or one they filed for a team member).
    static JsonObject? Own(Call c)
    {
        var r = c.Store.ById(Col, "AttendanceRequestIDval", c.S("AttendanceRequestIDval"));
        return r != null && (r.Int("EmployeeID") == c.Me.Int("EmployeeID") || r.Int("RequestedByID") == c.Me.Int("EmployeeID")) ? r : null;
    }

    /// Months before the last one are closed for requests.
    static bool Locked(DateTime d) => d < new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);

    /// Saves one request per employee (on-behalf: EmployeeId = "val1,val2") and per day of the range.
    static IResult Save(Call c, bool range)
    {
        var from = c.D("AttendanceFromDate");
        if (from == null) return Reply.Data("false");
        var to = range ? c.D("AttendanceToDate") ?? from : from;
        if (to < from) return Reply.Data("The end date is before the start date.");
        if (Locked(from.Value)) return Reply.Data("5");
        var type = c.I("AttendanceType");
        var emps = new List<JsonObject>();
        foreach (var v in (c.S("EmployeeId") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var e = c.Store.Employee(v);
            if (e == null || (e.Int("EmployeeID") != c.Me.Int("EmployeeID") && e.Int("SupervisorID") != c.Me.Int("EmployeeID")))
                return Reply.Data("You cannot make a request for this employee.");
            emps.Add(e);
        }
        if (emps.Count == 0) emps.Add(c.Me);
        for (var d = from.Value.Date; d <= to!.Value.Date; d = d.AddDays(1))
            foreach (var e in emps)
                if (c.Store.All(Col).Any(r => r.Int("EmployeeID") == e.Int("EmployeeID") && r.Date("AttendanceFromDate") == d
                        && r.Int("AttendanceType") == type && r.Str("Status") is "Pending" or "Approved"))
                    return Reply.Data($"{e.Str("EmployeeName")} already has a {TypeNames[Math.Clamp(type, 0, 6)]} request for {d:dd-MM-yyyy}.");
        for (var d = from.Value.Date; d <= to.Value.Date; d = d.AddDays(1))
            foreach (var e in emps)
            {
                var r = new JsonObject();
                Hr.Stamp(r, e);
                c.Store.Add(Col, r, "AttendanceRequestID");
                r["AttendanceRequestIDval"] = r.Str("AttendanceRequestID");
                r["RequestedByID"] = c.Me.Int("EmployeeID");
                // RequesterId and subsituteEmployee (who filed it) only on a request filed for someone else
                if (e.Int("EmployeeID") == c.Me.Int("EmployeeID")) r.Remove("RequesterId");
                else r["subsituteEmployee"] = c.Me.Str("EmployeeName");
                r["IsMultilevel"] = false;
                r["ApproveReason"] = "";
                r["ApproveFromTime"] = null;
                Hr.SetStatus(r, "Pending");
                Fill(c, r, d, type);
                if (c.Store.Supervisor(e) is { } sup)
                    c.Store.Notify(sup, "Attendance Approve", $"{e.Str("EmployeeName")} requested {r.Str("AttendanceTypeDisplay")} for {d:dd-MM-yyyy}.", r.Str("AttendanceRequestIDval"), e, "Pending");
            }
        return Reply.Data("true");
    }

    static void Fill(Call c, JsonObject r, DateTime date, int type)
    {
        var emp = c.Store.Employee(r.Int("EmployeeID"))!;
        var sup = c.Store.Supervisor(emp);
        var shift = c.I("ShiftID") > 0 ? c.Store.ById("shifts", "ShiftID", c.I("ShiftID")) : Hr.ShiftOn(c.Store, emp, date);
        var label = c.Store.ById("labels", "LabelId", c.S("LabelIDVal"));
        r["AttendanceFromDate"] = Dates.Iso(date);
        r["AttendanceToDate"] = Dates.Iso(date);
        r["AttendanceType"] = type;
        r["AttendanceTypeDisplay"] = TypeNames[Math.Clamp(type, 0, 6)];
        r["Type"] = TypeNames[Math.Clamp(type, 0, 6)];
        r["RequestFrom"] = type <= 2 ? c.S("RequestFrom") : null;
        r["Reason"] = c.S("Reason") ?? "";
        r["Location"] = c.S("Location") ?? "";
        r["ShiftID"] = shift?.Int("ShiftID") ?? 0;
        r["ShiftName"] = shift?.Str("Description") ?? "";
        r["LabelIDVal"] = label?.Str("LabelId");
        r["LabelName"] = label?.Str("LabelName") ?? "";
        r["ApproverID"] = sup?.Int("EmployeeID") ?? 0;
        r["Approver"] = sup?.Str("EmployeeName") ?? "";
    }

    /// Approves or rejects: "1" done, "0" not possible (not the approver / not pending / none).
    /// An approved missed punch becomes a punch at the approved (else requested) time.
    static string Decide(Call c, JsonObject? r, bool approve, string? reason, string? approveTime, int shiftId)
    {
        if (r == null || r.Int("ApproverID") != c.Me.Int("EmployeeID") || r.Str("Status") != "Pending") return "0";
        var emp = c.Store.Employee(r.Int("EmployeeID"))!;
        var date = r.Date("AttendanceFromDate")!.Value;
        if (approve && shiftId > 0 && c.Store.ById("shifts", "ShiftID", shiftId) is { } s) { r["ShiftID"] = shiftId; r["ShiftName"] = s.Str("Description"); }
        var type = r.Int("AttendanceType");
        if (approve && type <= 2)
        {
            var t = Dates.Time(approveTime?.Trim()) ?? Dates.Time(r.Str("RequestFrom")) ?? TimeSpan.Zero;
            r["ApproveFromTime"] = date.Add(t).ToString("HH:mm:ss");
            Hr.Punch(c.Store, emp, date.Add(t), type != 1, r.Int("ShiftID"), 0, 0, 0, null, "Request");
        }
        r["ApproveReason"] = reason ?? "";
        r["ApprovedDate"] = Dates.Iso(DateTime.Now);
        Hr.SetStatus(r, approve ? "Approved" : "Rejected");
        c.Store.Notify(emp, "Attendance Request", $"Your {r.Str("AttendanceTypeDisplay")} request for {date:dd-MM-yyyy} was {r.Str("Status")!.ToLowerInvariant()} by {c.Me.Str("EmployeeName")}.",
            r.Str("AttendanceRequestIDval"), c.Me, r.Str("Status")!);
        return "1";
    }

    /// The approver row the review pages list (one approval level: the supervisor).
    public static JsonObject ApproverRow(Store store, JsonObject r)
    {
        var sup = store.Employee(r.Int("ApproverID"));
        var row = new JsonObject
        {
            ["ApproverID"] = r.Int("ApproverID"), ["Approver"] = sup?.Str("EmployeeName") ?? "", ["EnrollNumber"] = sup?.Int("EnrollNumber"),
            ["Remark"] = r.Str("ApproveReason") ?? r.Str("ApproveRemark") ?? "", ["level"] = 1, ["IsFinalApprover"] = true, ["ismultilevelapprover"] = false,
            ["showLevel"] = false, ["ApproveFrom"] = r.Str("ApproveFromTime"), ["ApproveTo"] = null,
        };
        Hr.SetStatus(row, r.Str("Status") ?? "Pending");
        return row;
    }
}
