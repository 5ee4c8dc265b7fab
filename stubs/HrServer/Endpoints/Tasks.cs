// Stand-in for the HR back end: daily tasks assigned to employees and their visits (check-in /
// check-out with place and photo) (api/Visit/*, api/DailyTaskGroup/*). Task status: 0 open,
// 1 closed, 2 rescheduled, 3 doing.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using HrServer.Core;
using static HrServer.Endpoints.AreaKit;

namespace HrServer.Endpoints;

public static class Tasks
{
    const string Col = "tasks", Visits = "visits";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Map(WebApplication app, Store s)
    {
        // The day's tasks and visits of the signed-in employee; filter_value: all, assignby (given
        // by others to me), assignto (I gave to others), mytask (my own).
        Api.Post(app, "api/Visit/GetVisitAssignLogList", c =>
        {
            var me = c.Me.Int("EmployeeID");
            var day = (c.D("selectedDate") ?? DateTime.Today).Date;
            var tasks = c.Store.All(Col).Where(t => t.Date("AssignDate")?.Date == day && (c.S("filter_value") ?? "all") switch
            {
                "assignby" => t.Int("EmployeeID") == me && t.Int("AssigneeID") != me,
                "assignto" => t.Int("AssigneeID") == me && t.Int("EmployeeID") != me,
                "mytask" => t.Int("EmployeeID") == me && t.Int("AssigneeID") == me,
                _ => t.Int("EmployeeID") == me || t.Int("AssigneeID") == me,
            });
            var adhoc = (c.S("filter_value") ?? "all") is "all" or "mytask"
                ? c.Store.All(Visits).Where(v => v.Int("AssignID") == 0 && v.Int("EmployeeID") == me && v.Date("InTime")?.Date == day) : Enumerable.Empty<JsonObject>();
            return Reply.Data(Rows(c, tasks, adhoc));
        });

        // One employee's tasks of a day (the supervisor's task report).
        Api.Post(app, "api/Visit/GetReportVisitAssignLog", c =>
        {
            var emp = c.Store.Employee(c.S("EmployeeID")) ?? c.Me;
            var day = (c.D("selectedDate") ?? DateTime.Today).Date;
            return Reply.Data(Rows(c, c.Store.All(Col).Where(t => t.Int("EmployeeID") == emp.Int("EmployeeID") && t.Date("AssignDate")?.Date == day),
                c.Store.All(Visits).Where(v => v.Int("AssignID") == 0 && v.Int("EmployeeID") == emp.Int("EmployeeID") && v.Date("InTime")?.Date == day)));
        });

        // base64(visitlogid) with "=" sent as "%3D"
        Api.Post(app, "api/Visit/GetVisitPhoto/{**key}", c =>
        {
            string id;
            try { id = Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(c.Route("key") ?? ""))); } catch (FormatException) { return Reply.False(); }
            var v = c.Store.ById(Visits, "VisitID", id);
            var photos = new JsonArray();
            var inout = new JsonArray();
            foreach (var (f, tag) in new[] { ("InPhoto", "InTime"), ("OutPhoto", "OutTime") })
                if (c.Store.GetFile(v.Str(f)) is { } bytes) { photos.Add(Convert.ToBase64String(bytes)); inout.Add(tag); }
            return Reply.Raw(new JsonObject { ["data"] = photos, ["InOut"] = inout });
        });

        Api.Post(app, "api/Visit/GetDailyTaskDetailData", c =>
            c.Store.ById(Col, "AssignID", c.S("val")) is { } t ? Reply.Data(Row(c.Store, t, LastVisit(c.Store, t))) : Reply.False());

        Api.Post(app, "api/Visit/GetTaskGroup", c => Choices(c, "taskgroups", "TaskGroupName", g => new JsonObject { ["GroupId"] = g.Str("TaskGroupID"), ["GroupName"] = g.Str("TaskGroupName") }));
        Api.Post(app, "api/Visit/GetTaskTypes", c => Choices(c, "tasktypes", "TaskTypeName", t => new JsonObject { ["TaskTypeId"] = t.Str("TaskTypeID"), ["TaskType"] = t.Str("TaskTypeName") },
            t => string.IsNullOrEmpty(c.S("GroupID")) || t.Str("TaskGroupID") == c.S("GroupID")));
        Api.Post(app, "api/Visit/GetTaskLocation", c => Choices(c, "tasklocations", "ScheduleName", l => new JsonObject { ["ScheduleId"] = l.Str("ScheduleId"), ["Name"] = l.Str("ScheduleName"),
            ["Lat"] = l.Node("Lat")?.DeepClone(), ["Lng"] = l.Node("Lng")?.DeepClone(), ["Radius"] = l.Node("Radius")?.DeepClone() }));
        Api.Post(app, "api/Visit/getTeamMappingListByEmployeeForMobile", c =>
        {
            var emp = c.Store.Employee(c.S("EmployeeID")) ?? c.Me;
            return Choices(c, "teams", "Name", t => new JsonObject { ["TeamID"] = t.Str("TeamID"), ["TeamName"] = t.Str("Name") },
                t => (t.Node("Members") as JsonArray ?? new JsonArray()).Any(m => J.Int(m) == emp.Int("EmployeeID")));
        });
        Api.Post(app, "api/Visit/GetTeamProductlistForMobile", c => Choices(c, "products", "ProductName", p => new JsonObject { ["ProductID"] = p.Str("ProductID"), ["ProductName"] = p.Str("ProductName") },
            p => string.IsNullOrEmpty(c.S("TeamID")) || p.Str("TeamID") == c.S("TeamID")));

        Api.Post(app, "api/Visit/SaveTaskFoMobile", c => Save(c, c.Body, null)!);
        Api.Post(app, "api/Visit/UpdateTaskFoMobile", c =>
        {
            var t = c.Store.ById(Col, "AssignID", c.S("AssignID"));
            if (t == null) return Said("0", "Task not found.");
            if (c.Body.Node("Reschedule") is JsonObject next)
            {
                var made = Save(c, next, null, t);
                if (made != null) return made;
                t["Status"] = 2;
                t["Remark"] = c.S("Remark") ?? t.Str("Remark");
                return Said("1", "Task rescheduled.");
            }
            return Save(c, c.Body, t)!;
        });

        Api.Post(app, "api/Visit/UpdateVisit", c =>
        {
            var v = c.Store.ById(Visits, "VisitID", c.S("VisitID"));
            if (v == null || v.Int("EmployeeID") != c.Me.Int("EmployeeID")) return Reply.Text("Fail: visit not found");
            v["Remark"] = c.S("Remark") ?? "";
            if (c.Body.Node("AttachFileName") != null) v["AttachFileName"] = c.S("AttachFileName");
            return Reply.Text("Success");
        });

        // The employees whose tasks the signed-in one may see (the task report's picker).
        Api.Post(app, "api/Visit/EmployeeList", c =>
        {
            var name = c.S("EmployeeName") ?? "";
            var rows = c.Store.Team(c.Me).Prepend(c.Me).Where(e => (e.Str("EmployeeName") ?? "").Contains(name, StringComparison.OrdinalIgnoreCase))
                .Select(e => Who(e, new JsonObject()));
            return Reply.Data(AreaKit.Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 10)));
        });

        // Whom one may give a task: oneself, one's team and the members of one's teams.
        Api.Post(app, "api/DailyTaskGroup/GetTeamMateListForEmp", c =>
        {
            var name = c.S("EmployeeName") ?? "";
            var rows = Mates(c.Store, c.Me).Where(e => (e.Str("EmployeeName") ?? "").Contains(name, StringComparison.OrdinalIgnoreCase))
                .Select(e => Who(e, new JsonObject { ["employeeid"] = e.Str("val"), ["employee_name"] = e.Str("EmployeeName") }));
            return Reply.Data(AreaKit.Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 10)));
        });
    }

    static IResult Said(string status, string message) => Reply.Raw(new JsonObject { ["status"] = status, ["message"] = message });

    static IEnumerable<JsonObject> Mates(Store s, JsonObject me)
    {
        var ids = s.All("teams").Select(t => t.Node("Members") as JsonArray ?? new JsonArray()).Where(m => m.Any(x => J.Int(x) == me.Int("EmployeeID")))
            .SelectMany(m => m.Select(x => J.Int(x))).Concat(s.Team(me).Select(e => e.Int("EmployeeID"))).Prepend(me.Int("EmployeeID")).Distinct();
        return ids.Select(id => s.Employee(id)).OfType<JsonObject>();
    }

    /// A paged pick list of a seeded collection, searched by filterText on `nameField`.
    static IResult Choices(Call c, string col, string nameField, Func<JsonObject, JsonObject> row, Func<JsonObject, bool>? where = null)
    {
        var f = c.S("filterText") ?? "";
        var rows = c.Store.All(col).Where(x => (where == null || where(x)) && (x.Str(nameField) ?? "").Contains(f, StringComparison.OrdinalIgnoreCase)).Select(row);
        return Reply.Data(AreaKit.Page(rows, PageNo(c, "pageNumber"), c.I("pageSize", 10)));
    }

    /// Saves a new task from `b` (t == null) or changes `t`; a reschedule passes the task it replaces as `from`
    /// and gets null back when it saved.
    static IResult? Save(Call c, JsonObject b, JsonObject? t, JsonObject? from = null)
    {
        var emp = c.Store.Employee(b.Str("EmployeeID"));
        var when = Dates.Parse(b.Str("Assign_DateTime"));
        if (emp == null) return Said("0", "Please choose the employee.");
        if (when == null) return Said("0", "Please choose the date and time.");
        if (string.IsNullOrEmpty(b.Str("TaskGroupID")) || string.IsNullOrEmpty(b.Str("TaskTypeID"))) return Said("0", "Please choose the task group and type.");
        if (string.IsNullOrEmpty(b.Str("LocationID"))) return Said("0", "Please choose the location.");
        var me = c.User ?? emp;
        if (t != null && t.Int("EmployeeID") != me.Int("EmployeeID") && t.Int("AssigneeID") != me.Int("EmployeeID")) return Said("0", "This task is not yours.");
        var isNew = t == null;
        if (t == null)
        {
            var id = c.Store.NextId(Col, "AssignID");
            t = c.Store.Add(Col, new JsonObject { ["AssignID"] = id, ["AssigneeID"] = me.Int("EmployeeID"), ["Status"] = 0, ["ParentAssignID"] = from?.Int("AssignID"),
                ["CreatedDate"] = Dates.Iso(DateTime.Now) });
        }
        t["EmployeeID"] = emp.Int("EmployeeID");
        t["TaskGroupID"] = b.Str("TaskGroupID");
        t["TaskTypeID"] = b.Str("TaskTypeID");
        t["LocationID"] = b.Str("LocationID");
        t["TeamID"] = b.Str("TeamID");
        t["ProductID"] = b.Str("prdouctID");
        t["AssignDate"] = Dates.Iso(when.Value);
        t["PreAssignDate"] = b.Str("Pre_Assign_Date");
        t["Reason"] = b.Str("Reason") ?? "";
        // "-1": the photos are unchanged (those of the task, or of the task a reschedule replaces)
        t["AttachFileName"] = b.Str("AttachFileName") == "-1" ? (from ?? t).Str("AttachFileName") ?? "" : b.Str("AttachFileName") ?? "";
        if (!isNew)
        {
            t["Remark"] = b.Str("Remark") ?? t.Str("Remark");
            if (b.Node("Status") != null) t["Status"] = b.Int("Status");
        }
        if (isNew && emp.Int("EmployeeID") != me.Int("EmployeeID"))
            c.Store.Notify(emp, "Daily Task", $"{me.Str("EmployeeName")} gave you a task on {when:dd MMM yyyy HH:mm}.", t.Int("AssignID"), me, "");
        return from != null ? null : Said("1", isNew ? "Task saved successfully." : "Task updated successfully.");
    }

    static JsonObject? LastVisit(Store s, JsonObject t) => s.All(Visits).LastOrDefault(v => v.Int("AssignID") == t.Int("AssignID"));

    static JsonArray Rows(Call c, IEnumerable<JsonObject> tasks, IEnumerable<JsonObject> adhoc)
    {
        var rows = tasks.Select(t => (at: t.Date("AssignDate"), row: Row(c.Store, t, LastVisit(c.Store, t))))
            .Concat(adhoc.Select(v => (at: v.Date("InTime"), row: Row(c.Store, null, v))))
            .OrderBy(x => x.at).Select(x => x.row);
        return AreaKit.Page(rows, c.I("cur_row", 1), c.I("limit_row"));
    }

    /// A task (with its last visit) or an ad-hoc visit, as the client's VisitModel reads it.
    static JsonObject Row(Store s, JsonObject? t, JsonObject? v)
    {
        var emp = s.Employee(t?.Int("EmployeeID") ?? v.Int("EmployeeID"));
        var by = s.Employee(t?.Int("AssigneeID") ?? v.Int("EmployeeID"));
        var loc = s.ById("tasklocations", "ScheduleId", t.Str("LocationID"));
        var team = s.ById("teams", "TeamID", t.Str("TeamID"));
        string Clock(string f) => v.Date(f) is { } d ? d.ToString("hh:mm tt", Inv) : "";
        var dur = v.Date("InTime") is { } i && v.Date("OutTime") is { } o ? (o - i).ToString(@"hh\:mm", Inv) : "";
        return Who(emp, new JsonObject
        {
            ["assignid"] = t?.Str("AssignID") ?? "0", ["visitlogid"] = v.Str("VisitID") ?? "", ["VisitID"] = v.Int("VisitID"),
            ["employeeid"] = emp.Str("val"), ["employee_name"] = emp.Str("EmployeeName"), ["assigneeid"] = by.Str("val"), ["assignee_name"] = by.Str("EmployeeName"),
            ["taskgroupid"] = t.Str("TaskGroupID"), ["taskgroupname"] = s.ById("taskgroups", "TaskGroupID", t.Str("TaskGroupID")).Str("TaskGroupName"),
            ["tasktypeid"] = t.Str("TaskTypeID"), ["tasktypename"] = s.ById("tasktypes", "TaskTypeID", t.Str("TaskTypeID")).Str("TaskTypeName"),
            ["scheduleID"] = t.Str("LocationID"), ["schedulename"] = loc.Str("ScheduleName"),
            ["schedulelat"] = Num(loc, "Lat"), ["schedulelon"] = Num(loc, "Lng"), ["radiusvalue"] = Num(loc, "Radius"),
            ["teamid"] = t.Str("TeamID"), ["teamname"] = team.Str("Name"),
            ["prdouctID"] = t.Str("ProductID"), ["prdouctName"] = s.ById("products", "ProductID", t.Str("ProductID")).Str("ProductName"),
            ["assign_date"] = t?.Str("AssignDate") ?? v.Str("InTime"), ["preassigndate"] = t.Str("PreAssignDate"), ["asstimeprep"] = (t?.Date("AssignDate") ?? v.Date("InTime"))?.ToString("hh:mm tt", Inv),
            ["reason"] = t.Str("Reason"), ["remark"] = t?.Str("Remark") ?? v.Str("Remark"),
            ["status"] = t != null ? t.Int("Status") : v.Str("OutTime") != null ? 1 : 3, ["flatreschedule"] = t.Int("ParentAssignID") > 0,
            ["AttachFileName"] = t?.Str("AttachFileName") ?? v.Str("AttachFileName") ?? "",
            ["CheckInLat"] = Num(v, "InLat"), ["CheckInLon"] = Num(v, "InLng"), ["CheckOutLat"] = Num(v, "OutLat"), ["CheckOutLon"] = Num(v, "OutLng"),
            ["CheckOutStatus"] = v.Str("OutTime") != null, ["Intime"] = Clock("InTime"), ["Outtime"] = Clock("OutTime"), ["Duration"] = dur,
        });
    }

    static double Num(JsonObject? o, string f) => double.TryParse(o.Str(f), NumberStyles.Float, Inv, out var d) ? d : 0;

    /// A visit check-in / check-out (photo upload "UploadVisitLogPhoto"); dest is "{lat}_{lng}_Intime" /
    /// "_Outtime" (for task `assignId`), "{lat}_{lng}_{remark}_Intime" (a visit without a task) or
    /// "{lat}_{lng}_{assignID}_{remark}__Intime". Returns the text the client matches.
    public static string Log(Store s, JsonObject emp, string dest, string? assignId, string? photo)
    {
        var p = dest.Split('_');
        if (p.Length < 3) return "Fail: bad visit data";
        var isIn = p[^1].Equals("Intime", StringComparison.OrdinalIgnoreCase);
        string? remark = null;
        if (p.Length > 3 && p[^2] == "" && p.Length > 4) { assignId = p[2]; remark = string.Join("_", p[3..^2]); }
        else if (p.Length > 3) remark = string.Join("_", p[2..^1]);
        var task = int.TryParse(assignId, out var aid) && aid > 0 ? s.ById(Col, "AssignID", aid) : null;
        if (aid > 0 && task == null) return "Fail: task not found";
        var v = s.All(Visits).LastOrDefault(x => x.Int("EmployeeID") == emp.Int("EmployeeID") && x.Int("AssignID") == aid && x.Str("OutTime") == null);
        if (isIn)
        {
            if (v != null) return "Fail: already checked in";
            v = s.Add(Visits, new JsonObject { ["AssignID"] = aid, ["EmployeeID"] = emp.Int("EmployeeID") }, "VisitID");
            if (task != null && task.Int("Status") == 0) task["Status"] = 3;
        }
        else if (v == null) return "Fail: please check in first";
        var side = isIn ? "In" : "Out";
        v[side + "Time"] = Dates.Iso(DateTime.Now);
        v[side + "Lat"] = p[0].Replace('-', '.');
        v[side + "Lng"] = p[1].Replace('-', '.');
        v[side + "Photo"] = photo;
        if (remark != null) v["Remark"] = remark;
        return isIn ? "Intime Success" : "Outtime Success";
    }
}
