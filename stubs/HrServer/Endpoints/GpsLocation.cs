// Stand-in for the HR back end: GPS check-in data (locations, shifts, punches, punch photos)
// and the shift lists.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

public static class GpsLocation
{
    static readonly CultureInfo Ci = CultureInfo.InvariantCulture;

    public static void Map(WebApplication app, Store store)
    {
        Api.Post(app, "mobile/GpsLocation/GetAllLocationandShiftAssignList", c =>
        {
            var now = DateTime.Now;
            var shift = ShiftInfo(c.Store, c.Me, now.Date);
            shift["EarliestInTIme"] = Dates.Iso(Hr.At(now, Hr.ShiftOn(c.Store, c.Me, now)?.Str("EarliestInTime")));
            return Reply.Data(new JsonArray(new JsonObject
            {
                ["WebServerTime"] = Dates.Iso(now),
                ["ShiftAssignList"] = new JsonArray(shift),
                ["GpsLocationList"] = J.Arr(c.Store.All("gpslocations")),
                ["GpsLogsList"] = new JsonArray(Hr.Punches(c.Store, c.Me, now).Select(l => (JsonNode)GpsLog(l)).ToArray()),
                ["BluetoothAssignList"] = J.Arr(c.Store.All("bluetoothdevices")),
            }));
        });
        Api.Post(app, "mobile/GpsLocation/GetAllGPSLocation", c => Reply.Rows(c.Store.All("gpslocations")));
        Api.Post(app, "mobile/GpsLocation/GetGpsAllowanceShift", c => ShiftList(c));
        Api.Get(app, "api/Shift/GetShiftListByEmployee", c => ShiftList(c));
        Api.Post(app, "mobile/GpsLocation/RetrieveGPSLogs", c =>
            Reply.Rows(Hr.Punches(c.Store, c.Me, c.D("LogDate") ?? DateTime.Today).Select(GpsLog)));
        Api.Post(app, "mobile/GpsLocation/GetWebServerTime", c => Reply.Data(Dates.Iso(DateTime.Now)));
        Api.Post(app, "api/attendancelogreport/GetAttEmpPhoto/{**rest}", c =>
        {
            // base64("<UserID>/<yyyyMMddHHmmss>/<index>")
            var parts = Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(c.Route("rest") ?? ""))).Split('/');
            var emp = MyAttendance.Whom(c, parts[0]);
            var at = parts.Length > 1 ? Dates.Parse(parts[1]) : null;
            var log = emp == null || at == null ? null : c.Store.All("gpslogs").FirstOrDefault(l => l.Int("EmployeeID") == emp.Int("EmployeeID")
                && l.Str("LogDate") == Dates.Day(at.Value) && l.Str("LogTime") == at.Value.ToString("HH:mm:ss", Ci));
            var bytes = c.Store.GetFile(log?.Str("Photo"));
            return Reply.Raw(new JsonObject { ["InOutImage"] = bytes == null ? null : Convert.ToBase64String(bytes) });
        });

        Api.Post(app, "api/Shift/GetShiftListByEmployeeID", c =>
        {
            var emps = (c.Body.Node("EmployeeID") as JsonArray ?? new JsonArray()).Select(n => c.Store.Employee(J.Str(n))).OfType<JsonObject>().ToList();
            if (emps.Count == 0) emps.Add(c.Me);
            // Employees of different departments share no shift list (the app then asks for one department).
            if (emps.Select(e => e.Str("Department")).Distinct().Count() > 1) return Reply.Data(new JsonObject { ["data"] = null });
            return Reply.Data(new JsonObject { ["data"] = J.Arr(c.Store.All("shifts").Select(Shift)) });
        });
        Api.Post(app, "api/Shift/GetMoreShift", c =>
            Reply.Data(new JsonObject { ["data"] = J.Arr(c.Store.All("shifts").Select(s => Info(s, DateTime.Today, false))) }));
        Api.Post(app, "api/AttendanceRequest/GetShiftAssignList", c =>
        {
            var emp = c.Store.Employee(c.S("EmployeeId")?.Split(',')[0]) ?? c.Me;
            return Reply.Data(new JsonArray(ShiftInfo(c.Store, emp, c.D("AttendanceFromDate") ?? DateTime.Today)));
        });
    }

    static string Clock(string? hhmm) => DateTime.Today.Add(Dates.Time(hhmm) ?? TimeSpan.Zero).ToString("hh:mm tt", Ci);

    /// A shift as the shift pickers read it (Shift / AttendanceShift).
    public static JsonObject Shift(JsonObject s) => new()
    {
        ["ShiftID"] = s.Int("ShiftID"), ["dutyInShift"] = s.Int("ShiftID"), ["Description"] = s.Str("Description"), ["ShortCode"] = s.Str("ShortCode"),
        ["ShiftColor"] = s.Str("ShiftColor"), ["DutyIn"] = Clock(s.Str("DutyIn")), ["DutyOut"] = Clock(s.Str("DutyOut")),
        ["WorkingHour"] = s.Int("WorkingHour").ToString("0.00", Ci), ["EarliestInTime"] = Clock(s.Str("EarliestInTime")),
    };

    /// A shift on a day as ShiftInfoModel (IsOff 1 on a weekly off day or holiday).
    public static JsonObject Info(JsonObject s, DateTime day, bool off) => new()
    {
        ["ShiftID"] = s.Int("ShiftID"), ["ShiftIDval"] = s.Str("ShiftID"), ["Description"] = s.Str("Description"),
        ["DutyIn"] = Clock(s.Str("DutyIn")), ["DutyOut"] = Clock(s.Str("DutyOut")), ["ShiftDate"] = Dates.Iso(day.Date),
        ["Color"] = s.Str("ShiftColor"), ["IsOff"] = off ? 1 : 0,
    };

    /// The employee's shift on a day as ShiftInfoModel.
    public static JsonObject ShiftInfo(Store store, JsonObject emp, DateTime day)
    {
        var s = Hr.ShiftOn(store, emp, day) ?? new JsonObject { ["ShiftID"] = 0, ["Description"] = "Duty Off" };
        return Info(s, day, Hr.IsOffDay(store, emp, day) || Hr.Holiday(store, day) != null);
    }

    /// The shifts to check in with; objTodayShift = the shift of today's last punch (null when none).
    static IResult ShiftList(Call c)
    {
        var today = Hr.ShiftOn(c.Store, c.Me, DateTime.Today)?.Int("ShiftID") ?? 0;
        var last = Hr.Punches(c.Store, c.Me, DateTime.Today).LastOrDefault();
        var lastShift = last == null ? null : c.Store.ById("shifts", "ShiftID", last.Int("ShiftID"));
        return Reply.Raw(new JsonObject
        {
            ["data"] = J.Arr(c.Store.All("shifts").OrderBy(s => s.Int("ShiftID") != today).Select(Shift)),
            ["objTodayShift"] = lastShift == null ? null : Shift(lastShift),
        });
    }

    /// A punch as the check-in log lists it (GpsLog).
    public static JsonObject GpsLog(JsonObject l)
    {
        var isIn = l.Str("InOut") == "In";
        return new JsonObject
        {
            ["GpsLogID"] = l.Int("GpsLogID"), ["CheckInDate"] = Dates.Iso(Dates.Parse(l.Str("LogDate"))!.Value), ["CheckInTime"] = l.Str("LogTime"),
            ["Type"] = isIn ? "Check In" : "Check Out", ["TypeColor"] = isIn ? "#27AE60" : "#E67E22",
            ["InOutType"] = l.Str("LocationName") is { Length: > 0 } n ? n : l.Str("MachineName"),
            ["TimeZone"] = "UTC" + TimeZoneInfo.Local.BaseUtcOffset.ToString(@"\+hh\:mm", Ci),
            ["Lat"] = l["Lat"]?.DeepClone(), ["Lng"] = l["Lng"]?.DeepClone(), ["MachineName"] = l.Str("MachineName"),
        };
    }
}
