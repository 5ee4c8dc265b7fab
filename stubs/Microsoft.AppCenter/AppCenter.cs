// Stand-in for Microsoft.AppCenter with its Analytics and Crashes services: there is no telemetry
// service here, so what would be sent is written to stdout through HostLog.
using System;
using System.Collections.Generic;
using System.Linq;
using HostUser;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) =>
            HostLog.Write("appcenter", "started " + string.Join(", ", services.Select(s => s.Name)));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            HostLog.Write("analytics", properties == null ? name
                : name + " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception) =>
            HostLog.Write("crash", exception.GetType().Name + ": " + exception.Message);

        public static void NotifyUserConfirmation(UserConfirmation confirmation) =>
            HostLog.Write("appcenter", "crash reports: " + confirmation);
    }

    public enum UserConfirmation
    {
        AlwaysSend
    }
}
