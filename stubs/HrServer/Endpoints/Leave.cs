// Stand-in for the HR back end: leave types, leave requests, balances from entitlements and
// approved leave, and leave approval by the requester's supervisor.
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

public static class Leave
{
    const string Col = "leaverequests";
    static readonly string[] Parts = { "Morning", "Afternoon", "Full Day" };

    public static void Map(WebApplication app, Store store)
    {
        Api.Post(app, "mobile/LeaveType/getAllLeave", c => Reply.Rows(c.Store.All("leavetypes").Select(t => new JsonObject
        {
            ["LeaveId"] = t.Int("LeaveId"), ["LeaveName"] = t.Str("LeaveName"), ["NeedAttachFile"] = t.Bool("NeedAttachFile") ? 1 : 0,
            ["ShortCode"] = t.Str("ShortCode"), ["AttachStartCount"] = t.Int("AttachStartCount"),
        })));
        Api.Post(app, "api/LeaveRequest/GetLeaveRequest", c =>
        {
            var rows = c.Store.All(Col).Where(r => r.Int("EmployeeID") == c.Me.Int("EmployeeID") && Hr.InPeriod(r.Date("FromDate"), c.S("Filter")));
            rows = Hr.ByStatus(rows, c.S("Status")).OrderByDescending(r => r.Str("FromDate")).ThenByDescending(r => r.Int("LeaveRequestID"));
            return Reply.Rows(Numbered(Api.Page(rows, c.I("Cur_Row", 1), c.I("pageSize", 10)), c.I("Cur_Row", 1), c.I("pageSize", 10)));
        });
        Api.Post(app, "api/LeaveRequest/GetLeaveTakenBalanceForLeaveRequest", c => Balances(c, c.S("val") ?? c.S("EmployeeID")));
        Api.Post(app, "mobile/LeaveRequest/GetLeaveTakenBalanceForLeaveRequest", c => Balances(c, c.S("EmployeeID") ?? c.S("val")));
        Api.Post(app, "api/LeaveRequest/CheckDeductOn", c =>
        {
            // For leave types that count off days and holidays, the ones inside the range are listed.
            var rows = new List<JsonObject>();
            foreach (var item in (c.Body.Node("data") as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var type = c.Store.ById("leavetypes", "LeaveId", item.Int("LeaveID"));
                var lr = c.Store.ById(Col, "LeaveRequestIdval", item.Str("LeaveRequestIdval"));
                var emp = c.Store.Employee(item.Str("val")) ?? (lr != null ? c.Store.Employee(lr.Int("EmployeeID")) : c.Me);
                DateTime? from = item.Date("FromDate"), to = item.Date("ToDate");
                if (type == null || !type.Bool("DeductOffDay") || emp == null || from == null || to == null) continue;
                var dates = Range(from.Value, to.Value).Where(d => Hr.IsOffDay(c.Store, emp, d) || Hr.Holiday(c.Store, d) != null).ToList();
                if (dates.Count == 0) continue;
                var row = item.Copy();
                row["OffDay"] = "";
                // Each off day as the confirmation lists it: its date, whose request it is, and the leave type it counts as.
                row["LeaveDateList"] = new JsonArray(dates.Select(d => (JsonNode)new JsonObject
                {
                    ["LeaveDate"] = Dates.Iso(d), ["FromDate"] = Dates.Iso(d), ["ToDate"] = Dates.Iso(d), ["val"] = item.Str("val"),
                    ["LeaveRequestIdval"] = item.Str("LeaveRequestIdval"), ["LeaveID"] = type.Int("LeaveId"), ["LeaveTypeName"] = type.Str("LeaveName"),
                }).ToArray());
                rows.Add(row);
            }
            return Reply.Rows(rows);
        });
        Api.Post(app, "api/LeaveRequest/SaveLeaveRequest", c =>
        {
            var emp = c.Store.Employee(c.S("EmpID")) ?? c.Me;
            if (emp != c.Me && emp.Int("SupervisorID") != c.Me.Int("EmployeeID")) return Msg("You cannot make a request for this employee.", 2);
            var r = new JsonObject();
            var problem = Fill(c, r, emp, null);
            if (problem != null) return problem;
            Hr.Stamp(r, emp);
            c.Store.Add(Col, r, "LeaveRequestID");
            r["LeaveRequestIdval"] = r.Str("LeaveRequestID");
            r["RequestedByID"] = c.Me.Int("EmployeeID");
            r["ApproveRemark"] = "";
            r["isMultiLevel"] = false;
            r["IsMultiLeave"] = false;
            Hr.SetStatus(r, "Pending");
            if (c.Store.Supervisor(emp) is { } sup)
                c.Store.Notify(sup, "Leave Approve", $"{emp.Str("EmployeeName")} requested {r.Str("LeaveName")} from {Day(r, "FromDate")} to {Day(r, "ToDate")}.", r.Str("LeaveRequestIdval"), emp, "Pending");
            return Msg("Your leave request has been saved.", 0);
        });
        Api.Post(app, "api/LeaveRequest/UpdateLeaveRequest", c =>
        {
            var r = Own(c);
            if (r == null) return Msg("The leave request was not found.", 2);
            if (r.Str("Status") != "Pending") return Msg("Only a pending leave request can be changed.", 1);
            return Fill(c, r, c.Store.Employee(r.Int("EmployeeID"))!, r) ?? Msg("Your leave request has been updated.", 0);
        });
        Api.Post(app, "api/LeaveRequest/DeleteLeaveRequest", c =>
        {
            var r = Own(c);
            if (r == null || r.Str("Status") != "Pending") return Msg("Only a pending leave request can be deleted.", 1);
            c.Store.Remove(Col, r);
            return Msg("Your leave request has been deleted.", 0);
        });

        // ---- approval ----
        // The list route is not in the app's source; named after its siblings
        // (api/AttendanceApprove/GetAttendanceApproveList).
        Api.Post(app, "api/LeaveApprove/GetLeaveApproveList", c =>
        {
            var rows = ForMe(c).Where(r => Overlaps(r, c.D("FromDate"), c.D("ToDate")));
            var status = c.S("Status");
            var list = new List<JsonObject>();
            if ((string.IsNullOrEmpty(status) || status == "Pending") && !c.B("showApproved"))
            {
                // An employee with several pending requests shows as one row opening the multi list.
                foreach (var g in rows.Where(r => r.Str("Status") == "Pending").GroupBy(r => r.Int("EmployeeID")))
                {
                    var first = g.OrderBy(r => r.Str("FromDate")).First().Copy();
                    if (g.Count() > 1)
                    {
                        first["IsMultiLeave"] = true;
                        first["ToDate"] = g.Max(r => r.Str("ToDate"));
                        first["Remark"] = $"{g.Count()} leave requests";
                    }
                    list.Add(first);
                }
            }
            else list.AddRange(Hr.ByStatus(rows, status).Select(r => r.Copy()));
            var page = Api.Page(list.OrderBy(r => r.Str("FromDate")), c.I("Cur_Row", 1), c.I("limitRow", 10));
            return Reply.Rows(Numbered(page, c.I("Cur_Row", 1), c.I("limitRow", 10)));
        });
        Api.Post(app, "api/LeaveApprove/GetLeaveMultiApproveDetailList", c =>
        {
            var emp = c.Store.Employee(c.S("val"));
            var rows = ForMe(c).Where(r => r.Int("EmployeeID") == emp?.Int("EmployeeID") && r.Str("Status") == "Pending")
                .OrderBy(r => r.Str("FromDate"));
            return Reply.Rows(Numbered(rows, 1, 0));
        });
        Api.Post(app, "api/LeaveApprove/GetLeaveRequestDetail", c =>
        {
            var r = c.Store.ById(Col, "LeaveRequestIdval", c.S("LeaveRequestIdval"));
            return r == null || (r.Int("EmployeeID") != c.Me.Int("EmployeeID") && r.Int("ApproverID") != c.Me.Int("EmployeeID"))
                ? Reply.Data("False") : Reply.Data(r.Copy());
        });
        Api.Post(app, "api/LeaveApprove/CheckLeaveApproverSetting", c => Reply.Data(AttendanceRequest.Setting(c, c.S("checkFieldName"))));
        Api.Post(app, "api/LeaveApprove/GetMultiApproverById", c => Approvers(c));
        Api.Post(app, "api/leaveapprove/GetLeaveApproverById", c => Approvers(c));
        Api.Post(app, "api/LeaveApprove/SaveLeaveApprover", c =>
        {
            var r = c.Store.ById(Col, "LeaveRequestIdval", c.S("LeaveRequestIdval") ?? c.S("LeaveRequestID"));
            var (status, message) = Decide(c, r, c.I("ApproveStatus") == 1, c.S("ApproveRemark"), c.Body);
            return Reply.Raw(new JsonObject { ["status"] = status, ["message"] = message });
        });
        Api.Post(app, "api/leaveapprove/SaveMultiLeaveApprove", c =>
        {
            // A request comes once with each of its off days after it; it is decided once.
            var results = (c.Body.Node("data") as JsonArray ?? new JsonArray()).OfType<JsonObject>().DistinctBy(i => i.Str("LeaveRequestIdval"))
                .Select(i => Decide(c, c.Store.ById(Col, "LeaveRequestIdval", i.Str("LeaveRequestIdval")), c.I("ApproveStatus") == 1, i.Str("ApproveRemark"), null)).ToList();
            var bad = results.FirstOrDefault(x => x.status != 1);
            return Reply.Raw(results.Count > 0 && bad == default
                ? new JsonObject { ["status"] = "1", ["message"] = $"{results.Count} leave request(s) done." }
                : new JsonObject { ["status"] = (bad == default ? 0 : bad.status).ToString(), ["message"] = bad.message ?? "Nothing to approve." });
        });
    }

    static IResult Msg(string text, int color) => Reply.Data(new JsonObject { ["returnMsg"] = text, ["color"] = color });

    static string Day(JsonObject r, string key) => r.Date(key)?.ToString("dd-MM-yyyy") ?? "";

    static IEnumerable<DateTime> Range(DateTime from, DateTime to)
    {
        for (var d = from.Date; d <= to.Date; d = d.AddDays(1)) yield return d;
    }

    static bool Overlaps(JsonObject r, DateTime? from, DateTime? to)
        => (to == null || r.Date("FromDate") <= to.Value.Date) && (from == null || r.Date("ToDate") >= from.Value.Date);

    /// Requests this user approves.
    static IEnumerable<JsonObject> ForMe(Call c) => c.Store.All(Col).Where(r => r.Int("ApproverID") == c.Me.Int("EmployeeID"));

    static IEnumerable<JsonObject> Numbered(IEnumerable<JsonObject> rows, int page, int size)
        => rows.Select((r, i) => { var x = r.Copy(); x["rownumber"] = (long)Math.Max(page - 1, 0) * size + i + 1; return x; });

    static JsonObject? Own(Call c)
    {
        var r = c.Store.ById(Col, "LeaveRequestIdval", c.S("LeaveRequestIdval"));
        return r != null && (r.Int("EmployeeID") == c.Me.Int("EmployeeID") || r.Int("RequestedByID") == c.Me.Int("EmployeeID")) ? r : null;
    }

    /// Leave days a request takes: working days (every day for types that count off days and
    /// holidays); a half day (LeaveType 0 morning / 1 afternoon) counts 0.5 a day.
    public static double Days(Store store, JsonObject emp, JsonObject type, DateTime from, DateTime to, int part)
    {
        var n = Range(from, to).Count(d => type.Bool("DeductOffDay") || (!Hr.IsOffDay(store, emp, d) && Hr.Holiday(store, d) == null));
        return part is 0 or 1 ? n * 0.5 : n;
    }

    /// Days a year grants: the employee's own entitlement, else the leave type's.
    static double Entitled(Store store, JsonObject emp, JsonObject type, int year)
        => store.Find("leaveentitlements", e => e.Int("EmployeeID") == emp.Int("EmployeeID") && e.Int("LeaveId") == type.Int("LeaveId") && e.Int("Year") == year)
            is { } own ? own.Int("Days") : type.Int("Entitlement");

    /// (available, approved, pending, taken) of a leave type in a year; except = a request left out.
    static (double, double, double, double) Balance(Store store, JsonObject emp, JsonObject type, int year, JsonObject? except = null)
    {
        var reqs = store.All(Col).Where(r => r != except && r.Int("EmployeeID") == emp.Int("EmployeeID") && r.Int("LeaveID") == type.Int("LeaveId")
            && r.Date("FromDate")?.Year == year).ToList();
        var approved = reqs.Where(r => r.Str("Status") == "Approved").Sum(DaysOf);
        var pending = reqs.Where(r => r.Str("Status") == "Pending").Sum(DaysOf);
        var taken = reqs.Where(r => r.Str("Status") == "Approved" && r.Date("FromDate") <= DateTime.Today).Sum(DaysOf);
        return (Entitled(store, emp, type, year), approved, pending, taken);
    }

    static double DaysOf(JsonObject r) => r["Days"]?.GetValue<double>() ?? 0;

    static IResult Balances(Call c, string? key)
    {
        var emp = MyAttendance.Whom(c, key);
        var year = (c.D("FromDate") ?? DateTime.Today).Year;
        return Reply.Rows(c.Store.All("leavetypes").Select(t =>
        {
            var (avail, approved, pending, taken) = Balance(c.Store, emp, t, year);
            return new JsonObject
            {
                ["LeaveID"] = t.Int("LeaveId"), ["LeaveName"] = t.Str("LeaveName"), ["Available"] = avail,
                ["Balance"] = avail - approved - pending, ["Pending"] = pending, ["Approved"] = approved, ["Taken"] = taken,
            };
        }));
    }

    /// Checks and writes the request fields from the body; a reply when something is wrong.
    static IResult? Fill(Call c, JsonObject r, JsonObject emp, JsonObject? existing)
    {
        var type = c.Store.ById("leavetypes", "LeaveId", c.I("LeaveID"));
        DateTime? from = c.D("FromDate"), to = c.D("ToDate");
        if (type == null) return Msg("Please choose a leave type.", 2);
        if (from == null || to == null || to < from) return Msg("The leave dates are not valid.", 2);
        var part = c.I("LeaveType", 2);
        if (part is 0 or 1 && to != from) return Msg("A half-day leave covers one day only.", 2);
        var days = Days(c.Store, emp, type, from.Value, to.Value, part);
        if (days <= 0) return Msg("The chosen days are all off days or holidays.", 1);
        if (c.Store.All(Col).Any(x => x != existing && x.Int("EmployeeID") == emp.Int("EmployeeID") && x.Str("Status") is "Pending" or "Approved"
                && x.Date("FromDate") <= to && x.Date("ToDate") >= from))
            return Msg("There is already a leave request on these dates.", 1);
        if (type.Bool("NeedAttachFile") && days >= type.Int("AttachStartCount") && string.IsNullOrWhiteSpace(c.S("AttachFileName")))
            return Msg($"{type.Str("LeaveName")} of {type.Int("AttachStartCount")} day(s) or more needs an attachment.", 1);
        if (type.Int("Entitlement") > 0)
        {
            var (avail, approved, pending, _) = Balance(c.Store, emp, type, from.Value.Year, existing);
            if (days > avail - approved - pending) return Msg($"Not enough {type.Str("LeaveName")} balance: {avail - approved - pending} day(s) left.", 1);
        }
        var sup = c.Store.Supervisor(emp);
        var label = c.Store.ById("labels", "LabelId", c.S("LabelID"));
        r["LeaveID"] = type.Int("LeaveId");
        r["LeaveName"] = type.Str("LeaveName");
        r["LeaveTypeName"] = type.Str("LeaveName");
        r["LeaveType"] = part;
        r["Leave_Type"] = Parts[Math.Clamp(part, 0, 2)];
        r["FromDate"] = Dates.Iso(from.Value);
        r["ToDate"] = Dates.Iso(to.Value);
        r["LeaveDate"] = Dates.Iso(from.Value);
        r["Days"] = days;
        r["NeedAttFile"] = c.I("NeedAttFile");
        r["AttachFileName"] = c.S("AttachFileName") ?? existing?.Str("AttachFileName") ?? "";
        r["Remark"] = c.S("Remark") ?? existing?.Str("Remark") ?? "";
        r["LeaveLabelID"] = label?.Str("LabelId");
        r["LeaveLabelName"] = label?.Str("LabelName") ?? "";
        r["ApproverID"] = sup?.Int("EmployeeID") ?? 0;
        r["Approver"] = sup?.Str("EmployeeName") ?? "";
        r["OffDay"] = "";
        return null;
    }

    /// Approves (the approver may change dates, type, part and label) or rejects. Status codes
    /// as the app reads them: 1 done, 0 not possible, 4 not enough balance.
    static (int status, string? message) Decide(Call c, JsonObject? r, bool approve, string? remark, JsonObject? edits)
    {
        if (r == null || r.Int("ApproverID") != c.Me.Int("EmployeeID") || r.Str("Status") != "Pending") return (0, "The leave request cannot be decided by you.");
        var emp = c.Store.Employee(r.Int("EmployeeID"))!;
        if (approve)
        {
            if (edits != null && edits.Date("FromDate") != null)
            {
                var problem = Fill(c, r, emp, r);
                if (problem != null) return (4, "The changed leave is not possible: not enough balance or dates taken.");
            }
            var type = c.Store.ById("leavetypes", "LeaveId", r.Int("LeaveID"))!;
            var (avail, approved, _, _) = Balance(c.Store, emp, type, r.Date("FromDate")!.Value.Year, r);
            if (type.Int("Entitlement") > 0 && DaysOf(r) > avail - approved)
                return (4, $"Not enough {type.Str("LeaveName")} balance.");
        }
        r["ApproveRemark"] = remark ?? "";
        r["ApprovedDate"] = Dates.Iso(DateTime.Now);
        Hr.SetStatus(r, approve ? "Approved" : "Rejected");
        c.Store.Notify(emp, "Leave Request", $"Your {r.Str("LeaveName")} from {Day(r, "FromDate")} to {Day(r, "ToDate")} was {r.Str("Status")!.ToLowerInvariant()} by {c.Me.Str("EmployeeName")}.",
            r.Str("LeaveRequestIdval"), c.Me, r.Str("Status")!);
        return (1, $"The leave request was {r.Str("Status")!.ToLowerInvariant()}.");
    }

    static IResult Approvers(Call c)
    {
        var r = c.Store.ById(Col, "LeaveRequestIdval", c.S("LeaveRequestIdval"));
        if (r == null) return Reply.Rows(Array.Empty<JsonObject>());
        var row = AttendanceRequest.ApproverRow(c.Store, r);
        row["LeaveReqeustID"] = r.Int("LeaveRequestID");
        row["LeaveName"] = r.Str("LeaveName");
        row["LeaveType"] = r.Str("Leave_Type");
        row["Remark"] = r.Str("ApproveRemark") ?? "";
        return Reply.Rows(new[] { row });
    }
}
