using System;
using System.Threading.Tasks;

namespace ObveRia.Services
{
    /// <summary>
    /// Platform image compression, reached through DependencyService.
    /// </summary>
    public interface ICompressImage
    {
        Task CompressImage(string Folderpath);
        Task CompressProfilePhoto(string Folderpath);
    }

    /// <summary>
    /// Device identity and runtime permissions, reached through DependencyService.
    /// </summary>
    public interface IDeviceInfo
    {
        string GetIdentifier();
        bool CheckAndroidPermission(int permissionType);
        bool RequestAndroidPermission(int permissionType);
    }

    /// <summary>
    /// One batch of scanned beacon serial numbers.
    /// </summary>
    public interface IBeaconList
    {
        string[] BeaconList { get; set; }
    }

    /// <summary>
    /// Bluetooth beacon scanner, reached through DependencyService.
    /// </summary>
    public interface IMinewBeacon
    {
        event EventHandler<IBeaconList> ScanBeaconList;
        void StartScan();
        void StopScan();
    }

    /// <summary>
    /// Platform SMS retriever, reached through DependencyService.
    /// </summary>
    public interface IListenToSmsRetriever
    {
        void ListenToSmsRetriever();
    }
}
