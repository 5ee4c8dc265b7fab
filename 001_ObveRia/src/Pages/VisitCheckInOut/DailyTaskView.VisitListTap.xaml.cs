/*
 * Handles a tap on a visit in the daily list and gates the check-in/out photo step on GPS and on
 * the visit's predefined area. The tap handler first makes sure device GPS is on and offers to
 * open its settings; declining ends the tap with a notice. It then reads the tapped VisitModel. A
 * zero radius goes straight to CheckOutInPhoto; any other radius compares the current fix against
 * the area and only a result of "anywhere" reaches the photo step. GeoLocationObtained writes the
 * lat/lng fields that this check reads, and can also move and first centre the custom map.
 */
using System;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Plugin.LocalNotification;
using ObveRia.Services;
using ObveRia.Models.Local;
using ObveRia.Util;
using PCLStorage;
using ObveRia.Util.GeoLocation;
using Newtonsoft.Json;
using Telerik.XamarinForms.Input;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

using Telerik.XamarinForms.Common;
using Xamarin.Essentials;
using System.Net.Http;
using Acr.UserDialogs;
using FFImageLoading.Cache;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Forms;
using ObveRia.Models;
using Mapsui.Projection;
using Mapsui.Styles;
using Mapsui.Utilities;
using Mapsui.UI.Forms;
using Plugin.Media.Abstractions;
using Plugin.Media;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {
        /// <summary>
        /// Item tapped in daily visit list
        /// </summary>
        async void ItemTappedVisitList(object sender, EventArgs e)
        {
            // The GPS check runs before the tapped item is read, so no location comparison or
            // photo step happens while GPS is reported off.
            if (loc.IsDeviceGPsEnabled() == false)
            {
                titleMessage = resmgr.GetString("Location", ci);
                message = resmgr.GetString("CheckGPS", ci);
                string accept = resmgr.GetString("Yes", ci);
                string dcancel = resmgr.GetString("No", ci);
                // res starts false and the UserDialogs branch only shows an alert without asking,
                // so on that path res stays false and the tap always ends at the "OpenGPS" notice
                // and return below.
                bool? res = false;
                // Each dialog in this method picks a backend the same way: UserDialogs when
                // _IsSupportXF_Ios is set, the Material dialog when _IsSupportXF is set or on iOS,
                // otherwise the page's DisplayAlert.
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    res = await MaterialDialog.Instance.ConfirmAsync(message: message,
                         title: titleMessage,
                         confirmingText: accept,
                         dismissiveText: dcancel,
                         configuration: App.alertDialogWarningConfig);
                }
                else
                {
                    res = await Application.Current.MainPage.DisplayAlert(titleMessage, message, accept, dcancel);
                }

                // res is nullable, so comparing with true treats a null result the same as
                // choosing No.
                if (res == true)
                {
                    // After the settings screen is opened, GPS is not checked again, and the tap
                    // goes on to the area check.
                    await loc.ShowGPSLocationSetting();

                }
                else
                {
                    message = resmgr.GetString("OpenGPS", ci);
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message,
                             title: titleMessage,
                             acceptButtonText: "Ok",
                             configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                    }
                    return;
                }
            }

            // The event args must be TappedEventArgs whose Parameter is a VisitModel; any other
            // type makes these casts throw.
            VisitModel selected_item = (VisitModel)(((TappedEventArgs)e).Parameter);
            // The radius is truncated by the int cast, so a radius of 0.9 becomes 0 and takes the
            // no-area path below.
            double schedule_lat = selected_item.schedulelat; double schedule_lon = selected_item.schedulelon; int schedule_radius = (int)selected_item.radiusvalue; string assignID = selected_item.assignid;
            if (schedule_radius == 0) //if no predefine area then take photo and save
            {
                await CheckOutInPhoto(assignID);
            }
            else
            {
                // ObtainMyLocation refreshes the lat and lng fields that GeoLocationObtained fills
                // in.
                ObtainMyLocation();
                // A fix is treated as missing only at 0,0. The code does not return after this
                // alert, so the area check still runs on the stored values.
                if (lat == 0 && lng == 0)
                {
                    string waitTitle = resmgr.GetString("Tasks Assign", ci);
                    string waitMessage = resmgr.GetString("Waiting GPS Signal", ci);
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(waitMessage, waitTitle, "OK");
                    }
                    else if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS))
                    {
                        await MaterialDialog.Instance.AlertAsync(message: waitMessage,
                             title: waitTitle,
                             acceptButtonText: "Ok",
                             configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(waitTitle, waitMessage, "OK");
                    }
                }

                // The helper returns a string, and only "anywhere" lets the photo step run.
                var get_result = CheckCurrentLocationWithPreDefineLocation(schedule_lat, schedule_lon, schedule_radius);

                if (get_result == "anywhere")
                {
                    await CheckOutInPhoto(assignID);
                }
                else
                {
                    // Any other result, including an empty string, ends the tap with an alert and
                    // no photo.
                    titleMessage = resmgr.GetString("Tasks Assign", ci);
                    if (!string.IsNullOrEmpty(get_result))
                    { 
                        message = resmgr.GetString("Waiting GPS Signal", ci);
                    }
                    else
                    {
                        message = resmgr.GetString("OutPredefinedZone", ci);
                    }

                    message = resmgr.GetString("OutPredefinedZone", ci);
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message,
                             title: titleMessage,
                             acceptButtonText: "Ok",
                             configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                    }
                }
            }
        }

        /// <summary>
        /// Geo Location Obtained Event
        /// </summary>
        public void GeoLocationObtained(object ss, ILocationEventArgs ee)
        {
            // These fields are shared with the tap handler, which reads them in its 0,0 test and
            // in the area check.
            lat = ee.lat;
            lng = ee.lng;

            // Without the custom OpenStreetMap flag, the fix is only stored and the map is left
            // alone.
            if (App._UseCustomOpenStreetMap)
            {
                MapSui.MyLocationLayer.UpdateMyLocation(new Position(lat, lng), false);

                // The flag limits centring to the first fix. Later fixes only move the location
                // marker, so a user who has panned the map is not pulled back.
                if (_isFirstTimeNavigate)
                {
                    // The flag is cleared before navigating. FromLonLat takes longitude first,
                    // which is why lng comes before lat in the call.
                    _isFirstTimeNavigate = false;

                    //Get Initial Location and zoom Map to your location
                    MapSui.Navigator.NavigateTo(SphericalMercator.FromLonLat(lng, lat), 1, 0);
                }
            }
        }
    }

}
