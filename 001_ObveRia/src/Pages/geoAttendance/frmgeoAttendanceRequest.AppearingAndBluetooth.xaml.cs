/*
 * Sets up the geo-attendance check-in page each time it appears, and switches between map-based
 * and Bluetooth-based check-in. Handle_Appearing first does the synchronous UI work: it resets the
 * date, starts a one-second timer, applies the shift-restriction flag, then either hides the map
 * or sizes it, subscribes location events and clears the active map control. It then posts async
 * work to the main thread that loads locations and shifts, draws zone circles, gets the current
 * position and shows server time with a greeting. The Bluetooth checkbox handlers reuse the same
 * map hide and show path and stop scanning when Bluetooth is turned off.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Text;
using ObveRia.Util;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Threading.Tasks;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
using System.Resources;
using Telerik.XamarinForms.Primitives;
using Newtonsoft.Json;
using PCLStorage;
using FFImageLoading.Forms;
using Acr.UserDialogs;
using System.Linq;
using Mapsui.Layers;
using Mapsui.Styles;
using Mapsui.Geometries;
using ObveRia.Util.MapUtil;
using System.Collections.ObjectModel;
using ObveRia.Services;
using System.Security.Cryptography;
using Plugin.Media.Abstractions;
using Plugin.Multilingual;
using Mapsui.Utilities;
using Plugin.LocalNotification;

namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        void Handle_Appearing(object sender, System.EventArgs e)
        {
            selected_date.Date = System.DateTime.Now;
            // Device.StartTimer keeps calling OnTimerTick while it returns true, and each
            // appearance of the page starts another timer.
            Device.StartTimer(TimeSpan.FromSeconds(1), OnTimerTick);

            double DEVICE_SCREENHEIGHT = App._SCREEN_HEIGHT;

            //************************************RESTRICT SELECT SHIFT*********************************************************
            string loginData = GlobalFunctions.PreferencesGetLoginData();
            // With no stored login data, RestrictedSelectShift keeps its previous value, so the
            // picker follows whatever was set before.
            if (!string.IsNullOrEmpty(loginData))
            {
                // The JSON is read as dynamic, so only the RestrictedSelectShift property is
                // pulled out and no typed model is needed.
                dynamic logindata = JsonConvert.DeserializeObject<dynamic>(loginData);
                RestrictedSelectShift = logindata.RestrictedSelectShift;

            }

            // Only the exact string "1" locks the shift picker; any other value, including null,
            // enables it.
            if (RestrictedSelectShift == "1")
            {
                Select_Shift.IsEnabled = false;
            }
            else
            {
                Select_Shift.IsEnabled = true;
            }

            // The map is closed when GPS check-in is off or Bluetooth mode is already ticked, so
            // returning to the page in Bluetooth mode does not bring the map back.
            if (!App._UseGPSCheckIn || bluetoothcheckbox.IsChecked == true)
            {
                CloseMapUI();
            }
            else
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    this.isMoved = false;
                    customMap.CustomPins = new ObservableCollection<CustomPin>();
                }
                this.stkMap.BackgroundColor = Xamarin.Forms.Color.White;
                // The map takes half the screen height; for example, a screen height of 800 gives
                // 400.
                this.stkMap.HeightRequest = (DEVICE_SCREENHEIGHT / 2);
                // This slides the check-in panel down 290 units over 350 ms. It is not awaited, so
                // the setup below runs while it animates.
                absCheckInOut.TranslateTo(0, 290, 350, null);


                // Only one location provider is subscribed, chosen by _UseXamarinGPS, and both
                // report to GeoLocationObtained.
                if (App._UseXamarinGPS)
                {
                    _getLocation.locationObtained += GeoLocationObtained;
                }
                else
                {
                    loc.locationObtained += GeoLocationObtained;
                }
                

                if (Device.RuntimePlatform == Device.iOS)
                {
                    BeconSDK.ScanBeaconList += BeaconDeviceScanResult;
                }

                imgUp.IsVisible = true;
                imgDown.IsVisible = false;
                stkCheckInLog.IsVisible = false;

            }

            // This label uses the device clock, while the server time and date labels are filled
            // later from the view model.
            DatePick.Text = Convert.ToString(DateTime.Now.ToString("dddd, dd MMMM yyyy"));
            isTimerStop = false;

            #region  "Notification"

            LoadNotification();
            #endregion


            // Only the map implementation in use is cleared, matching the one that receives
            // circles in the async block.
            if(App._UseCustomOpenStreetMap)
            {
                MapSui.Drawables.Clear();
            }
            else
            {
                customMap.IsNew = true;
                this.customMap.Pins.Clear();
                this.customMap.CustomPins = null;
                this.customMap.CustomCircles = null;//clear circle

                //custom map
                this.customMap.CustomCircles = new List<CustomCircle>();
                this.customMap.CustomPins = new ObservableCollection<CustomPin>();

                this.customMap.IsShowingUser = true;

            }

            

            // _UseBluetooth is a string flag, and only "1" shows the Bluetooth option.
            if (App._UseBluetooth == "1")
            {
                this.bluetoothStk.IsVisible = true;
            }
            else
            {
                this.bluetoothStk.IsVisible = false;
            }


            // Handle_Appearing returns before this block finishes. Running it on the main thread
            // keeps the label and map updates after each await on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {

                    // This call must finish first, because the circle sources,
                    // Predefined_Locations and ServerTime read below are taken from the view model
                    // after it.
                    await geoAttendanceViewModel.ExecuteGetAllLocationandShiftAssignList();

                    // Predifined location List

                    predefined_locations = geoAttendanceViewModel.Predefined_Locations;

                    //**************GPS Location**************
                    if (App._UseGPSCheckIn)
                    {
                        //*************************ADD CIRCLE************************************
                        if (App._UseCustomOpenStreetMap)
                        {
                            MapSui.Drawables.AddRange(geoAttendanceViewModel.MapsuiCirclesSource);
                        }
                        else
                        {
                            this.customMap.CustomCircles.AddRange(geoAttendanceViewModel.CustomCirclesSource);
                        }

                        // The one-second pause comes after the circles are added and before the
                        // location is requested.
                        await System.Threading.Tasks.Task.Delay(1000);


                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // IOS
                            if (await CheckPermissionsUtil.CheckAndAskPermission(Plugin.Permissions.Abstractions.Permission.LocationWhenInUse) == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                            {
                                if (App._UseXamarinGPS)
                                {
                                    CURRENT_LOCATION = await _getLocation.ObtainMyLocation();
                                }
                                else
                                {
                                    CURRENT_LOCATION = await loc.ObtainMyLocation();
                                }
                            }
                                
                        }
                        else if (Device.RuntimePlatform == Device.Android)
                        {
                            titleMessage = resmgr.GetString("Location", ci);
                            // If the device GPS is off, the user is asked to enable it. Yes opens
                            // the settings and carries on. No shows a message, disables both check
                            // buttons and returns, which skips the pin, the greeting and the
                            // server time.
                            if (!loc.IsDeviceGPsEnabled())
                            {
                                message = resmgr.GetString("CheckGPS", ci);
                                bool? answer = false;

                                string confirm = resmgr.GetString("Yes", ci);
                                string cancel = resmgr.GetString("No", ci);
                                // A Material dialog is used when _IsSupportXF is set; otherwise
                                // the page's own DisplayAlert is used.
                                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                                    answer = await MaterialDialog.Instance.ConfirmAsync(message, titleMessage, confirm, cancel, App.alertDialogWarningConfig);
                                else
                                    answer = await DisplayAlert(titleMessage, message, confirm, cancel);

                                if (answer == true)
                                {
                                    await loc.ShowGPSLocationSetting();
                                }
                                else
                                {
                                    message = resmgr.GetString("OpenGPSCheckInOut", ci);

                                    if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                                    else
                                        await DisplayAlert(titleMessage, message, "OK");

                                    btnInTime.IsEnabled = false;
                                    btnOutTime.IsEnabled = false;

                                    lblNoti.TextColor = Xamarin.Forms.Color.OrangeRed;
                                    lblNoti.Text = "Open GPS to CheckIn/Out!";
                                    return;
                                }

                            }

                            await System.Threading.Tasks.Task.Delay(1000);
                        }

                        // isMoved is reset before the current-location pin is placed.
                        this.isMoved = false;
                        AddCurrentLocationPin();


                    }

                    _servertime = geoAttendanceViewModel.ServerTime;
                    // The server time is moved forward one second.
                    _servertime = _servertime.AddSeconds(1);
                    // Split() with no arguments splits on whitespace. The first two tokens are
                    // kept, so "A B C" becomes "A B", and a single word is kept whole.
                    string[] fullname = App.strLoginUsername.Split();
                    string firstName = "";
                    if (fullname.Count() >= 2 )
                    {
                        firstName = fullname[0] + " " + fullname[1];
                    }
                    else
                    {
                        firstName = fullname[0];
                    }

                    string EmpName = Convert.ToString(firstName);
                    TimeSpan TimeofDay = _servertime.TimeOfDay;

                    // 24 hour system *******

                    if(TimeofDay > new TimeSpan(5, 00, 00) && TimeofDay <= new TimeSpan(12, 00, 00))
                    {
                        message = resmgr.GetString("GoodMorning", ci);
                        lblGreeing.Text = message;
                        lblEmpName.Text = EmpName;
                    }
                    else if (TimeofDay > new TimeSpan(12, 00, 00) && TimeofDay <= new TimeSpan(17, 00, 00))
                    {
                        message = resmgr.GetString("GoodAfternoon", ci);
                        lblGreeing.Text = message;
                        lblEmpName.Text = EmpName;
                    }
                    else
                    {
                        message = resmgr.GetString("GoodEvening", ci);
                        lblGreeing.Text = message;
                        lblEmpName.Text = EmpName;
                    }


                    // "HH" gives a 24-hour clock, so 3 PM shows as 15:00:00.
                    txtServerTime.Text = _servertime.ToString("HH:mm:ss");
                    txtServerDate.Text = _servertime.ToString("dddd, dd-MMMM-yyyy");
                
                }
                catch (Exception)
                {
                }
            });

        }


        private void TapGestureRecognizer_Tapped_Bluetooth(object sender, EventArgs e)
        {
            // Flipping IsChecked in code raises IsCheckedChanged, so tapping the surrounding area
            // takes the same path as tapping the checkbox itself.
            bluetoothcheckbox.IsChecked = !bluetoothcheckbox.IsChecked; 
        }

        private void Bluetoothcheckbox_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {
                if (bluetoothcheckbox.IsChecked == true)
                {
                    CloseMapUI();
                }
                else
                {
                    // Unticking Bluetooth restores the map only when GPS check-in is enabled;
                    // otherwise the map stays closed.
                    if(App._UseGPSCheckIn)
                    {
                        ShowMapUI();
                    }

                    this.lblBluetooth.IsVisible = false;
                    this.lblBluetoothStatus.IsVisible = false;
                    // Scanning is stopped through the view model command, and the Bluetooth labels
                    // are hidden just before.
                    geoAttendanceViewModel.StopScanCommand.Execute(null);

                }

            }
            catch (Exception)
            {
            }
        }

    }
}
