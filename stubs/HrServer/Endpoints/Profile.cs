// Stand-in for the HR back end: the signed-in employee's own profile and family members
// (api/employeeprofileweb/*, api/familydata/*) and passwords (mobile/EmployeeProfile/*).
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

public static class Profile
{
    const string Family = "dependents", Combos = "profilecombos";

    public static void Map(WebApplication app, Store s)
    {
        // First start: the choices of the family form.
        if (!s.All(Combos).Any())
        {
            var id = 0;
            foreach (var (type, values) in new[] { ("DependentRelation", "Father,Mother,Spouse,Son,Daughter,Brother,Sister"), ("DependentStatus", "Dependent,Not dependent,Deceased") })
                foreach (var v in values.Split(','))
                    s.Add(Combos, new JsonObject { ["ComboID"] = ++id, ["ComboType"] = type, ["ComboValue"] = v });
            s.Save();
        }

        Api.Post(app, "api/employeeprofileweb/GetEmployeeProfileInformationWeb", c =>
        {
            var row = People.Profile(c.Store, c.Me);
            row["NRC"] = c.Me.Str("NRC");
            var sup = c.Store.Supervisor(c.Me);
            row["ApproverList"] = new JsonArray(sup == null ? Array.Empty<JsonNode>() : new[] { "Attendance", "Leave", "Overtime", "Claim", "Duty Swap" }
                .Select(i => (JsonNode)new JsonObject { ["ApproverName"] = sup.Str("EmployeeName"), ["ApproveItem"] = i }).ToArray());
            return Reply.Data(row);
        });

        Api.Post(app, "api/employeeprofileweb/SaveEmployeeProfileInformationWeb", c =>
        {
            if (c.S("Email") is { Length: > 0 } mail && !mail.Contains('@')) return Reply.Data(false);
            if (c.D("DOB") is { } dob) c.Me["DOB"] = Dates.Day(dob);
            foreach (var f in new[] { "NRC", "Nationality", "Email", "Phone", "Address", "ContactAddress" })
                if (c.Body.Node(f) != null) c.Me[f] = c.S(f) ?? "";
            return Reply.Data(true);
        });

        Api.Post(app, "api/employeeprofileweb/GetComboDataForProfile", c =>
            Reply.Rows(c.Store.All(Combos).Where(x => string.Equals(x.Str("ComboType"), c.S("ComboType"), StringComparison.OrdinalIgnoreCase))));

        Api.Post(app, "api/familydata/GetEmployeeDependentWeb", c =>
            Reply.Data(new JsonArray(c.Store.All(Family).Where(d => d.Int("EmployeeID") == c.Me.Int("EmployeeID")).Select(d => (JsonNode)Row(d)).ToArray())));

        Api.Post(app, "api/familydata/SaveEmployeeProfileDependent", c =>
        {
            if (string.IsNullOrWhiteSpace(c.S("Name"))) return Reply.Data("Please enter the name.");
            var d = c.Store.Add(Family, new JsonObject { ["EmployeeID"] = c.Me.Int("EmployeeID") }, "EmployeeDependentID");
            Fill(c, d);
            return Reply.Data("Family member saved successfully.");
        });

        Api.Post(app, "api/familydata/UpdateEmployeeProfileDependent", c =>
        {
            var d = Mine(c);
            if (d == null) return Reply.Data("Family member not found.");
            Fill(c, d);
            return Reply.Data("Family member updated successfully.");
        });

        Api.Post(app, "api/familydata/DeleteEmployeeProfileDependent", c =>
        {
            var d = Mine(c);
            if (d == null) return Reply.Data("Family member not found.");
            c.Store.Remove(Family, d);
            return Reply.Data("Family member deleted successfully.");
        });

        Api.Post(app, "mobile/EmployeeProfile/ChangeEmployeePassword", c => Change(c, "Password"));
        Api.Post(app, "mobile/EmployeeProfile/ChangePayslipPassword", c => Change(c, "PayslipPassword"));

        Api.Post(app, "mobile/EmployeeProfile/ValidatePayslipPassword", c => Reply.Raw(new JsonObject
        {
            ["validatePassword"] = c.S("Password") == c.Me.Str("PayslipPassword") ? "true" : "false",
            ["RequirePayslipPasswordChange"] = c.Me.Bool("RequirePayslipPasswordChange") ? "true" : "false",
        }));

        Api.Post(app, "mobile/EmployeeProfile/GetPasswordPolicy", c => Reply.Data(c.Store.Obj("passwordpolicy").Copy()));
    }

    static JsonObject? Mine(Call c) => c.Store.Find(Family, d => d.Str("EmployeeDependentID") == c.S("EmployeeDependentID") && d.Int("EmployeeID") == c.Me.Int("EmployeeID"));

    static void Fill(Call c, JsonObject d)
    {
        d["DependentName"] = c.S("Name") ?? d.Str("DependentName");
        d["DOB"] = c.D("DOB") is { } dob ? Dates.Iso(dob.Date) : null;
        d["Gender"] = c.B("Gender");
        foreach (var f in new[] { "NRC", "Relation", "Status", "Remark" }) d[f] = c.S(f) ?? "";
        d["Count"] = c.I("Count");
        d["LastModifiedDate"] = Dates.Iso(DateTime.Now);
    }

    /// A family member as the client's FamilyModel reads it.
    static JsonObject Row(JsonObject d)
    {
        var r = d.Copy();
        r["EmployeeDependentID"] = d.Str("EmployeeDependentID");
        r["isGender"] = d.Bool("Gender") ? "Male" : "Female";
        return r;
    }

    /// Raw reply: 1 changed, 2 against the password policy, 3 same as the current one, 0 wrong current password.
    static IResult Change(Call c, string field)
    {
        var current = c.S("CurrentPassword");
        var next = c.S("NewPassword");
        if (current != c.Me.Str(field)) return Reply.Text("0");
        if (next == current) return Reply.Text("3");
        if (!Auth.MeetsPolicy(c.Store, next)) return Reply.Text("2");
        if (field == "Password") Auth.SetPassword(c.Me, next!);
        else { c.Me[field] = next; c.Me["RequirePayslipPasswordChange"] = false; }
        return Reply.Text("1");
    }
}
