/*
 * Records an attendance check-out from this page. It refreshes the predefined GPS locations and
 * decides whether check-out is allowed, either through a Bluetooth bypass or a location check. It
 * optionally takes a photo, pins the position on the map, and uploads the attendance log under a
 * file name that carries the coordinates, shift and zone. It reports the outcome in one of three
 * dialog styles and reloads the logs. The IsOut flag is shared with every exit path so that a
 * second tap is ignored while a check-out is running. The lat, lng, strCurrentZoneID and
 * objSelectedShift fields must already hold the current position and selection.
 */
using ObveRia.Services;
using Microsoft.AppCenter.Crashes;
using Microsoft.CSharp.RuntimeBinder;
using Mapsui;
using Mapsui.Geometries;
using Mapsui.Layers;
using Mapsui.Projection;
using Mapsui.Styles;
using Mapsui.UI.Forms;
using Mapsui.Utilities;
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Util;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
using ObveRia.Models.Local;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Geolocation = Xamarin.Essentials.Geolocation;
using ObveRia.Models;
using System.Diagnostics;
namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        private async void CheckOut()
        {
            // Guard against re-entry: if a check-out is already in progress, the call returns at
            // once without any network or UI work.
            if(IsOut)
            {
                return;
            }
    
            IsOut = true;
            string strPhotoPath = null;
            BluetoothInfo matchBluetoothDevice = null;
        

            string allow_to_checkin = null;

            try
            {
                // The service signals failure with the literal string "false". In that case
                // predefined_locations keeps whatever value it held before this call.
                var resultGpsLocation = await HttpGlobalFunction.HttpPostMobileApi("GpsLocation", "GetAllGPSLocation", null, true, this.headers);
                if (resultGpsLocation != "false")
                {
                    JObject jo = JObject.Parse(resultGpsLocation);
                    predefined_locations = jo.GetValue("data");
                }
                // Bluetooth bypasses the location check only when all three hold: the feature flag
                // is exactly "1", the checkbox is ticked, and at least one predefined device
                // exists. If any of these fails, the GPS comparison decides instead.
                if (App._UseBluetooth == "1" && bluetoothcheckbox.IsChecked == true && geoAttendanceViewModel.PredefineBluetoothDevices.Count > 0)
                {
                    allow_to_checkin = "anywhere";
                }
                else
                {
                    allow_to_checkin = CheckCurrentLocationWithPredefinedLocations(2, 0);
                }

                // Any non-empty result, including "anywhere", permits check-out. A null or empty
                // result falls through to the "outside zone" warning.
                if (!string.IsNullOrEmpty(allow_to_checkin) || allow_to_checkin == "anywhere")
                {
                    if (App._UseCheckInPhoto && App._UseMobileCheckInOutPhoto)
                    {
                        // A photo is required only when both photo settings are on. Otherwise
                        // strPhotoPath stays null and the upload below goes ahead without a photo.
                        var result = await TakeGPSAttendancePhoto();


                        if (result == null) // User cancel take picture or no camera found on device
                        {
                            // Clearing IsOut before returning lets the user try again after
                            // cancelling the camera.
                            IsOut = false;
                            EventLog("no camera available");
                            return;
                        }
                        else
                        {
                            strPhotoPath = result; // path of the photo taken.
                        }
                    }

                    if (App._UseGPSCheckIn)
                    {
                        AddPinToMap(lat, lng, strPhotoPath); // For Checkin/Out to initial location pin.
                        MoveToRegion(lat, lng, false);
                    }

                    if (App._UseBluetooth == "1" && bluetoothcheckbox.IsChecked == true)
                    {
                        if (geoAttendanceViewModel.PredefineBluetoothDevices.Count > 0)
                        {
                            // Only the first predefined device is sent with the upload, even when
                            // several are configured.
                            matchBluetoothDevice = geoAttendanceViewModel.PredefineBluetoothDevices[0];
                        }
                    }

                    // This local dictionary hides the page's headers field, so the upload sends
                    // only the "currentMenu" entry.
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("currentMenu", "Mobile CheckIn/Out");

                    // The decimal points in the coordinates become dashes, and "shiftid" is
                    // replaced with the selected shift's ID, or "0" when none is selected. For
                    // example, lat 1.35, lng 103.82, shift 7 and zone "Z1" give
                    // "7__log_empID_pressTime_1-35_103-82_OutTime|Z1".
                    string destFileName = "shiftid__log_empID_pressTime_" + lat.ToString().Replace(".", "-") + "_" + lng.ToString().Replace(".", "-") + "_OutTime|" + strCurrentZoneID;
                    destFileName = destFileName.Replace("shiftid", (objSelectedShift == null ? "0" : objSelectedShift.ShiftID.ToString()));
                    // With the in-app camera, the photo path arrives later through
                    // MessagingCenter. This method registers the handler and runs on to its end
                    // without waiting, and the upload happens inside the handler.
                    if (ObveRia.App.isUseInAppCamera && App._UseCheckInPhoto && App._UseMobileCheckInOutPhoto)
                    {
                        // Unsubscribing first ensures only one handler is registered, even if
                        // CheckOut has run before on this page.
                        MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                        MessagingCenter.Subscribe<CameraViewPage, string>(this, "appcamera_photo", async (sender, arg) =>
                        {
                            strPhotoPath = arg;
                            // The image is compressed in place at strPhotoPath before it is
                            // uploaded.
                            await DependencyService.Get<ICompressImage>().CompressImage(strPhotoPath);
                            // The handler removes itself after the first message, so later camera
                            // results are not uploaded again by this check-out.
                            MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                            var result = await HttpGlobalFunction.UploadAttendancePhoto("UploadAttendanceLogPhotoWithEncrypt", strPhotoPath, 0, destFileName, true, headers, matchBluetoothDevice);
                            titleMessage = resmgr.GetString("Check In / Out", ci);
                            // Success is a substring match on the response, so any reply
                            // containing "Success" counts as a completed check-out.
                            if (result.Contains("Success"))
                            {
                                // The local date and time of the successful check-out is stored
                                // under "LastCheckOutDate" using the current culture's string
                                // format.
                                Preferences.Set("LastCheckOutDate", DateTime.Now.ToString());
                                SkipNotification(1);
                                message = resmgr.GetString("OuttimeSuccess", ci);
                                EventLog(message);

                                // Dialog choice: the Acr dialog when _IsSupportXF_Ios is set;
                                // otherwise the Material dialog when _IsSupportXF is set or the
                                // platform is iOS; otherwise the built-in page alert. The same
                                // three-way choice repeats in every branch below.
                                if (App._IsSupportXF_Ios)
                                {
                                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                                {
                                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, confirmingText: "Ok", configuration: App.alertDialogSuccessConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }
                                IsOut = false;
                            }
                            else if (result == "The network connection was lost." || result == "A task was canceled.")
                            {
                                message = resmgr.GetString("ConnectionWeak", ci);
                                EventLog(message);
                                if (App._IsSupportXF_Ios)
                                {
                                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                                {
                                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, confirmingText: "Ok", configuration: App.alertDialogDangerConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }

                                IsOut = false;
                            }
                            else
                            {
                                message = resmgr.GetString("OuttimeFail", ci);
                                EventLog(message);

                                if (App._IsSupportXF_Ios)
                                {
                                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                                {
                                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, confirmingText: "Ok", configuration: App.alertDialogDangerConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }
                            }
                            IsOut = false;
                            // The GPS log list is reloaded after every upload attempt, whether it
                            // succeeded or failed.
                            LoadGpsLogs();
                        }, null);
                    }
                    else
                    {
                        // Without the in-app camera, the upload runs inline. strPhotoPath is
                        // either the photo taken above or null when photos are off.
                        var result = await HttpGlobalFunction.UploadAttendancePhoto("UploadAttendanceLogPhotoWithEncrypt", strPhotoPath, 0, destFileName, true, headers, matchBluetoothDevice);
                        titleMessage = resmgr.GetString("Check In / Out", ci);
                        if (result.Contains("Success"))
                        {
                            // This mirrors the success handling in the camera handler: record the
                            // time, call SkipNotification(1), then show the success dialog.
                            Preferences.Set("LastCheckOutDate", DateTime.Now.ToString());
                            SkipNotification(1);
                            message = resmgr.GetString("OuttimeSuccess", ci);
                            EventLog(message);
                            if (App._IsSupportXF_Ios)
                            {
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, confirmingText: "Ok", configuration: App.alertDialogSuccessConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }
                            IsOut = false;
                        }
                        else if (result == "The network connection was lost." || result == "A task was canceled.")
                        {
                            message = resmgr.GetString("ConnectionWeak", ci);
                            EventLog(message);
                            if (App._IsSupportXF_Ios)
                            {
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, confirmingText: "Ok", configuration: App.alertDialogDangerConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }

                            IsOut = false;
                        }
                        else
                        {
                            message = resmgr.GetString("OuttimeFail", ci);
                            EventLog(message);
                            if (App._IsSupportXF_Ios)
                            {
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, confirmingText: "Ok", configuration: App.alertDialogDangerConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }
                        }
                        IsOut = false;
                        // The reload happens after the dialog has been dismissed, because each
                        // dialog call is awaited.
                        LoadGpsLogs();
                    }
                }
                else
                {
                    // The location check found no match, so nothing is uploaded. The user sees a
                    // warning-style dialog and the event is logged.
                    message = resmgr.GetString("OutPredefinedZone", ci);

                    if (App._IsSupportXF_Ios)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, confirmingText: "Ok", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                    IsOut = false;
                    EventLog(message);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the flow ends here with fixed English texts instead of resource
                // strings. The upload result, if any, is not reported.
                if (App._IsSupportXF_Ios)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Outtime Fail", "Mobile CheckIn/Out", "OK");
                }
                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: "Outtime Fail", title: "Mobile CheckIn/Out", confirmingText: "Ok", configuration: App.alertDialogDangerConfig);
                }
                else
                {
                    await DisplayAlert("Mobile CheckIn/Out", "Outtime Fail", "OK");
                }
                EventLog("Outtime Fail");
            }
            // These resets run on every path that reaches the end, including the catch block. On
            // the in-app camera path, this happens right after the handler is registered, before
            // any photo arrives.
            IsOut = false;
            isMoved = false;
        }
    
    }
}
