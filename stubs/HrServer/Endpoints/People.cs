// Stand-in for the HR back end: the people directory (api/PeopleDirectory/*): the employees
// with their profile, teams, custom fields, and the supervisor's device / password resets.
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using HrServer.Core;
using static HrServer.Endpoints.AreaKit;

namespace HrServer.Endpoints;

public static class People
{
    public static void Map(WebApplication app, Store s)
    {
        Api.Post(app, "api/PeopleDirectory/GetPeopleDirectoryList", c =>
        {
            var f = c.Body.Node("data") as JsonObject ?? c.Body;
            var grid = c.Body.Node("gridState") as JsonObject;
            var text = f.Str("EmpData") ?? "";
            bool active = f.Bool("Include_Active"), inactive = f.Bool("Include_Inactive"), resigned = f.Bool("Include_Resign"), resignedNow = f.Bool("Include_ResignMonthOnly");
            if (!active && !inactive && !resigned && !resignedNow) active = true;
            var rows = c.Store.Colleagues(c.Me).Where(e =>
                {
                    var dor = e.Date("DOR");
                    var kept = dor != null ? resigned || (resignedNow && dor.Value.Year == DateTime.Today.Year && dor.Value.Month == DateTime.Today.Month)
                        : e.Bool("IsActive") ? active : inactive;
                    return kept && ((e.Str("EmployeeName") ?? "").Contains(text, StringComparison.OrdinalIgnoreCase) || (e.Str("EmployeeCode") ?? "").Contains(text, StringComparison.OrdinalIgnoreCase))
                        && Matches(c.Store, e, "Company", f.Str("Company")) && Matches(c.Store, e, "Department", f.Str("Department"))
                        && Matches(c.Store, e, "Designation", f.Str("Designation")) && Matches(c.Store, e, "Location", f.Str("Location"))
                        && (string.IsNullOrEmpty(f.Str("Gender")) || f.Str("Gender") == "All" || string.Equals(f.Str("Gender"), e.Str("Gender"), StringComparison.OrdinalIgnoreCase))
                        && (f.Int("Shift") == 0 || Hr.ShiftOn(c.Store, e, DateTime.Today).Int("ShiftID") == f.Int("Shift"))
                        && InRange(e.Date("DOE"), f.Date("FromDOE"), f.Date("ToDOE")) && (dor == null || InRange(dor, f.Date("FromDOR"), f.Date("ToDOR")));
                });
            var by = f.Str("OrderBy") is { Length: > 0 } o && c.Store.All("employees").Any(e => e.Node(o) != null) ? o : "EmployeeName";
            rows = string.Equals(f.Str("SortBy"), "desc", StringComparison.OrdinalIgnoreCase) ? rows.OrderByDescending(e => e.Str(by)) : rows.OrderBy(e => e.Str(by));
            var page = rows.Select(e => Who(e, new JsonObject())).Select(r => { r["EmployeeID"] = r.Str("EmployeeID"); return r; });
            return Reply.Data(AreaKit.Page(page, grid.Int("page", 1), grid == null ? 0 : grid.Int("pageSize", 10)));
        });

        Api.Post(app, "api/PeopleDirectory/GetEmployeeByID", c =>
            c.Store.Employee(c.S("EmployeeID")) is { } e ? Reply.Data(new JsonArray(Profile(c.Store, e))) : Reply.Data(new JsonArray()));

        // Custom fields of an employee (collection "customfields": EmployeeID, EmployeeCustomFieldId, EmployeeCustomFieldName, FieldValue).
        Api.Post(app, "api/PeopleDirectory/GetCustomDataForEdit", c =>
        {
            var e = c.Store.Employee(c.S("EmployeeID"));
            var rows = c.Store.All("customfields").Where(x => e != null && x.Int("EmployeeID") == e.Int("EmployeeID"))
                .Select(x => new JsonObject { ["EmployeeCustomFieldId"] = x.Str("EmployeeCustomFieldId"), ["EmployeeCustomFieldName"] = x.Str("EmployeeCustomFieldName"), ["FieldValue"] = x.Str("FieldValue") });
            return Reply.Data(new JsonObject { ["data"] = new JsonArray(rows.ToArray<JsonNode>()) });
        });

        Api.Post(app, "api/PeopleDirectory/GetPeopleDirectoryTeamList", c =>
        {
            var e = c.Store.Employee(c.S("EmployeeID"));
            var rows = c.Store.All("teams").Select(t => new JsonObject
            {
                ["TeamID"] = t.Str("TeamID"), ["Name"] = t.Str("Name"), ["Type"] = t.Int("Type"),
                ["isChecked"] = (t.Node("Members") as JsonArray ?? new JsonArray()).Any(m => J.Int(m) == e.Int("EmployeeID")),
            });
            return Reply.Data(AreaKit.Page(rows, PageNo(c, "Cur_Row"), c.I("limitRow", 10)));
        });

        Api.Post(app, "api/PeopleDirectory/UpdatePeopleDirectoryTeamList", c =>
        {
            var e = c.Store.Employee(c.S("EmpID"));
            if (e == null) return Reply.Raw(new JsonObject { ["message"] = "Employee not found" });
            var chosen = (c.S("TeamID") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet();
            foreach (var t in c.Store.All("teams"))
            {
                var members = t.Node("Members") as JsonArray ?? (JsonArray)(t["Members"] = new JsonArray());
                var have = members.FirstOrDefault(m => J.Int(m) == e.Int("EmployeeID"));
                if (chosen.Contains(t.Str("TeamID")!) && have == null) members.Add(e.Int("EmployeeID"));
                else if (!chosen.Contains(t.Str("TeamID")!) && have != null) members.Remove(have);
            }
            return Reply.Raw(new JsonObject { ["message"] = "Success" });
        });

        // A supervisor unbinds an employee's trusted devices and signs them out everywhere.
        Api.Post(app, "api/PeopleDirectory/ResetDeviceMoblie", c =>
        {
            var e = c.Store.Employee(c.S("employeeid"));
            if (e == null || !Approves(c.Store, c.User, e)) return Reply.Data(new JsonObject { ["message"] = "You cannot reset this employee's device.", ["password"] = "" });
            foreach (var k in c.Store.All("trustedkeys").Where(k => k.Int("EmployeeID") == e.Int("EmployeeID")).ToList()) c.Store.Remove("trustedkeys", k);
            Auth.Revoke(c.Store, e);
            return Reply.Data(new JsonObject { ["message"] = $"The device of {e.Str("EmployeeName")} was reset", ["password"] = "" });
        });

        // A supervisor gives an employee a new password, to be changed at the next sign-in.
        Api.Post(app, "api/PeopleDirectory/ResetPasswordMoblile", c =>
        {
            var e = c.Store.Employee(c.S("employeeid"));
            if (e == null || !Approves(c.Store, c.Me, e)) return Reply.Data(new JsonObject { ["message"] = "You cannot reset this employee's password", ["password"] = "" });
            var pwd = "Hr" + RandomNumberGenerator.GetInt32(100000, 999999) + "!a";
            Auth.SetPassword(e, pwd);
            e["RequirePasswordChange"] = true;
            Auth.Revoke(c.Store, e);
            Console.WriteLine($"[password reset] {e.Str("EnrollNumber")}: {pwd}");
            return Reply.Data(new JsonObject { ["message"] = $"The password of {e.Str("EmployeeName")} was reset", ["password"] = pwd });
        });
    }

    /// An employee as the client's EmployeeProfileInfo reads it.
    public static JsonObject Profile(Store s, JsonObject e)
    {
        var shift = Hr.ShiftOn(s, e, DateTime.Today);
        var off = (shift.Node("OffDays") as JsonArray ?? new JsonArray()).Select(J.Str).ToHashSet();
        var sup = s.Supervisor(e);
        var approves = s.Team(e).Any();
        var row = new JsonObject
        {
            ["EnrollNumber"] = e.Int("EnrollNumber"),
            ["EmployeeCode"] = e.Str("EmployeeCode"), ["CardID"] = e.Str("CardID"),
            ["UserLevel"] = s.ById("userlevels", "UserLevelID", e.Int("UserLevelID")).Str("Name"),
            ["InactiveEmployee"] = !e.Bool("IsActive"), ["InactiveCard"] = false, ["Gender"] = e.Str("Gender") == "Female",
            ["DOB"] = e.Date("DOB") is { } dob ? Dates.Iso(dob) : "0001-01-01T00:00:00", ["nrc"] = e.Str("NRC"), ["Nationality"] = e.Str("Nationality"),
            ["Email"] = e.Str("Email"), ["Address"] = e.Str("Address"), ["ContactAddress"] = e.Str("ContactAddress"), ["Phone"] = e.Str("Phone"),
            ["EmployeeName"] = e.Str("EmployeeName"), ["CName"] = e.Str("Company"), ["DesignationName"] = e.Str("Designation"),
            ["DivisionName"] = e.Str("Division"), ["SectionName"] = e.Str("Section"), ["LocationName"] = e.Str("Location"), ["GroupName"] = e.Str("Department"),
            ["DOE"] = e.Str("DOE"), ["DOR"] = e.Str("DOR"), ["Photo"] = e.Str("Photo"), ["ShiftID"] = shift.Int("ShiftID"),
            ["ResignStatus"] = e.Str("DOR") == null ? "Active" : "Resigned", ["EmployementType"] = 0, ["Probation"] = 0, ["Probitiontext"] = 0,
            ["Approver"] = sup == null ? new JsonArray() : new JsonArray(new JsonObject { ["EmployeeName"] = sup.Str("EmployeeName") }),
            ["ApprovingAttendance"] = approves, ["ApprovingClaim"] = approves, ["ApprovingDutySwap"] = approves, ["ApprovingLeave"] = approves, ["ApprovingOverTime"] = approves,
        };
        foreach (var d in Enum.GetValues<DayOfWeek>()) row[d.ToString()] = shift != null && !off.Contains(d.ToString()) ? 1 : 0;
        return row;
    }
}
