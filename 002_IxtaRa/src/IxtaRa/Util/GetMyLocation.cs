/*
 * Gives shared code the device position through ILocation, as a list of latitude then longitude,
 * and also raises locationObtained. When App._UseCustomOpenStreetMap is false, it starts fused
 * location updates, whose callback fills App.LocationList. It falls back to fusedLocation and then
 * to the LocationManager path. Otherwise it goes straight to LocationManager, where this object
 * registers as listener and OnLocationChanged stores the latest fix in _location. An empty list
 * means no position is known yet, and [0, 0] reports an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using ObveRia.Util.GeoLocation;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxtaRa.Util.GetMyLocation))]
namespace IxtaRa.Util
{
    public class LocationEventArgs : EventArgs, ILocationEventArgs
    {
        public double lat { get; set; }

        public double lng { get; set; }
    }

    public class GetMyLocation : Java.Lang.Object, ILocation, ILocationListener
    {
        public event EventHandler<ILocationEventArgs> locationObtained;
        /// <summary>
        /// These are passed as the minimum time in milliseconds and distance in meters between
        /// LocationManager updates. They start at 0, which asks for every update the provider
        /// delivers.
        /// </summary>
        public static int LOCATION_UPDATE_MIN_DISTANCE;
        public static int LOCATION_UPDATE_MIN_TIME;
        public Android.Locations.Location _location;
        List<double> fusedLstLatLng = new List<double>();
        public Android.Locations.Location tmpLocation;
        Android.Locations.Location fusedLocation;
        FusedLocationProviderClient fusedLocationProviderClient;
        LocationCallback locationCallback;
        LocationRequest locationRequest;
        public GetMyLocation()
        {
            try
            {
                fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(Android.App.Application.Context);
                // High accuracy, with updates about every 4000 ms and never faster than 2000 ms.
                locationRequest = new LocationRequest()
                                  .SetPriority(LocationRequest.PriorityHighAccuracy)
                                  .SetInterval(4000)
                                  .SetFastestInterval(2000);
                locationCallback = new FusedLocationProviderCallback();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async Task<List<double>> ObtainMyLocation()
        {
            try
            {
                if (ObveRia.App._UseCustomOpenStreetMap == false)
                {
                    // The await covers only registering the request. LocationList holds whatever
                    // fix the callback has stored so far, which may be none yet.
                    await StartRequestingLocationUpdates();
                    if (ObveRia.App.LocationList.Count > 0)
                    {
                        fusedLstLatLng = ObveRia.App.LocationList;
                    }
                    else if (fusedLocation != null)
                    {
                        var listLoc = new List<double>();
                        listLoc.Add(fusedLocation.Latitude);
                        listLoc.Add(fusedLocation.Longitude);
                        fusedLstLatLng = listLoc;
                    }

                    // fusedLstLatLng is a field, so when neither source has a new value, a
                    // position found by an earlier call is returned again.
                    if (fusedLstLatLng.Count > 0)
                    {
                        var locArg = new LocationEventArgs();
                        locArg.lat = fusedLstLatLng[0];
                        locArg.lng = fusedLstLatLng[1];
                        locationObtained?.Invoke(this, locArg);
                        var tcs = new TaskCompletionSource<List<double>>();
                        tcs.SetResult(fusedLstLatLng);
                        return await tcs.Task;
                    }
                    return await DeviceLocation();
                }
                else
                {
                    return await DeviceLocation();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the fused client, reports latitude and
                // longitude 0 through both the event and the returned list.
                var locArg = new LocationEventArgs();

                locArg.lat = 0;
                locArg.lng = 0;
                locationObtained?.Invoke(this, locArg);
                var listLoc = new List<double>();
                listLoc.Add(0);
                listLoc.Add(0);
                return listLoc;
            }
        }

        async Task<List<double>> DeviceLocation()
        {
            var lstLatLng = new List<double>();
            LocationManager locMgr = (LocationManager)Forms.Context.GetSystemService(Context.LocationService);
            // GPS holds the network provider's state and GPSS the GPS provider's. Updates are
            // requested from each one that is enabled, with this object as listener.
            var GPS = locMgr.IsProviderEnabled(LocationManager.NetworkProvider);
            var GPSS = locMgr.IsProviderEnabled(LocationManager.GpsProvider);
            var passive = locMgr.IsProviderEnabled(LocationManager.PassiveProvider);

            if (GPS)
            {
                locMgr.RequestLocationUpdates(LocationManager.NetworkProvider, LOCATION_UPDATE_MIN_TIME, LOCATION_UPDATE_MIN_DISTANCE, this);
            }
            if (GPSS)
            {
                locMgr.RequestLocationUpdates(LocationManager.GpsProvider, LOCATION_UPDATE_MIN_TIME, LOCATION_UPDATE_MIN_DISTANCE, this);
            }

            TaskCompletionSource<List<double>> tcs = new TaskCompletionSource<List<double>>();
            // The result is whatever _location already holds from an earlier OnLocationChanged,
            // not a fix from the requests just made. Before any fix arrives it is an empty list.
            if (_location != null)
            {
                lstLatLng.Add(_location.Latitude);
                lstLatLng.Add(_location.Longitude);
            }
            tcs.SetResult(lstLatLng);
            return await tcs.Task;
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
            try
            {
                // A null update falls back to the last stored location, so listeners are told the
                // previous position again; with nothing stored, no event is raised.
                if (location == null)
                {
                    location = _location;
                }
                if (location != null)
                {
                    _location = location;
                    var locArg = new LocationEventArgs();
                    locArg.lat = location.Latitude;
                    locArg.lng = location.Longitude;
                    locationObtained?.Invoke(this, locArg);
                }
            }
            catch (Exception ex)
            { }
        }

        public Task<bool> ShowGPSLocationSetting()
        {
            // Opens the system location settings with request code 999. The task completes when
            // MainActivity raises GpsResultHandler, with its GpsResult as the value. The handler
            // detaches itself before setting the result, so a later event does not try to complete
            // the task twice.
            var activity = (MainActivity)Xamarin.Forms.Forms.Context;
            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            activity.StartActivityForResult(intent, 999);
            var tcs = new TaskCompletionSource<bool>();

            void handler(object sender, EventArgs args)
            {
                MainActivity.GpsResultHandler -= handler;
                tcs.SetResult(((MainActivity)sender).GpsResult);
            }

            MainActivity.GpsResultHandler += handler;
            return tcs.Task;
        }

        public bool IsDeviceGPsEnabled()
        {
            try
            {
                var locationManager = (LocationManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.LocationService);
                // Checks only the GPS provider; IsGPsEnabled below also accepts the network
                // provider. Both return false if the lookup throws.
                return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
            }
            catch
            {
                return false;
            }
        }

        public bool IsGPsEnabled()
        {
            try
            {
                var locationManager = (LocationManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.LocationService);
                return (locationManager.IsProviderEnabled(LocationManager.GpsProvider) || locationManager.IsProviderEnabled(LocationManager.NetworkProvider));
            }
            catch
            {
                return false;
            }
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {

        }

        async Task GetLastLocationFromDevice()
        {
            // Stores the last known fused location, which ObtainMyLocation uses when LocationList
            // is empty.
            fusedLocation = await fusedLocationProviderClient.GetLastLocationAsync();
        }

        async Task StartRequestingLocationUpdates()
        {
            await fusedLocationProviderClient.RequestLocationUpdatesAsync(locationRequest, locationCallback, null);
        }

        async Task StopRequestLocationUpdates()
        {
            // Removes the same callback instance that StartRequestingLocationUpdates registered,
            // which ends those updates.
            await fusedLocationProviderClient.RemoveLocationUpdatesAsync(locationCallback);
        }

    }
}
