/*
 * Location handling, map display and a monthly check-in/out event log for the attendance request
 * page. CheckLocation runs a per-platform location check: on Android it may lock the check-in and
 * check-out buttons, and EnableInOutButton unlocks them. MoveToRegion and AddPinToMap each drive
 * one of two map controls, chosen by App._UseCustomOpenStreetMap: the Mapsui control MapSui or the
 * Xamarin.Forms.Maps control customMap. EventLog appends timestamped entries to a text file named
 * after the current year and month. OnTitleTapped rebuilds the same path and shows that file's
 * text.
 */
using System;
using System.Resources;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Multilingual;

using System.IO;
using ObveRia.Util.MapUtil;
using ObveRia.Pages.Alarm;
using System.Text;
using ObveRia.Models;
using Telerik.XamarinForms.Common;
using ObveRia.Util.GeoLocation;
using System.Security.Cryptography;
using Telerik.XamarinForms.DataVisualization;
using ObveRia.Util;
using SkiaSharp.Views.Forms;
using PCLStorage;
using Newtonsoft.Json;
using Plugin.Messaging;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        /// <summary>
        /// Any exception is caught and dropped, so callers never see a failure from this method. On
        /// iOS the method only requests location permission and leaves the buttons as they are. On
        /// Android it acts only when GPS is off. Other platforms get both buttons enabled at once.
        /// </summary>
        private async Task CheckLocation()
        {
            try
            {
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    await CheckPermissionsUtil.CheckAndAskPermission(Plugin.Permissions.Abstractions.Permission.LocationWhenInUse);
                }
                else if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    titleMessage = $"Bluetooth";
                    // When GPS is already on, this branch changes nothing, so the buttons keep
                    // whatever state they had.
                    if (loc.IsDeviceGPsEnabled() == false)
                    {
                        message = resmgr.GetString("CheckGPS", ci);
                        // The "Yes" text fills the confirming button of both dialog kinds, so a
                        // true result means the user agreed to open the settings.
                        var cancel = resmgr.GetString("Yes", ci);
                        var confirm = resmgr.GetString("No", ci);
                        bool? isClick = false;
                        // This is the Android branch, so the iOS clause is false and only
                        // App._IsSupportXF picks the Material dialog over DisplayAlert.
                        if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        {
                            isClick = await MaterialDialog.Instance.ConfirmAsync(message, titleMessage, cancel, confirm, configuration: App.alertDialogWarningConfig);
                        }
                        else
                        {
                            isClick = await DisplayAlert(titleMessage, message, cancel, confirm);
                        }

                        // A MaterialDialog result can also be null. The null and false results
                        // both fall to the else branch.
                        if (isClick == true)
                        {
                            // Opening the settings screen does not re-check GPS or enable the
                            // buttons afterwards.
                            await loc.ShowGPSLocationSetting();

                        }
                        else
                        {
                            message = resmgr.GetString("OpenGPSCheckInOut", ci);
                            if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                            {
                                await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", configuration: App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }
                            // Declining leaves check-in and check-out blocked and shows the
                            // warning label. EnableInOutButton is the call that reverses all three
                            // changes.
                            btnInTime.IsEnabled = false;
                            btnOutTime.IsEnabled = false;
                            lblBluetooth.Text = "Open GPS to CheckIn/Out!";
                            lblBluetooth.TextColor = Color.OrangeRed;
                            lblBluetooth.IsVisible = true;
                        }
                    }
                }
                else
                {
                    EnableInOutButton();

                }

            }
            catch (Exception ex)
            {
            }
        }
        public void EnableInOutButton()
        {
            btnInTime.IsEnabled = true;
            btnOutTime.IsEnabled = true;
            lblBluetooth.IsVisible = false;
        }

        /// <summary>
        /// Opens the alarm list on top of the current page, so Back returns here.
        /// </summary>
        async void reminder_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AlarmListPage());
        }

        /// <summary>
        /// isNavigate matters only for the Mapsui control. The Xamarin map is always recentred.
        /// </summary>
        void MoveToRegion(double lat, double lon, bool isNavigate = false)
        {
            try
            {
                if (App._UseCustomOpenStreetMap)
                {
                    // Moves the "my location" marker without recentring the view. Only the
                    // navigation below recentres it.
                    MapSui.MyLocationLayer.UpdateMyLocation(new Mapsui.UI.Forms.Position(lat, lon), true);
                    if (isNavigate)
                    {
                        // FromLonLat takes longitude first, so the arguments are swapped relative
                        // to this method's parameters.
                        MapSui.Navigator.NavigateTo(Mapsui.Projection.SphericalMercator.FromLonLat(lon, lat));
                    }
                }
                else
                {
                    double m = 200;
                    if (App.isDarkMode)
                    {
                        // Random.Next excludes its upper bound, so in dark mode the radius is a
                        // whole number from 180 to 199 metres instead of the fixed 200.
                        m = random.Next(180, 200);
                    }
                    customMap.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(lat, lon), Xamarin.Forms.Maps.Distance.FromMeters(m)));
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Both branches label the pin with the server time text as it reads at the moment of the
        /// call. photoPath is passed along as the pin's image.
        /// </summary>
        void AddPinToMap(double lat, double lon, string photoPath)
        {
            try
            {
                if (App._UseCustomOpenStreetMap)
                {
                    Mapsui.UI.Forms.Pin pin = new Mapsui.UI.Forms.Pin
                    {
                        Label = "Current Location",
                        Address = "Arrived at " + txtServerTime.Text,
                        Position = new Mapsui.UI.Forms.Position(lat, lon),
                        Color = Color.FromHex("#F63207"),
                        Type = Mapsui.UI.Forms.PinType.Pin,
                        Scale = 1f,
                    };
                    // The helper's returned pin replaces the local one, and that returned instance
                    // is the pin added to the map below.
                    pin = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(pin);

                    CustomOpenStreetPin csPin = new CustomOpenStreetPin { Pin = pin, ImgPath = photoPath, AddressColor = new SkiaSharp.SKColor(0, 0, 0) };
                    csPin.CallOut = new CustomCallOut { Height = 120, Width = 100 };
                    // The callout is rendered to an image stream. Registering the stream gives a
                    // bitmap id, and that id becomes the callout content.
                    System.IO.MemoryStream ms = MapsuiUtilFunctions.GetCallOutMemoryStream(csPin);

                    var bitmapId = Mapsui.Styles.BitmapRegistry.Instance.Register(ms);
                    csPin.Pin.Callout.Content = bitmapId;
                    MapSui.Pins.Add(pin);
                    // The callout is shown only after the pin has been added to MapSui.Pins.
                    csPin.Pin.ShowCallout();
                }
                else
                {
                    Xamarin.Forms.Maps.Position pos = new Xamarin.Forms.Maps.Position(lat, lon);
                    // IsShowed starts false and IsAutoShow is true, which marks the pin as not yet
                    // shown and due to show on its own.
                    CustomPin pin = new CustomPin
                    {
                        Pin = new Xamarin.Forms.Maps.Pin
                        {
                            Type = Xamarin.Forms.Maps.PinType.Place,
                            Position = pos,
                            Label = "Current Location",
                            Address = "Arrived at " + txtServerTime.Text
                        },
                        Id = "UserMapInfo",
                        IsAutoShow = true,
                        IsShowed = false,
                        ImgPath = photoPath,
                    };
                    customMap.CustomPins.Add(pin);
                    // The map is flagged as new only after the pin is already in CustomPins.
                    customMap.IsNew = true;
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Type codes "0", "1" and "2" map to fixed messages for opening the form, check-in and
        /// check-out. Any other string is logged verbatim after the timestamp.
        /// </summary>
        void EventLog(string type)
        {
            DateTime usedate = DateTime.Now;
            var path_doc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "EventLog");
            // The EventLog folder must exist before the first write, because File.WriteAllText
            // does not create directories.
            if (!Directory.Exists(path_doc))
            {
                Directory.CreateDirectory(path_doc);
            }
            // The name holds the year and abbreviated month, so a new file starts each month and
            // older months stay untouched.
            string fileName = "EventLog/ObveRiaCheckInOutLog" + usedate.ToString("yyyMMM") + ".txt";
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
            string logtxt = "";
            if (File.Exists(path))
            {
                // The whole file is read and rewritten on every call, so the time taken grows with
                // the month's log size.
                logtxt = File.ReadAllText(path);
                // An existing but empty file is written like a new one, with no leading newline,
                // so the log never starts with a blank line.
                if (string.IsNullOrEmpty(logtxt))
                {
                    if (type == "0")
                    {
                        File.WriteAllText(path, usedate.ToString() + " Get into Check In/Out form");
                    }
                    else if (type == "1")
                    {
                        File.WriteAllText(path, usedate.ToString() + " Click Check In button");
                    }
                    else if (type == "2")
                    {
                        File.WriteAllText(path, usedate.ToString() + " Click Check Out button");
                    }
                    else
                    {
                        File.WriteAllText(path, usedate.ToString() + " " + type);
                    }
                }
                else
                {
                    if (type == "0")
                    {
                        // Each entry goes on a new line after the previous text.
                        File.WriteAllText(path, logtxt + "\n" + usedate.ToString() + " Get into Check In/Out form");
                    }
                    else if (type == "1")
                    {
                        File.WriteAllText(path, logtxt + "\n" + usedate.ToString() + " Click Check In button");
                    }
                    else if (type == "2")
                    {
                        File.WriteAllText(path, logtxt + "\n" + usedate.ToString() + " Click Check Out button");
                    }
                    else
                    {
                        File.WriteAllText(path, logtxt + "\n" + usedate.ToString() + " " + type);
                    }
                }
            }
            else
            {
                if (type == "0")
                {
                    File.WriteAllText(path, usedate.ToString() + " Get into Check In/Out form");
                }
                else if (type == "1")
                {
                    File.WriteAllText(path, usedate.ToString() + " Click Check In button");
                }
                else if (type == "2")
                {
                    File.WriteAllText(path, usedate.ToString() + " Click Check Out button");
                }
                else
                {
                    File.WriteAllText(path, usedate.ToString() + " " + type);
                }
            }

        }

        /// <summary>
        /// Uses the same month-based path as EventLog. It only shows the current month's log.
        /// </summary>
        async void OnTitleTapped(object sender, EventArgs e)
        {
            DateTime usedate = DateTime.Now;
            string fileName = "EventLog/ObveRiaCheckInOutLog" + usedate.ToString("yyyMMM") + ".txt";
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
            // If nothing has been logged this month, the file is missing and the alert body is
            // empty.
            string logtxt = File.Exists(path) ? File.ReadAllText(path) : "";
            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(logtxt, "Check In/Out Log");
        }
    }
}
