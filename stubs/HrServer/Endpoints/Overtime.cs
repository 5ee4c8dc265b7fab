// Stand-in for the HR back end: overtime requests and their approval (api/OTRequest/*,
// api/OTApprove/*), kept in the store's "otrequests" collection.
using System.Text;
using System.Text.Json.Nodes;
using HrServer.Core;
using static HrServer.Endpoints.AreaKit;

namespace HrServer.Endpoints;

public static class Overtime
{
    const string Col = "otrequests";
    // OT and attendance requests share one id space (the client sends both as AttendanceRequestIDval).
    const string IdSpace = "attendancerequests";

    public static void Map(WebApplication app, Store s)
    {
        Api.Get(app, "api/OTRequest/GetOtRequestSetting", c => Reply.Data(Customer(c.Store, c.Me).Int("OtRequestSetting")));

        Api.Post(app, "api/OTRequest/GetOTRequestList", c =>
        {
            var me = c.Me.Int("EmployeeID");
            var rows = c.Store.All(Col).Where(r => r.Int("EmployeeID") == me && StatusIs(r, c.S("Status")) && Hr.InPeriod(r.Date("OtFromDate"), c.S("Filter")))
                .OrderByDescending(r => r.Date("OtFromDate")).ThenByDescending(r => r.Int("AttendanceRequestID")).Select(r => Row(c.Store, r, c.Me));
            return Reply.Data(Page(rows, PageNo(c, "pageNumber"), c.I("pageSize", 30)));
        });

        Api.Post(app, "api/OTRequest/SaveOTRequestWebandMobile", c => Save(c, null));
        Api.Post(app, "api/OTRequest/UpdateOTRequestWebandMobile", c =>
            Find(c.Store, c.S("AttendanceRequestIDval")) is { } r ? Save(c, r) : Saved("Overtime request not found.", 1));

        Api.Post(app, "api/OTRequest/DeleteOTRequest", c =>
        {
            var r = Find(c.Store, c.S("AttendanceRequestIDval"));
            if (r == null || r.Str("Status") != Pending || !CanEdit(c, r)) return Reply.Data("0");
            c.Store.Remove(Col, r);
            return Reply.Data("1");
        });

        Api.Post(app, "api/otrequest/GetApproverInfoByOTRequest", c => Reply.Data(Approvers(c.Store, c.S("AttendanceRequestIDval"))));
        Api.Post(app, "api/OTApprove/GetMultiApproverByIdForAttOT", c => Reply.Data(Approvers(c.Store, c.S("AttendanceRequestIDval"))));

        // The approve list: its name is not in the client source (the view model that calls it is missing).
        Api.Post(app, "api/OTApprove/GetOTApproveList", c =>
        {
            var team = TeamIds(c.Store, c.Me);
            var all = c.B("showApproved") || !string.IsNullOrEmpty(c.S("Status"));
            var rows = c.Store.All(Col).Where(r => team.Contains(r.Int("EmployeeID")) && (all ? StatusIs(r, c.S("Status")) : r.Str("Status") == Pending)
                    && InRange(r.Date("OtFromDate"), c.D("FromDate"), c.D("ToDate")))
                .OrderBy(r => r.Date("OtFromDate")).Select(r => Row(c.Store, r, c.Me));
            return Reply.Data(Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow")));
        });

        Api.Post(app, "api/OTApprove/GetOvertimeRequestDetail", c =>
            Find(c.Store, Pick(c.Body, "OverTimeRequestIDval", "AttendanceRequestIDval")) is { } r ? Reply.Data(Row(c.Store, r, c.User)) : Reply.False());

        Api.Post(app, "api/OTApprove/GetAttendanceCheckInOutTime", c =>
        {
            var emp = c.Store.Employee(c.S("RequesterID"));
            var day = c.D("RequestedDate")?.Date;
            var logs = emp == null || day == null ? new List<JsonObject>() : Hr.Punches(c.Store, emp, day.Value);
            string? At(JsonObject? l) => l == null ? null : l.Str("LogDate") + "T" + l.Str("LogTime");
            return Reply.Data(new JsonObject
            {
                ["AttendanceInTime"] = At(logs.FirstOrDefault(l => l.Str("InOut") == "In")),
                ["AttendanceOutTime"] = At(logs.LastOrDefault(l => l.Str("InOut") == "Out")),
            });
        });

        Api.Post(app, "api/OTApprove/SaveOTApprove", c => Reply.Data(Decide(c, c.Body, c.I("IsApprove"))));
        Api.Post(app, "api/OTApprove/SaveMultiOTApprove", c =>
        {
            var results = (c.Body.Node("data") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(i => Decide(c, i, c.I("IsApprove"))).ToList();
            return Reply.Data(results.Count == 0 ? "0" : results.All(r => r == "1") ? "1" : results.First(r => r != "1"));
        });

        // base64(base64(EmployeeID) + "/" + yyyyMMddHHmmss + "/" + 0 in | 1 out)
        Api.Post(app, "api/OTApprove/GetOTEmployeePhoto/{**key}", c =>
        {
            JsonObject? r = null;
            var side = "Checkin";
            try
            {
                var p = Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(c.Route("key") ?? ""))).Split('/');
                var e = p.Length < 3 ? null : c.Store.Employee(Encoding.UTF8.GetString(Convert.FromBase64String(string.Join("/", p[..^2]))));
                side = p.Length > 0 && p[^1] == "1" ? "Checkout" : "Checkin";
                r = e == null ? null : c.Store.All(Col).FirstOrDefault(x => x.Int("EmployeeID") == e.Int("EmployeeID") && x.Date(side + "Time")?.ToString("yyyyMMddHHmmss") == p[^2]);
            }
            catch (FormatException) { }
            var photo = c.Store.GetFile(r.Str(side + "Photo"));
            return Reply.Data(new JsonObject
            {
                ["latitude"] = r.Str(side + "Lat")?.Replace('.', '-') ?? "",
                ["longitude"] = r.Str(side + "Lng")?.Replace('.', '-') ?? "",
                ["EmployeeDefaultImage"] = photo == null ? "" : Convert.ToBase64String(photo),
            });
        });
    }

