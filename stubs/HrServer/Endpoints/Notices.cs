// Stand-in for the HR back end: announcements, the notification (bell) list and check-in
// reminders (alarms).
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

public static class Notices
{
    static readonly string[] Days = { "Monday", "Tueday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

    public static void Map(WebApplication app, Store store)
    {
        // ---- announcements ----
        Api.Post(app, "api/Announcement/GetAnnouncement", c => Reply.Rows(c.Store.All("announcements")
            .Where(a => a.Bool("IsPublish") && Hr.InPeriod(a.Date("AnnouncementDate"), c.S("SelectedDate")))
            .OrderByDescending(a => a.Str("AnnouncementDate")).Select(a => Announcement(c, a))
            .Where(a => c.S("SelectedDate") != "Saved Posts" || a.Bool("IsSave"))));
        Api.Post(app, "api/Announcement/GetDetailByAnnounceID", c =>
        {
            var a = c.Store.ById("announcements", "AnnouncementID", c.S("AnnouncementID"));
            return a == null || !a.Bool("IsPublish") ? Reply.Data(null) : Reply.Data(Announcement(c, a));
        });
        Api.Post(app, "api/Announcement/UpdateSeen", c =>
        {
            if (View(c, c.S("AnnouncementID")) is not { } v) return Reply.Data(false);
            v["Seen"] = true;
            return Reply.Data(true);
        });
        Api.Post(app, "api/Announcement/SavePosts", c =>
        {
            if (View(c, c.S("AnnouncementID")) is not { } v) return Reply.Data(false);
            v["Saved"] = c.B("IsSave");
            return Reply.Data(true);
        });

        // ---- notifications ----
        Api.Post(app, "mobile/RetrieveNotificationData/RetrieveActiveNotificationData", c =>
        {
            var mine = c.Store.All("notifications").Where(n => n.Int("EmployeeID") == c.Me.Int("EmployeeID"))
                .OrderByDescending(n => n.Str("NotiDate")).ThenByDescending(n => n.Int("ID")).ToList();
            var unread = mine.Count(n => !n.Bool("Isoff"));
            int page = c.I("Cur_Row", 1), size = c.I("limitRow", 30);
            return Reply.Rows(Api.Page(mine, page, size).Select((n, i) =>
            {
                var x = n.Copy();
                x["rownumber"] = (page - 1) * size + i + 1;
                x["NotificationCount"] = unread;
                return x;
            }));
        });
        Api.Post(app, "mobile/RetrieveNotificationData/DeleteMultiNotificationData", c =>
        {
            var ids = (c.Body.Node("data") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(n => n.Int("ID")).ToHashSet();
            var gone = c.Store.All("notifications").Where(n => n.Int("EmployeeID") == c.Me.Int("EmployeeID") && ids.Contains(n.Int("ID"))).ToList();
            gone.ForEach(n => c.Store.Remove("notifications", n));
            return Reply.Data(gone.Count > 0 ? "1" : "0");
        });
        // NotiID is the notification's IDVal (the record it is about); the app may send it without a token.
        Api.Post(app, "api/RetrieveNotificationDataWeb/NotiDataOffByIDForWeb", c =>
        {
            var hits = c.Store.All("notifications").Where(n => n.Int("EmployeeID") == c.Me.Int("EmployeeID") && n.Str("IDVal") == c.S("NotiID")).ToList();
            hits.ForEach(n => n["Isoff"] = true);
            return Reply.Data(hits.Count > 0);
        });

        // ---- alarms ----
        Api.Post(app, "api/Alarm/GetAlarmList", c => Reply.Rows(Api.Page(c.Store.All("alarms")
            .Where(a => a.Int("EmployeeID") == c.Me.Int("EmployeeID")).OrderBy(a => a.Int("alarmid")), c.I("pageNumber", 1), c.I("pageSize", 10))
            .Select(a => { var x = a.Copy(); x.Remove("EmployeeID"); return x; })));
        Api.Post(app, "api/Alarm/SaveAlarm", c =>
        {
            var a = new JsonObject { ["EmployeeID"] = c.Me.Int("EmployeeID") };
            c.Store.Add("alarms", a, "alarmid");
            a["alarmidval"] = a.Str("alarmid");
            Fill(c, a);
            return Reply.Data(true);
        });
        Api.Post(app, "api/Alarm/UpdateAlarm", c =>
        {
            var a = Alarm(c);
            if (a == null) return Reply.Data(false);
            Fill(c, a);
            return Reply.Data(true);
        });
        Api.Post(app, "api/Alarm/DeleteAlarm", c =>
        {
            var a = Alarm(c);
            return Reply.Data(a != null && c.Store.Remove("alarms", a));
        });
    }

    static JsonObject? View(Call c, string? id)
    {
        if (c.Store.ById("announcements", "AnnouncementID", id) == null) return null;
        return c.Store.Find("announcementviews", v => v.Str("AnnouncementID") == id && v.Int("EmployeeID") == c.Me.Int("EmployeeID"))
            ?? c.Store.Add("announcementviews", new JsonObject { ["AnnouncementID"] = id, ["EmployeeID"] = c.Me.Int("EmployeeID"), ["Saved"] = false });
    }

    /// An announcement with this user's saved flag and the number of employees who saw it.
    static JsonObject Announcement(Call c, JsonObject a)
    {
        var x = a.Copy();
        var views = c.Store.All("announcementviews").Where(v => v.Str("AnnouncementID") == a.Str("AnnouncementID")).ToList();
        x["AnnouncementID"] = a.Str("AnnouncementID");
        x["IsSave"] = views.Any(v => v.Int("EmployeeID") == c.Me.Int("EmployeeID") && v.Bool("Saved"));
        x["IsSeen"] = views.Count(v => v.Bool("Seen"));
        x["EmployeeID"] = c.Me.Int("EmployeeID");
        return x;
    }

    static JsonObject? Alarm(Call c)
        => c.Store.Find("alarms", a => a.Str("alarmidval") == c.S("alarmidval") && a.Int("EmployeeID") == c.Me.Int("EmployeeID"));

    static void Fill(Call c, JsonObject a)
    {
        var type = c.I("alarmtype");
        a["notifytime"] = c.S("notifytime") ?? "";
        a["alarmtype"] = type;
        a["ison"] = c.B("ison");
        a["useCustomSound"] = c.B("useCustomSound");
        // 0 daily, 1 weekdays, 2 weekends, 3 the days chosen.
        for (var i = 0; i < 7; i++)
            a[Days[i]] = type switch { 0 => true, 1 => i < 5, 2 => i >= 5, _ => c.B(Days[i]) };
        a["NotificationId"] = c.I("NotificationId", a.Int("alarmid"));
        a["ismute"] = c.I("ismute");
        a["Title"] = "Check-in reminder";
        a["Message"] = type == 0 ? "Time to check in." : "Time to check in or out.";
    }
}
