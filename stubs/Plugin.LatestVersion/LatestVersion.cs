// Stand-in for Xam.Plugin.LatestVersion: the store's version is the one in the environment
// variable OBVERIA_STORE_VERSION (none set = the installed version is the latest); the store page
// is written to stdout.
using System;
using System.Threading.Tasks;
using HostUser;
using Plugin.LatestVersion.Abstractions;
using Xamarin.Essentials;

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        public static ILatestVersion Current { get; } = new LatestVersion();
    }

    class LatestVersion : ILatestVersion
    {
        public string InstalledVersionNumber => VersionTracking.CurrentVersion;

        public Task<bool> IsUsingLatestVersion()
        {
            var store = Environment.GetEnvironmentVariable("OBVERIA_STORE_VERSION");
            return Task.FromResult(string.IsNullOrWhiteSpace(store)
                || new Version(InstalledVersionNumber) >= new Version(store.Trim()));
        }

        public Task OpenAppInStore()
        {
            HostLog.Write("open", "the app's store page");
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.LatestVersion.Abstractions
{
    public interface ILatestVersion
    {
        string InstalledVersionNumber { get; }
        Task<bool> IsUsingLatestVersion();
        Task OpenAppInStore();
    }
}
