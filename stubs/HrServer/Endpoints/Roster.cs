// Stand-in for the HR back end: duty rosters worked out from shifts, off days, holidays and
// approved swaps (api/DutyRoster/*), and duty swaps between teammates (api/DutySwap/*): the
// teammate accepts or rejects, then the requester's supervisor gives the final approval.
using System.Globalization;
using System.Text.Json.Nodes;
using HrServer.Core;
using static HrServer.Endpoints.AreaKit;

namespace HrServer.Endpoints;

public static class Roster
{
    const string Col = "dutyswaps", Assign = "shiftassign";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Map(WebApplication app, Store s)
    {
        Api.Post(app, "api/DutyRoster/GetMyDutyRosterForMobile", c => Reply.Data(Month(c.Store, c.Me, c.D("CurrentMonth") ?? DateTime.Today)));

        // One employee's month ({val, CurrentMonth}), or the team on one day ({SelectedDate, pageNumber, pageSize}).
        Api.Post(app, "api/DutyRoster/GetDutyRosterForMobile", c =>
        {
            if (!string.IsNullOrEmpty(c.S("val")))
                return c.Store.Employee(c.S("val")) is { } e ? Reply.Data(Month(c.Store, e, c.D("CurrentMonth") ?? DateTime.Today)) : Reply.Data("false");
            var day = (c.D("SelectedDate") ?? DateTime.Today).Date;
            var rows = People(c.Store, c.Me).Select(e => Day(c.Store, e, day));
            return Reply.Data(Page(rows, PageNo(c, "pageNumber"), c.I("pageSize", c.I("limitRow", 30))));
        });

        Api.Post(app, "api/DutyRoster/GetAccessEmployeeLists", c =>
        {
            var removed = (c.Body.Node("RemoveEmployee") as JsonArray ?? new JsonArray()).Select(J.Str).ToHashSet();
            var name = c.S("EmployeeName") ?? "";
            var rows = People(c.Store, c.Me).Where(e => !removed.Contains(e.Str("EmployeeID")) && !removed.Contains(e.Str("val"))
                    && (e.Str("EmployeeName") ?? "").Contains(name, StringComparison.OrdinalIgnoreCase))
                .Select(e => (Who(e, new JsonObject { ["designation"] = e.Str("Designation"), ["SelectEmpName"] = e.Str("EmployeeName") })));
            return Reply.Data(Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 10)));
        });

        // The teammates one can swap with on a day, each with both shifts of that day.
        Api.Post(app, "api/DutySwap/GetTeamMateList", c =>
        {
            var day = (c.D("Date") ?? DateTime.Today).Date;
            var name = c.S("EmployeeName") ?? "";
            var mine = ShiftOn(c.Store, c.Me, day);
            var rows = Mates(c.Store, c.Me).Where(e => (e.Str("EmployeeName") ?? "").Contains(name, StringComparison.OrdinalIgnoreCase))
                .Select(e =>
                {
                    var theirs = ShiftOn(c.Store, e, day);
                    var row = Blank();
                    row["val"] = e.Str("val");
                    row["DutySwapDate"] = Dates.Iso(day);
                    Side(row, "Requester", c.Me, mine);
                    Side(row, "Approver", e, theirs);
                    return row;
                });
            return Reply.Data(new JsonObject { ["teamList"] = Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 10)) });
        });

        // My requests (the "DutySwap Request" list), in a period ("By This Month", ...).
        Api.Post(app, "api/DutySwap/GetDutySwapApproverList", c =>
        {
            var rows = c.Store.All(Col).Where(r => r.Int("RequesterID") == c.Me.Int("EmployeeID") && StatusIs(r, c.S("Status")) && Hr.InPeriod(r.Date("DutySwapDate"), c.S("Filter")))
                .OrderByDescending(r => r.Date("DutySwapDate")).Select(r => Swap(c.Store, r, c.Me));
            return Reply.Data(Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 30)));
        });

        // Requests made to me as the teammate (the "DutySwap Approve" list), for the month.
        Api.Post(app, "api/DutySwap/GetDutySwapRequestList", c =>
        {
            var month = c.D("Date");
            var rows = c.Store.All(Col).Where(r => r.Int("ApproverID") == c.Me.Int("EmployeeID") && r.Str("Status") != "Withdrawn" && InMonth(r, month)
                    && (c.S("Status") ?? "All") switch
                    {
                        Pending => r.Node("ApproveStatus") == null && r.Str("Status") == Pending,
                        Approved => r.Int("ApproveStatus") == 1,
                        Rejected => r.Node("ApproveStatus") != null && r.Int("ApproveStatus") != 1,
                        _ => true,
                    })
                .OrderByDescending(r => r.Date("DutySwapDate")).Select(r => Swap(c.Store, r, c.Me));
            return Reply.Data(Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 30)));
        });

        // Swaps the teammate accepted, waiting for (or given) the supervisor's final approval.
        Api.Post(app, "api/DutySwap/GetDutySwapSwappedList", c =>
        {
            var team = TeamIds(c.Store, c.Me);
            var f = c.S("filterText") ?? "";
            var rows = c.Store.All(Col).Where(r => team.Contains(r.Int("RequesterID")) && r.Int("ApproveStatus") == 1 && StatusIs(r, c.S("Status")) && InMonth(r, c.D("Date"))
                    && (c.Store.Employee(r.Int("RequesterID")).Str("EmployeeName") ?? "").Contains(f, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(r => r.Date("DutySwapDate")).Select(r => Swap(c.Store, r, c.Me));
            return Reply.Data(Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 30)));
        });

        Api.Post(app, "api/DutySwap/SaveDutySwapRequest", c => Save(c, null));
        Api.Post(app, "api/DutySwap/UpdateDutySwapRequest", c => c.Store.ById(Col, "DutySwapID", c.S("DutySwapID")) is { } r ? Save(c, r) : Said("Duty swap not found.", 2));

        Api.Post(app, "api/DutySwap/WithdrawDutySwapRequest", c =>
        {
            var r = c.Store.ById(Col, "DutySwapID", c.S("DutySwapID"));
            if (r == null || r.Int("RequesterID") != c.Me.Int("EmployeeID") || r.Str("Status") != Pending) return Said("Only your pending duty swaps can be withdrawn.", 0);
            Hr.SetStatus(r, "Withdrawn");
            return Said("Duty swap withdrawn.", 1);
        });

        // The teammate's answer; they may also move their part to another day / shift.
        Api.Post(app, "api/DutySwap/SaveDutySwapApprove", c =>
        {
            var r = c.Store.ById(Col, "DutySwapID", c.S("DutySwapID"));
            if (r == null || r.Int("ApproverID") != c.Me.Int("EmployeeID")) return Said("This duty swap was not asked of you.", 2);
            if (r.Str("Status") != Pending || r.Node("ApproveStatus") != null) return Said("This duty swap was already answered.", 1);
            var yes = c.I("ApproveStatus") == 1;
            r["ApproveStatus"] = yes ? 1 : 2;
            r["ApproverRemark"] = c.S("Remark") ?? "";
            if (yes && c.D("ApproverSubstituteDutySwapDate") is { Year: > 1 } d) r["ApproverSubstituteDutySwapDate"] = Dates.Iso(d.Date);
            if (yes && c.I("ApproverSubstituteShiftID") > 0) r["ApproverSubstituteShiftID"] = c.I("ApproverSubstituteShiftID");
            var requester = c.Store.Employee(r.Int("RequesterID"))!;
            if (!yes) Hr.SetStatus(r, Rejected);
            c.Store.Notify(requester, "Duty Swap", $"{c.Me.Str("EmployeeName")} {(yes ? "accepted" : "rejected")} your duty swap of {r.Date("DutySwapDate"):dd MMM yyyy}.", r.Int("DutySwapID"), c.Me, yes ? Pending : Rejected);
            if (yes && c.Store.Supervisor(requester) is { } sup)
                c.Store.Notify(sup, "Duty Swap", $"Duty swap of {requester.Str("EmployeeName")} and {c.Me.Str("EmployeeName")} waits for your approval.", r.Int("DutySwapID"), requester, Pending);
            return Said(yes ? "Duty swap accepted." : "Duty swap rejected.", 0);
        });

        // The supervisor's final answer: an approved swap changes both rosters.
        Api.Post(app, "api/DutySwap/SaveDutySwapFinalApprove", c =>
        {
            var r = c.Store.ById(Col, "DutySwapID", c.S("DutySwapID"));
            var requester = c.Store.Employee(r.Int("RequesterID"));
            var mate = c.Store.Employee(r.Int("ApproverID"));
            if (r == null || requester == null || mate == null || !Approves(c.Store, c.Me, requester)) return Said("You are not the approver of this duty swap.", 2);
            if (r.Str("Status") != Pending || r.Int("ApproveStatus") != 1) return Said("This duty swap is not waiting for approval.", 1);
            var yes = c.I("IsApprove") == 1;
            r["IsApprove"] = yes ? 1 : 2;
            r["LeaderRemark"] = c.S("ApproveReason") ?? "";
            r["FinalApproverID"] = c.Me.Int("EmployeeID");
            Hr.SetStatus(r, yes ? Approved : Rejected);
            if (yes)
            {
                var day = r.Date("DutySwapDate")!.Value;
                var id = r.Int("DutySwapID");
                Set(c.Store, requester, day, r.Int("ApproverShiftID"), id);
                Set(c.Store, mate, day, r.Int("RequesterShiftID"), id);
                // a substitute day (the other half of a swap on another day), unless it is the swap day itself
                if (r.Date("SubstituteDutySwapDate") is { Year: > 1 } sd && sd.Date != day.Date && r.Int("SubstituteShiftID") > 0) Set(c.Store, requester, sd, r.Int("SubstituteShiftID"), id);
                if (r.Date("ApproverSubstituteDutySwapDate") is { Year: > 1 } ad && ad.Date != day.Date && r.Int("ApproverSubstituteShiftID") > 0) Set(c.Store, mate, ad, r.Int("ApproverSubstituteShiftID"), id);
            }
            foreach (var e in new[] { requester, mate })
                c.Store.Notify(e, "Duty Swap", $"The duty swap of {r.Date("DutySwapDate"):dd MMM yyyy} was {(yes ? "approved" : "rejected")} by {c.Me.Str("EmployeeName")}.", r.Int("DutySwapID"), c.Me, yes ? Approved : Rejected);
            return Said(yes ? "Duty swap approved." : "Duty swap rejected.", 0);
        });

        foreach (var name in new[] { "GetDutySwapApproveDetail", "GetDutySwapFinalApproveDetail" })
            Api.Post(app, "api/DutySwap/" + name, c => Reply.Data(c.Store.ById(Col, "DutySwapID", c.S("DutySwapID")) is { } r ? new JsonArray(Swap(c.Store, r, c.Me)) : new JsonArray()));
        foreach (var name in new[] { "GetMultiApproverByIdForDutySwap", "GetApproverInfoByDutySwapRequest", "GetApproverInfoByDutySwapApprove" })
            Api.Post(app, "api/DutySwap/" + name, c => Reply.Data(Approvers(c.Store, c.Store.ById(Col, "DutySwapID", c.S("DutySwapID")) ?? c.Store.ById(Col, "DutySwapIDval", c.S("DutySwapIDval")))));
    }

    static IResult Said(string message, int status) => Reply.Data(new JsonObject { ["message"] = message, ["status"] = status });

    static bool InMonth(JsonObject r, DateTime? month) => month == null || (r.Date("DutySwapDate") is { } d && d.Year == month.Value.Year && d.Month == month.Value.Month);

    /// Whose roster one sees: a supervisor their team and themself, others their teammates (same supervisor).
    static List<JsonObject> People(Store s, JsonObject me)
    {
        var team = s.Team(me).ToList();
        return (team.Count > 0 ? team.Prepend(me) : Mates(s, me).Prepend(me)).OrderBy(e => e.Str("EnrollNumber")).ToList();
    }

    /// The people one can swap with: the others under the same supervisor.
    static IEnumerable<JsonObject> Mates(Store s, JsonObject me)
        => s.All("employees").Where(e => e.Int("EmployeeID") != me.Int("EmployeeID") && e.Int("SupervisorID") == me.Int("SupervisorID") && me.Int("SupervisorID") > 0);

    /// The shift an employee works on a day (after approved swaps); null when it is an off day.
    static JsonObject? ShiftOn(Store s, JsonObject e, DateTime day)
    {
        var swap = s.All(Assign).LastOrDefault(x => x.Node("DutySwapID") != null && x.Int("EmployeeID") == e.Int("EmployeeID") && x.Str("FromDate") == Dates.Day(day));
        if (swap != null) return s.ById("shifts", "ShiftID", swap.Int("ShiftID"));
        return Hr.Holiday(s, day) != null || Hr.IsOffDay(s, e, day) ? null : Hr.ShiftOn(s, e, day);
    }

    /// An approved swap: a one-day shift assignment (ShiftID 0 = off) that every view of shifts reads (Hr.ShiftOn).
    static void Set(Store s, JsonObject e, DateTime day, int shiftId, int swapId)
        => s.Add(Assign, new JsonObject { ["EmployeeID"] = e.Int("EmployeeID"), ["ShiftID"] = shiftId, ["FromDate"] = Dates.Day(day), ["ToDate"] = Dates.Day(day), ["DutySwapID"] = swapId });

    static JsonArray Month(Store s, JsonObject e, DateTime month)
        => new(Enumerable.Range(1, DateTime.DaysInMonth(month.Year, month.Month)).Select(d => (JsonNode)Day(s, e, new DateTime(month.Year, month.Month, d))).ToArray());

    /// One roster cell (DutyRosterModel).
    static JsonObject Day(Store s, JsonObject e, DateTime day)
    {
        var shift = ShiftOn(s, e, day);
        var holiday = Hr.Holiday(s, day);
        string T(string f) => Dates.Time(shift.Str(f)) is { } t ? DateTime.Today.Add(t).ToString("hh:mm tt", Inv) : "";
        return (Who(e, new JsonObject
        {
            ["designation"] = e.Str("Designation"), ["AttDate"] = Dates.Iso(day), ["AttDay"] = day.Day.ToString(Inv), ["AttMonth"] = day.ToString("MMM", Inv),
            ["ShiftID"] = shift.Int("ShiftID"), ["ShiftName"] = shift?.Str("Description") ?? (holiday != null ? holiday.Str("Name") : "Off Day"),
            ["ShiftColor"] = shift.Str("ShiftColor") ?? "#7F8C8D", ["DutyInTime"] = T("DutyIn"), ["DutyOutTime"] = T("DutyOut"),
            ["OffDay"] = shift == null && holiday == null ? 1 : 0, ["Holidays"] = holiday != null ? 1 : 0,
            ["secondaryshift"] = "", ["secondaryshiftcolor"] = "#FFFFFF", ["twoOnOff"] = "false",
        }));
    }


    static IResult Save(Call c, JsonObject? r)
    {
        var mate = c.Store.Employee(c.S("ApproverID"));
        var day = c.D("Date")?.Date;
        if (r != null && (r.Int("RequesterID") != c.Me.Int("EmployeeID") || r.Str("Status") != Pending || r.Node("ApproveStatus") != null))
            return Said("Only your unanswered duty swaps can be changed.", 2);
        if (mate == null || !Mates(c.Store, c.Me).Any(e => e.Int("EmployeeID") == mate.Int("EmployeeID"))) return Said("Please choose a teammate.", 2);
        if (day == null) return Said("Please choose the date.", 2);
        var mine = ShiftOn(c.Store, c.Me, day.Value);
        var theirs = ShiftOn(c.Store, mate, day.Value);
        if (mine?.Int("ShiftID") == theirs?.Int("ShiftID")) return Say($"You and {mate.Str("EmployeeName")} have the same duty on {day:dd MMM yyyy}.");
        if (c.Store.All(Col).Any(x => x != r && x.Str("Status") == Pending && x.Str("DutySwapDate") == Dates.Iso(day.Value)
                && (x.Int("RequesterID") == c.Me.Int("EmployeeID") || x.Int("ApproverID") == c.Me.Int("EmployeeID"))))
            return Say($"You already have a duty swap waiting for {day:dd MMM yyyy}.");
        var isNew = r == null;
        if (r == null)
        {
            var id = c.Store.NextId(Col, "DutySwapID");
            r = c.Store.Add(Col, new JsonObject { ["DutySwapID"] = id, ["DutySwapIDval"] = id.ToString(), ["RequesterID"] = c.Me.Int("EmployeeID"), ["CreatedDate"] = Dates.Iso(DateTime.Now) });
            Hr.SetStatus(r, Pending);
        }
        r["ApproverID"] = mate.Int("EmployeeID");
        r["DutySwapDate"] = Dates.Iso(day.Value);
        r["RequesterShiftID"] = mine.Int("ShiftID");
        r["ApproverShiftID"] = theirs.Int("ShiftID");
        r["SubstituteDutySwapDate"] = c.D("SubstituteDutySwapDate") is { Year: > 1 } sd ? Dates.Iso(sd.Date) : null;
        r["SubstituteShiftID"] = c.I("SubstituteShiftID");
        r["ApproverSubstituteDutySwapDate"] = c.D("ApproverSubstituteDutySwapDate") is { Year: > 1 } ad ? Dates.Iso(ad.Date) : null;
        r["ApproverSubstituteShiftID"] = c.I("ApproverSubstituteShiftID");
        r["RequestType"] = c.I("RequestType");
        r["Reason"] = c.S("Reason") ?? "";
        if (isNew) c.Store.Notify(mate, "Duty Swap", $"{c.Me.Str("EmployeeName")} asks to swap duty with you on {day:dd MMM yyyy}.", r.Int("DutySwapID"), c.Me, Pending);
        return Said(isNew ? "Duty swap request saved." : "Duty swap request updated.", 0);

        IResult Say(string m) => Said(m, 1);
    }

    static JsonObject Blank() => new()
    {
        ["DutySwapID"] = 0, ["RequestType"] = 0, ["SubstituteDutySwapDate"] = "0001-01-01T00:00:00", ["ApproverSubstituteDutySwapDate"] = "0001-01-01T00:00:00",
        ["RequesterShiftID"] = 0, ["SubstituteShiftID"] = 0, ["ApproverShiftID"] = 0, ["ApproverSubstituteShiftID"] = 0, ["IsApprove"] = 0,
        ["RequesterIsOff"] = 0, ["ApproverIsOff"] = 0, ["requestList"] = 0, ["status"] = 0, ["IsRequest"] = false, ["IsFinalApprover"] = false,
        ["ismultilevelapprover"] = false, ["LeaderApprove"] = false, ["showButton"] = false, ["isVisibleWithdraw"] = false, ["isVisibleImgApprove"] = false,
        ["ApproverList"] = new JsonArray(),
    };

    /// The shift fields of one side ("Requester" / "Approver") of a swap.
    static void Side(JsonObject row, string side, JsonObject? e, JsonObject? shift)
    {
        string T(string f) => Dates.Time(shift.Str(f)) is { } t ? DateTime.Today.Add(t).ToString("hh:mm tt", Inv) : "";
        row[side + "ID"] = e.Str("val");
        row[side + "Name"] = e.Str("EmployeeName");
        row[side + "Designation"] = e.Str("Designation");
        row[side + "ShiftID"] = shift.Int("ShiftID");
        row[side + "ShiftName"] = shift?.Str("Description") ?? "Off Day";
        row[side + "ShiftColor"] = shift.Str("ShiftColor") ?? "#7F8C8D";
        row[side + "DutyIn"] = T("DutyIn");
        row[side + "DutyOut"] = T("DutyOut");
        row[side + "ShiftTime"] = shift == null ? "" : T("DutyIn") + " - " + T("DutyOut");
        row[side + "IsOff"] = shift == null ? 1 : 0;
    }

    /// A swap as the client's DutySwap reads it.
    static JsonObject Swap(Store s, JsonObject r, JsonObject viewer)
    {
        var requester = s.Employee(r.Int("RequesterID"));
        var mate = s.Employee(r.Int("ApproverID"));
        var sup = requester == null ? null : s.Supervisor(requester);
        var status = r.Str("Status") ?? Pending;
        var row = Blank();
        Side(row, "Requester", requester, s.ById("shifts", "ShiftID", r.Int("RequesterShiftID")));
        Side(row, "Approver", mate, s.ById("shifts", "ShiftID", r.Int("ApproverShiftID")));
        var final = status == Pending && r.Int("ApproveStatus") == 1 && Approves(s, viewer, requester);
        var answer = status == Pending && r.Node("ApproveStatus") == null && mate.Int("EmployeeID") == viewer.Int("EmployeeID");
        foreach (var f in new[] { "DutySwapID", "RequestType", "SubstituteShiftID", "ApproverSubstituteShiftID", "IsApprove" }) row[f] = r.Int(f);
        foreach (var f in new[] { "DutySwapIDval", "Reason", "ApproverRemark", "LeaderRemark", "DutySwapDate" }) row[f] = r.Str(f);
        foreach (var f in new[] { "SubstituteDutySwapDate", "ApproverSubstituteDutySwapDate" }) if (r.Str(f) != null) row[f] = r.Str(f);
        row["RequestTypeName"] = r.Int("RequestType") == 0 ? "Job Requirement" : "Personal";
        row["ApproveStatus"] = r.Int("ApproveStatus");
        row["ApproverStatus"] = r.Node("ApproveStatus") == null ? Pending : r.Int("ApproveStatus") == 1 ? Approved : Rejected;
        row["Remark"] = r.Str("ApproverRemark");
        row["ApproveReason"] = r.Str("LeaderRemark");
        row["val"] = (requester.Int("EmployeeID") == viewer.Int("EmployeeID") ? mate : requester).Str("val"); // the other one (the requester sends it back as ApproverID)
        row["Approver"] = sup.Str("EmployeeName");
        Hr.SetStatus(row, status);
        row["FinalStatus"] = status;
        row["IsDisable"] = status == Pending ? 0 : 3;
        row["IsFinalApprover"] = final;
        row["LeaderApprove"] = final || answer;
        row["showButton"] = final || answer;
        row["isVisibleWithdraw"] = status == Pending && requester.Int("EmployeeID") == viewer.Int("EmployeeID");
        row["ApproverList"] = Approvers(s, r);
        return row;
    }

    /// The two who answer a swap: the teammate (level 1) and the requester's supervisor (level 2).
    static JsonArray Approvers(Store s, JsonObject? r)
    {
        var list = new JsonArray();
        if (r == null) return list;
        var requester = s.Employee(r.Int("RequesterID"));
        var steps = new (JsonObject? who, int level, int answer, string remark)[]
        {
            (s.Employee(r.Int("ApproverID")), 1, r.Node("ApproveStatus") == null ? 0 : r.Int("ApproveStatus"), r.Str("ApproverRemark") ?? ""),
            (requester == null ? null : s.Supervisor(requester), 2, r.Int("IsApprove"), r.Str("LeaderRemark") ?? ""),
        };
        foreach (var (who, level, answer, remark) in steps.Where(x => x.who != null))
        {
            var st = answer == 1 ? Approved : answer == 2 ? Rejected : Pending;
            list.Add(new JsonObject
            {
                ["DutySwapID"] = r.Int("DutySwapID"), ["ApproverID"] = who.Int("EmployeeID"), ["ApproveStatus"] = answer, ["IsApprove"] = answer,
                ["Remark"] = remark, ["Status"] = st, ["Approver"] = who.Str("EmployeeName"), ["EnrollNumber"] = null, ["level"] = level,
                ["isMultilevel"] = true, ["ReviewStatus"] = st, ["ReviewStatusColor"] = st == Approved ? "#27AE60" : st == Rejected ? "#E74C3C" : "#F39C12",
                ["ReviewStatusText"] = st[..1], ["showLevel"] = true, ["CustomerID"] = 0,
            });
        }
        return list;
    }
}
