using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveRia.Util.GeoLocation
{
    public interface ILocationEventArgs
    {
        double lat { get; set; }
        double lng { get; set; }
    }

    /// <summary>
    /// Location from Xamarin.Essentials, implemented by GetLocation.
    /// </summary>
    public interface IGetLocation
    {
        event EventHandler<ILocationEventArgs> locationObtained;
        Task<List<double>> ObtainMyLocation();
    }

    /// <summary>
    /// Platform location and GPS settings, reached through DependencyService.
    /// </summary>
    public interface ILocation
    {
        event EventHandler<ILocationEventArgs> locationObtained;
        Task<List<double>> ObtainMyLocation();
        Task<bool> ShowGPSLocationSetting();
        bool IsDeviceGPsEnabled();
        bool IsGPsEnabled();
    }
}
