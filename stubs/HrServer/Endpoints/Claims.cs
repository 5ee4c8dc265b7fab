// Stand-in for the HR back end: claims against approved overtime (leave from OT, OT payment) and
// their approval (api/ClaimRequest/*, api/ClaimApprove/*), and the labels (api/Label/*).
using System.Globalization;
using System.Text.Json.Nodes;
using HrServer.Core;
using static HrServer.Endpoints.AreaKit;

namespace HrServer.Endpoints;

public static class Claims
{
    const string Col = "claimrequests";

    public static void Map(WebApplication app, Store s)
    {
        Api.Post(app, "api/ClaimRequest/GetClaimRequestList", c =>
        {
            var me = c.Me.Int("EmployeeID");
            var rows = Filter(c, c.Store.All(Col).Where(r => r.Int("EmployeeID") == me)).Select(r => Row(c.Store, r, c.Me));
            return Reply.Data(Page(rows, PageNo(c, "Cur_Row"), c.I("pageSize", 15)));
        });

        Api.Post(app, "api/ClaimRequest/SaveClaimRequest", c => Save(c, null));
        Api.Post(app, "api/ClaimRequest/UpdateClaimRequest", c =>
            c.Store.ById(Col, "ClaimRequestID", c.S("ClaimRequestID")) is { } r ? Save(c, r) : Done("Claim request not found.", 0));

        Api.Post(app, "api/ClaimRequest/DeleteClaimRequest", c =>
        {
            var r = c.Store.ById(Col, "ClaimRequestID", c.S("ClaimRequestID"));
            if (r == null || r.Str("Status") != Pending || r.Int("EmployeeID") != c.Me.Int("EmployeeID")) return Done("Only your pending claim requests can be deleted.", 0);
            c.Store.Remove(Col, r);
            return Done("Claim request deleted successfully.", 1);
        });

        Api.Post(app, "api/ClaimRequest/GetApproverInfoByClaimRequest", c => Reply.Data(Approvers(c.Store, c.Store.ById(Col, "ClaimRequestIDval", c.S("ClaimRequestIDval")))));
        Api.Post(app, "api/ClaimApprove/GetClaimApprover", c => Reply.Data(Approvers(c.Store, c.Store.ById(Col, "ClaimRequestID", c.S("ClaimRequestID")))));

        Api.Post(app, "api/ClaimRequest/RetrieveOTRequestHistory", c => Reply.Data(History(c.Store, c.Store.Employee(c.S("EmployeeId")) ?? c.Me)));
        Api.Get(app, "api/ClaimRequest/RetrieveOTRequestHistory", c => Reply.Data(History(c.Store, c.Me)));

        Api.Post(app, "api/ClaimApprove/GetClaimApproveList", c =>
        {
            var team = TeamIds(c.Store, c.Me);
            var rows = Filter(c, c.Store.All(Col).Where(r => team.Contains(r.Int("EmployeeID")) && InRange(r.Date("ClaimDate"), c.D("FromDate"), c.D("ToDate"))))
                .Select(r => Row(c.Store, r, c.Me));
            return Reply.Data(Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 15)));
        });

        Api.Post(app, "api/ClaimApprove/GetClaimRequestDetail", c =>
            c.Store.ById(Col, "ClaimRequestIDval", c.S("ClaimRequestIDval")) is { } r ? Reply.Data(Row(c.Store, r, c.User)) : Reply.False());

        Api.Post(app, "api/ClaimApprove/SaveClaimApprove", c =>
        {
            var approve = c.I("IsApprove") == 1;
            var msgs = new List<string>();
            var ok = 0;
            foreach (var i in (c.Body.Node("data") as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var r = c.Store.ById(Col, "ClaimRequestIDval", i.Str("ClaimRequestIDval")) ?? c.Store.ById(Col, "ClaimRequestID", i.Str("ClaimRequestID"));
                var emp = c.Store.Employee(r.Int("EmployeeID"));
                if (r == null) msgs.Add("Claim request not found.");
                else if (!Approves(c.Store, c.Me, emp)) msgs.Add("You are not the approver of this claim request.");
                else if (r.Str("Status") != Pending) msgs.Add($"This claim request is already {r.Str("Status")!.ToLowerInvariant()}.");
                else
                {
                    var status = approve ? Approved : Rejected;
                    r["Status"] = status;
                    r["ApproverID"] = c.Me.Int("EmployeeID");
                    r["ApproveDate"] = Dates.Iso(DateTime.Now);
                    r["ApproverRemark"] = new[] { i.Str("ApproverRemark"), i.Str("ApproveReason") }.FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";
                    if (approve && i.Str("LabelIDval") is { Length: > 0 } l) r["LabelID"] = l;
                    c.Store.Notify(emp!, "Claim Request", $"Your claim request of {r.Date("ClaimDate"):dd MMM yyyy} was {status.ToLowerInvariant()} by {c.Me.Str("EmployeeName")}.",
                        r.Str("ClaimRequestIDval"), c.Me, status);
                    ok++;
                }
            }
            return ok > 0 && msgs.Count == 0 ? Done(approve ? "Claim request approved successfully." : "Claim request rejected successfully.", 1)
                : Done(msgs.Count > 0 ? string.Join(" ", msgs.Distinct()) : "No claim request was chosen.", ok > 0 ? 2 : 0);
        });

        Api.Post(app, "api/Label/GetLabelsByType", c =>
        {
            var type = c.S("LabelType");
            var f = c.S("Filter") ?? "";
            var rows = c.Store.All("labels").Where(l => !l.Bool("IsInactive") && (string.IsNullOrEmpty(type) || l.Str("LabelType") == type)
                    && (l.Str("LabelName") ?? "").Contains(f, StringComparison.OrdinalIgnoreCase))
                .Select(l => new JsonObject { ["LabelId"] = l.Str("LabelId"), ["LabelName"] = l.Str("LabelName"), ["Description"] = l.Str("Description"),
                    ["LabelType"] = l.Int("LabelType"), ["IsInactive"] = false });
            return Reply.Data(Page(rows, PageNo(c, "pageNumber"), c.I("pageSize", 10)));
        });

        // The claim labels: the labels of leave-from-OT (type 0) and OT payment (type 1).
        Api.Get(app, "api/Label/GetClaimLabels", c => Reply.Data(new JsonArray(c.Store.All("labels")
            .Where(l => !l.Bool("IsInactive") && l.Int("LabelType") is 0 or 1)
            .Select(l => (JsonNode)new JsonObject { ["LabelId"] = l.Str("LabelId"), ["LabelName"] = l.Str("LabelName"), ["isdefault"] = l.Bool("isdefault") }).ToArray())));
    }

    static IResult Done(string msg, int color) => Reply.Data(new JsonObject { ["returnMsg"] = msg, ["statusColor"] = color });

    /// The list filters: Status, LabelTypeFilters ("id,id"), RequestTypeFilters ("0,1"), StartDate / EndDate.
    static IEnumerable<JsonObject> Filter(Call c, IEnumerable<JsonObject> rows)
    {
        var labels = (c.S("LabelTypeFilters") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var types = (c.S("RequestTypeFilters") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return rows.Where(r => StatusIs(r, c.S("Status")) && (labels.Length == 0 || labels.Contains(r.Str("LabelID")))
                && (types.Length == 0 || types.Contains(r.Str("RequestType"))) && InRange(r.Date("ClaimDate"), c.D("StartDate"), c.D("EndDate")))
            .OrderByDescending(r => r.Date("ClaimDate")).ThenByDescending(r => r.Int("ClaimRequestID"));
    }

    static IResult Save(Call c, JsonObject? r)
    {
        var b = c.Body;
        var emp = r == null ? c.Me : c.Store.Employee(r.Int("EmployeeID"));
        if (r != null && (r.Str("Status") != Pending || r.Int("EmployeeID") != c.Me.Int("EmployeeID"))) return Done("Only your pending claim requests can be changed.", 0);
        var date = (c.D("ClaimDate") ?? c.D("Date") ?? r?.Date("ClaimDate"))?.Date;
        var label = Pick(b, "LabelIDval", "LabelID", "StatusValue") ?? r?.Str("LabelID");
        if (date == null) return Done("Please choose the claim date.", 0);
        // Leave from OT (RequestType 0) takes no label and no hours: a full day (ClaimType 2) is the
        // day's shift hours, a morning or evening half of them.
        var leave = c.I("RequestType", r?.Int("RequestType") ?? 0) == 0;
        if (string.IsNullOrEmpty(label) && !leave) return Done("Please choose a label.", 2);
        var value = c.S("ClaimValue");
        if (leave && string.IsNullOrEmpty(value) && Hr.ShiftOn(c.Store, emp!, date.Value) is { } shift)
            value = (shift.Int("WorkingHour") / (c.I("ClaimType") == 2 ? 1m : 2m)).ToString(CultureInfo.InvariantCulture);
        if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var hours) || hours <= 0)
            return Done("Please enter the hours to claim.", 2);
        var balance = History(c.Store, emp!, r).OfType<JsonObject>().Sum(h => TimeSpan.Parse(h.Str("Balance")!, CultureInfo.InvariantCulture).TotalHours);
        if ((double)hours > balance) return Done($"The claim ({hours} h) is more than your overtime balance ({balance:0.##} h).", 2);

        var isNew = r == null;
        if (r == null)
        {
            var id = c.Store.NextId(Col, "ClaimRequestID");
            r = c.Store.Add(Col, new JsonObject { ["ClaimRequestID"] = id, ["ClaimRequestIDval"] = id.ToString(), ["EmployeeID"] = emp.Int("EmployeeID"),
                ["Status"] = Pending, ["CreatedDate"] = Dates.Iso(DateTime.Now) });
        }
        r["ClaimDate"] = Dates.Iso(date.Value);
        r["ClaimToDate"] = Dates.Iso((c.D("ClaimToDate") ?? date).Value.Date);
        if (b.Node("RequestType") != null) r["RequestType"] = c.I("RequestType");
        else r["RequestType"] ??= 0;
        r["ClaimType"] = c.I(b.Node("ClaimType") != null ? "ClaimType" : "Type", r.Int("ClaimType"));
        r["LabelID"] = label;
        r["ClaimValue"] = hours.ToString(CultureInfo.InvariantCulture);
        r["Reason"] = c.S("Reason") ?? "";
        if (isNew && c.Store.Supervisor(emp!) is { } sup)
            c.Store.Notify(sup, "Claim Approve", $"{emp.Str("EmployeeName")} requested a claim of {hours} h on {date:dd MMM yyyy}.", r.Str("ClaimRequestIDval"), emp, Pending);
        return Done(isNew ? "Claim request saved successfully." : "Claim request updated successfully.", 1);
    }

    /// The employee's approved overtime, each with what is left after the claims (oldest first);
    /// `except` is a claim being edited (its hours are not counted).
    static JsonArray History(Store s, JsonObject emp, JsonObject? except = null)
    {
        var claimed = s.All(Col).Where(x => x != except && x.Int("EmployeeID") == emp.Int("EmployeeID") && x.Str("Status") != Rejected)
            .Sum(x => double.TryParse(x.Str("ClaimValue"), NumberStyles.Number, CultureInfo.InvariantCulture, out var h) ? h : 0);
        var rows = new JsonArray();
        foreach (var ot in s.All("otrequests").Where(x => x.Int("EmployeeID") == emp.Int("EmployeeID") && x.Str("Status") == Approved).OrderBy(x => x.Date("OtFromDate")))
        {
            var from = Dates.Time(ot.Str("ApproveFrom") ?? ot.Str("RequestFrom"));
            var to = Dates.Time(ot.Str("ApproveTo") ?? ot.Str("RequestTo"));
            if (from == null || to == null) continue;
            var dur = to.Value - from.Value;
            if (dur < TimeSpan.Zero) dur += TimeSpan.FromDays(1);
            var used = Math.Min(claimed, dur.TotalHours);
            claimed -= used;
            var left = dur - TimeSpan.FromHours(used);
            rows.Add(new JsonObject
            {
                ["Date"] = ot.Str("OtFromDate"), ["ApproveFrom"] = Time(from), ["ApproveTo"] = Time(to),
                ["OvertimeDuration"] = Time(dur), ["Balance"] = Time(left), ["isActive"] = left > TimeSpan.Zero ? 1 : 0,
            });
        }
        return rows;
    }

    static JsonArray Approvers(Store s, JsonObject? r)
    {
        var emp = s.Employee(r.Int("EmployeeID"));
        if (r == null || emp == null || s.Supervisor(emp) is not { } sup) return new JsonArray();
        var row = Row(s, r, sup);
        row["ApproverId"] = sup.Int("EmployeeID");
        row["Approver"] = sup.Str("EmployeeName");
        row["Remark"] = r.Str("ApproverRemark") ?? "";
        row["IsFinalApprover"] = true;
        return new JsonArray(row);
    }

    /// A claim as the client's ClaimRequest reads it.
    static JsonObject Row(Store s, JsonObject r, JsonObject? viewer)
    {
        var emp = s.Employee(r.Int("EmployeeID"));
        var status = r.Str("Status") ?? Pending;
        var label = s.ById("labels", "LabelId", r.Str("LabelID"));
        var approver = s.Employee(r.Int("ApproverID")) ?? (emp == null ? null : s.Supervisor(emp));
        var lead = status == Pending && Approves(s, viewer, emp);
        var type = r.Int("RequestType");
        return Status(Who(emp, new JsonObject
        {
            ["ClaimRequestID"] = r.Int("ClaimRequestID"), ["ClaimRequestIDval"] = r.Str("ClaimRequestIDval"),
            ["RequestType"] = type, ["RequestTypeName"] = s.ById("claimtypes", "ClaimTypeID", type).Str("ClaimTypeName") ?? (type == 0 ? "Leave from OT" : "OT Claim"),
            ["ClaimType"] = r.Int("ClaimType"), ["ClaimDate"] = r.Str("ClaimDate"), ["ClaimToDate"] = r.Str("ClaimToDate"), ["ClaimValue"] = r.Str("ClaimValue"),
            ["LabelIDval"] = r.Str("LabelID"), ["LabelName"] = label.Str("LabelName"), ["DisplayLabelName"] = label.Str("LabelName"),
            ["Reason"] = r.Str("Reason"), ["Remark"] = r.Str("Reason"), ["ApproverRemark"] = r.Str("ApproverRemark") ?? "", ["ApproveReason"] = r.Str("ApproverRemark") ?? "",
            ["ApproverId"] = approver.Int("EmployeeID"), ["Approver"] = approver.Str("EmployeeName"), ["IsFinalApprover"] = lead,
            ["isMultiLevel"] = false,
        }), status, lead);
    }
}