    static JsonObject Customer(Store s, JsonObject emp) => s.Find("customers", x => string.Equals(x.Str("CustomerURL"), emp.Str("Customer"), StringComparison.OrdinalIgnoreCase)) ?? new JsonObject();

    public static JsonObject? Find(Store s, string? idval) => s.ById(Col, "AttendanceRequestIDval", idval);

    static bool CanEdit(Call c, JsonObject r) => c.User == null || c.User.Int("EmployeeID") == r.Int("EmployeeID") || Approves(c.Store, c.User, c.Store.Employee(r.Int("EmployeeID")));

    static IResult Saved(string message, int color) => Reply.Data(new JsonObject { ["message"] = message, ["status_color"] = color });

    static IResult Save(Call c, JsonObject? r)
    {
        var b = c.Body;
        var emp = r != null ? c.Store.Employee(r.Int("EmployeeID")) : c.Store.Employee(b.Str("EmployeeID")) ?? c.Me;
        if (emp == null) return Saved("Employee not found.", 1);
        if (r != null && (r.Str("Status") != Pending || !CanEdit(c, r))) return Saved("Only your pending requests can be changed.", 1);
        var date = c.D("AttendanceFromDate")?.Date;
        if (date == null) return Saved("Please choose the overtime date.", 1);
        var otType = b.Node("OTType") == null ? (int?)null : c.I("OTType");
        var from = Dates.Time(c.S("RequestFrom"));
        var to = Dates.Time(c.S("RequestTo"));
        if (otType == null && (from == null || to == null || from == to)) return Saved("Please choose the overtime from and to time.", 1);
        if (string.IsNullOrWhiteSpace(c.S("Reason")) && Customer(c.Store, emp).Str("ReasonMandatory") == "1") return Saved("Please enter the reason.", 2);
        var clash = c.Store.All(Col).Any(x => x != r && x.Int("EmployeeID") == emp.Int("EmployeeID") && x.Date("OtFromDate")?.Date == date
            && x.Str("Status") != Rejected && (otType != null || x.Node("OvertimeType") != null
                || (Dates.Time(x.Str("RequestFrom")) < to && from < Dates.Time(x.Str("RequestTo")))));
        if (clash) return Saved($"An overtime request for {date:dd MMM yyyy} at that time already exists.", 2);

        var isNew = r == null;
        if (r == null)
        {
            var id = c.Store.NextId(IdSpace, "AttendanceRequestID");
            r = c.Store.Add(Col, new JsonObject { ["AttendanceRequestID"] = id, ["AttendanceRequestIDval"] = id.ToString(), ["EmployeeID"] = emp.Int("EmployeeID"),
                ["Status"] = Pending, ["CreatedBy"] = c.User?.Int("EmployeeID"), ["CreatedDate"] = Dates.Iso(DateTime.Now) });
        }
        r["OtFromDate"] = Dates.Iso(date.Value);
        r["AttendanceFromDate"] = Dates.Day(date.Value); // what MyAttendance reads
        r["RequestFrom"] = from == null ? null : Time(from);
        r["RequestTo"] = to == null ? null : Time(to);
        r["OvertimeType"] = otType;
        r["OTRelievingType"] = c.I("OTRelievingType");
        r["OtLabelID"] = c.S("LabelID");
        r["Reason"] = c.S("Reason") ?? "";
        if (isNew && c.Store.Supervisor(emp) is { } sup)
            c.Store.Notify(sup, "OT Approve", $"{emp.Str("EmployeeName")} requested overtime on {date:dd MMM yyyy}.", r.Str("AttendanceRequestIDval"), emp, Pending);
        return Saved(isNew ? "Overtime request saved successfully." : "Overtime request updated successfully.", 0);
    }

