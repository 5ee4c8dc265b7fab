// Stand-in for Xamarin.Essentials' Launcher, Email and PhoneDialer: there is no other app on the
// host, so what would be opened, mailed or dialled is written to stdout through HostLog.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using HostUser;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            HostLog.Write("open", uri.ToString());
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            HostLog.Write("open", request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            HostLog.Write("email", "to " + string.Join(", ", message.To ?? new List<string>()));
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public List<string> To { get; set; }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            HostLog.Write("dial", number);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    /// <summary>Present for the app's `using static`; no permission is asked through it.</summary>
    public static class Permissions
    {
    }

    public enum PermissionStatus
    {
        Denied = 1
    }
}