    /// Approve (IsApprove 1) or reject (2) one request; the reply code the client shows: "1" done, "0" failed, or a message.
    static string Decide(Call c, JsonObject item, int isApprove)
    {
        var r = Find(c.Store, item.Str("AttendanceRequestIDval"));
        if (r == null) return "0";
        var emp = c.Store.Employee(r.Int("EmployeeID"));
        if (!Approves(c.Store, c.Me, emp)) return "You are not the approver of this request.";
        if (r.Str("Status") != Pending) return $"This request is already {r.Str("Status")!.ToLowerInvariant()}.";
        var status = isApprove == 1 ? Approved : Rejected;
        r["Status"] = status;
        r["ApproverID"] = c.Me.Int("EmployeeID");
        r["ApproveDate"] = Dates.Iso(DateTime.Now);
        r["ApproveReason"] = item.Str("ApproveReason") ?? "";
        if (isApprove == 1)
        {
            // approved times as sent; none (or an empty span, e.g. from a missing check-in) keeps the requested ones
            var (af, at) = (Dates.Time(item.Str("ApproveFrom")), Dates.Time(item.Str("ApproveTo")));
            if (af == null || at == null || af == at) (af, at) = (Dates.Time(r.Str("RequestFrom")), Dates.Time(r.Str("RequestTo")));
            r["ApproveFrom"] = af == null ? null : Time(af);
            r["ApproveTo"] = at == null ? null : Time(at);
            r["ApproveType"] = item.Node("ApproveType") == null ? null : item.Int("ApproveType");
            if (item.Str("OtLabelID") is { Length: > 0 } l) r["OtLabelID"] = l;
        }
        c.Store.Notify(emp!, "OT Request", $"Your overtime request of {r.Date("OtFromDate"):dd MMM yyyy} was {status.ToLowerInvariant()} by {c.Me.Str("EmployeeName")}.",
            r.Str("AttendanceRequestIDval"), c.Me, status);
        return "1";
    }

    static JsonArray Approvers(Store s, string? idval)
    {
        var r = Find(s, idval) ?? s.ById("attendancerequests", "AttendanceRequestIDval", idval);
        var emp = r == null ? null : s.Employee(r.Int("EmployeeID"));
        if (emp == null || s.Supervisor(emp) is not { } sup) return new JsonArray();
        var status = r!.Str("Status") ?? Pending;
        return new JsonArray(Status(new JsonObject
        {
            ["AttendanceRequestID"] = r.Int("AttendanceRequestID"), ["AttendanceRequestIDval"] = r.Str("AttendanceRequestIDval"),
            ["ApproverID"] = sup.Int("EmployeeID"), ["Approver"] = sup.Str("EmployeeName"), ["EnrollNumber"] = sup.Str("EnrollNumber"),
            ["Remark"] = r.Str("ApproveReason") ?? "", ["ApproveReason"] = r.Str("ApproveReason") ?? "",
            ["ApproveFrom"] = r.Str("ApproveFrom"), ["ApproveTo"] = r.Str("ApproveTo"), ["level"] = 1, ["ismultilevelapprover"] = false, ["IsMultilevel"] = false,
        }, status, false));
    }

    /// An overtime request as the client's OvertimeRequest reads it.
    static JsonObject Row(Store s, JsonObject r, JsonObject? viewer)
    {
        var emp = s.Employee(r.Int("EmployeeID"));
        var status = r.Str("Status") ?? Pending;
        var approver = s.Employee(r.Int("ApproverID")) ?? (emp == null ? null : s.Supervisor(emp));
        var lead = status == Pending && Approves(s, viewer, emp);
        var label = s.ById("labels", "LabelId", r.Str("OtLabelID"));
        var date = r.Str("OtFromDate");
        return Status(Who(emp, new JsonObject
        {
            ["AttendanceRequestID"] = r.Int("AttendanceRequestID"), ["AttendanceRequestIDval"] = r.Str("AttendanceRequestIDval"),
            ["OtFromDate"] = date, ["OtToDate"] = date, ["AttendanceFromDate"] = date, ["AttendanceToDate"] = date,
            ["RequestFrom"] = r.Str("RequestFrom"), ["RequestTo"] = r.Str("RequestTo"),
            ["ApproveFrom"] = r.Str("ApproveFrom") ?? r.Str("RequestFrom"), ["ApproveTo"] = r.Str("ApproveTo") ?? r.Str("RequestTo"),
            ["ApproveFromTime"] = r.Str("ApproveFrom") ?? r.Str("RequestFrom"), ["ApproveToTime"] = r.Str("ApproveTo") ?? r.Str("RequestTo"),
            ["CheckinTime"] = r.Str("CheckinTime"), ["CheckoutTime"] = r.Str("CheckoutTime"),
            ["OvertimeType"] = r.Node("OvertimeType")?.DeepClone(), ["AttendanceType"] = r.Int("OvertimeType"),
            ["OTRelievingType"] = r.Int("OTRelievingType"), ["RequestType"] = 1,
            ["OtLabelID"] = r.Str("OtLabelID"), ["OtLabelName"] = label.Str("LabelName"), ["LabelName"] = label.Str("LabelName"),
            ["Reason"] = r.Str("Reason"), ["ApproveReason"] = r.Str("ApproveReason"), ["ApproveType"] = r.Int("ApproveType"),
            ["ApproverStatus"] = status,
            ["showButtonGPS"] = r.Str("CheckinTime") != null || r.Str("CheckoutTime") != null,
            // an approved request is checked in, then out, from its row
            ["btnInOut"] = status == Approved && r.Str("CheckoutTime") == null,
            ["btnIn"] = status == Approved && r.Str("CheckinTime") == null,
            ["btnOut"] = status == Approved && r.Str("CheckinTime") != null && r.Str("CheckoutTime") == null,
            ["start"] = r.Str("CheckinTime") != null,
            ["OTSetting_0"] = r.Node("OvertimeType") == null, ["OTSetting_1"] = r.Node("OvertimeType") != null,
            ["RequesterId"] = emp.Str("val"), ["subsituteEmployee"] = r.Int("CreatedBy") is var by && by > 0 && by != r.Int("EmployeeID") ? s.Employee(by).Str("EmployeeName") : null,
            ["IsMultilevel"] = false, ["Approver"] = approver.Str("EmployeeName"),
        }), status, lead);
    }

    /// An OT check-in or check-out (photo upload "ot_…_Intime" / "_Outtime"): the request of `idval`,
    /// else the employee's approved request of today. Returns the text the client matches.
    public static string CheckInOut(Store s, JsonObject emp, string? idval, bool isIn, string? lat, string? lng, string? photo)
    {
        var r = Find(s, idval);
        if (r == null || r.Int("EmployeeID") != emp.Int("EmployeeID"))
            r = s.All(Col).FirstOrDefault(x => x.Int("EmployeeID") == emp.Int("EmployeeID") && x.Str("Status") == Approved && x.Date("OtFromDate")?.Date == DateTime.Today);
        if (r == null) return "{\"error\":\"No approved overtime request for today.\"}";
        var side = isIn ? "Checkin" : "Checkout";
        if (!isIn && r.Str("CheckinTime") == null) return "{\"error\":\"Please check in first.\"}";
        r[side + "Time"] = Dates.Iso(DateTime.Now);
        r[side + "Lat"] = lat;
        r[side + "Lng"] = lng;
        r[side + "Photo"] = photo;
        return new JsonObject { ["data"] = isIn ? "CheckIn Success" : "CheckOut Success" }.ToJsonString(J.Write);
    }
}
