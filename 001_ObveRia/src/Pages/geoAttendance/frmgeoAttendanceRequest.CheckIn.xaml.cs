/*
 * Records a mobile check-in for the geo-attendance page. It refreshes the server's predefined GPS
 * locations and checks that the device may check in here, by zone match or by a detected Bluetooth
 * device. It then takes an attendance photo if one is required, and uploads the log entry and
 * photo under a file name that encodes shift, coordinates and zone. The IsIn field blocks
 * overlapping runs. The shared titleMessage and message fields carry the text for whichever dialog
 * the platform flags select.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using ObveRia.Resources;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Telerik.XamarinForms.BarcodeRenderer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Multilingual;
using ObveRia.Util;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using XF.Material.Forms.UI.Dialogs.Configurations;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Telerik.XamarinForms.Primitives;

using System.Net.Http.Headers;
using Telerik.XamarinForms.Input.PropertyGrid;
using System.Linq;
using ImageCircle.Forms.Plugin.Abstractions;

using Mapsui.Layers;
using Mapsui.Projection;
using Mapsui.Styles;
using ImageCircle.Forms.Plugin;
using Xamarin.CommunityToolkit.Extensions;
using Rg.Plugins.Popup.Extensions;
using ObveRia.Services;
using Telerik.Barcode;
using ObveRia.Models.Local;

namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        async void CheckIn()
        {
            // Re-entrancy guard: a second tap while a check-in is running returns at once. Each
            // exit path sets IsIn back to false so the button works again.
            if (IsIn) return;
            IsIn = true;
            var strPhotoPath = (string)null;
            var matchBluetoothDevice = (BluetoothInfo)null;

            var strPredefinedLocationError = (string)null;

            try
            {
                // Uses the page's headers field. The local headers declared further down hides
                // that field only for the upload calls.
                var resultGpsLocation = await HttpGlobalFunction.HttpPostMobileApi("GpsLocation", "GetAllGPSLocation", null, true, this.headers);
                // When the call returns "false", predefined_locations keeps its previous value,
                // and the zone check below runs against that older list.
                if (resultGpsLocation != "false")
                {
                    JObject jObject = JObject.Parse(resultGpsLocation);
                    predefined_locations = jObject.GetValue("data");
                }

                // With Bluetooth mode on and its checkbox ticked, the GPS zone check is skipped
                // and the "anywhere" marker stands in for its result.
                if (App._UseBluetooth == "1" && bluetoothcheckbox.IsChecked == true)
                    strPredefinedLocationError = "anywhere";
                else
                    strPredefinedLocationError = CheckCurrentLocationWithPredefinedLocations(1, 0);
                // Only an empty string leads to the out-of-zone warning. Any other result,
                // including "anywhere" or null, goes on to the check-in.
                if (strPredefinedLocationError != "" || strPredefinedLocationError == "anywhere")
                {
                    if (App._UseCheckInPhoto && App._UseMobileCheckInOutPhoto)
                    {
                        // The no-camera text is loaded before the photo attempt, so it is ready if
                        // TakeGPSAttendancePhoto returns null.
                        titleMessage = resmgr.GetString("Media", ci);
                        message = resmgr.GetString("NoCamera", ci);


                        strPhotoPath = await TakeGPSAttendancePhoto();
                        if (strPhotoPath == null)
                        {
                            // The same three-way dialog choice recurs throughout. The
                            // _IsSupportXF_Ios flag uses Acr UserDialogs. _IsSupportXF, or iOS
                            // without that flag, uses the Material dialog. Otherwise the page's
                            // own DisplayAlert is used.
                            if (App._IsSupportXF_Ios)
                                await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                            else
                                await DisplayAlert(titleMessage, message, "OK");

                            IsIn = false;
                            EventLog(message);
                            // This early return, like the Bluetooth one below, leaves the method
                            // before the final lines, so isMoved is not reset on these paths.
                            return;
                        }

                    }
                    if (App._UseGPSCheckIn)
                    {
                        // Errors from pinning or moving the map are swallowed, so a map problem
                        // never stops the check-in upload.
                        try
                        {
                            AddPinToMap(lat, lng, strPhotoPath);
                            MoveToRegion(lat, lng, false);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (App._UseBluetooth == "1" && bluetoothcheckbox.IsChecked == true)
                    {
                        // In Bluetooth mode a detected device is required. If none is found, the
                        // method quietly gives up without showing a dialog.
                        if (geoAttendanceViewModel.detectedBLE != null)
                        {
                            matchBluetoothDevice = geoAttendanceViewModel.detectedBLE;
                        }
                        else
                        {
                            IsIn = false;
                            return;
                        }
                    }


                    var headers = new Dictionary<string, string>();
                    headers.Add("currentMenu", "Mobile CheckIn/Out");
                    // Only "shiftid" is substituted afterwards; "empID" and "pressTime" stay as
                    // literal text. For example, with no selected shift, lat 1.5, lng 103.8 and
                    // zone "Z1", the name is "0__log_empID_pressTime_1-5_103-8_Intime|Z1". The
                    // dot-to-dash swap only has an effect under cultures that format doubles with
                    // '.'.
                    var destFileName = "shiftid" + "__log_" + "empID" + "_" + "pressTime" + "_" + lat.ToString().Replace(".", "-") + "_" + lng.ToString().Replace(".", "-")
                        + "_" + "Intime" + "|" + strCurrentZoneID;
                    destFileName = destFileName.Replace("shiftid", (objSelectedShift == null ? "0" : objSelectedShift.ShiftID.ToString()));

                    // With the in-app camera, the upload is deferred until CameraViewPage sends
                    // the "appcamera_photo" message carrying the photo path.
                    if (App.isUseInAppCamera && App._UseCheckInPhoto && App._UseMobileCheckInOutPhoto)
                    {

                        // Removing any earlier subscription first stops repeated check-ins from
                        // stacking handlers, which would upload the same photo more than once.
                        MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                        MessagingCenter.Subscribe<CameraViewPage, string>(this, "appcamera_photo", async (sender, arg) =>
                        {
                            // The path from the camera page replaces any earlier value, and the
                            // image is compressed in place before upload.
                            strPhotoPath = arg;
                            await DependencyService.Get<ICompressImage>().CompressImage(strPhotoPath);

                            // The handler removes itself, so one photo triggers exactly one
                            // upload.
                            MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");

                            var result = await HttpGlobalFunction.UploadAttendancePhoto("UploadAttendanceLogPhotoWithEncrypt", strPhotoPath, 0, destFileName, true, headers, matchBluetoothDevice);

                            titleMessage = resmgr.GetString("Check In / Out", ci);

                            // Success is judged only by the response text containing "Success".
                            // Anything else shows the failure dialog.
                            if (result.Contains("Success"))
                            {
                                //Save Local Device        
                                Xamarin.Essentials.Preferences.Set("LastCheckInDate", DateTime.Now.ToString());
                                SkipNotification(0);

                                message = resmgr.GetString("IntimeSuccess", ci);
                                EventLog(message);
                                if (App._IsSupportXF_Ios)
                                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogSuccessConfig);
                                else
                                    await DisplayAlert(titleMessage, message, "OK");

                                IsIn = false;
                            }
                            else
                            {
                                message = resmgr.GetString("IntimeFail", ci);
                                EventLog(message);
                                if (App._IsSupportXF_Ios)
                                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogDangerConfig);
                                else
                                    await DisplayAlert(titleMessage, message, "OK");

                            }
                            IsIn = false;

                            // The GPS log list is reloaded after both success and failure.
                            LoadGpsLogs();

                        });
                    }
                    else
                    {
                        // Without the in-app camera, the upload happens immediately. strPhotoPath
                        // is still null here when no photo was required.
                        var result = await HttpGlobalFunction.UploadAttendancePhoto("UploadAttendanceLogPhotoWithEncrypt", strPhotoPath, 0, destFileName, true, headers, matchBluetoothDevice);
                        titleMessage = resmgr.GetString("Check In / Out", ci);
                        if (result.Contains("Success"))
                        {
                            //Save Local Device        
                            Xamarin.Essentials.Preferences.Set("LastCheckInDate", DateTime.Now.ToString());
                            SkipNotification(0);

                            message = resmgr.GetString("IntimeSuccess", ci);

                            EventLog(message);
                            if (App._IsSupportXF_Ios)
                                await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogSuccessConfig);
                            else
                                await DisplayAlert(titleMessage, message, "OK");

                            IsIn = false;
                        }
                        else
                        {
                            message = resmgr.GetString("IntimeFail", ci);
                            EventLog(message);

                            if (App._IsSupportXF_Ios)
                                await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogDangerConfig);
                            else
                                await DisplayAlert(titleMessage, message, "OK");
                        }
                        IsIn = false;

                        LoadGpsLogs();
                    }

                }
                else
                {
                    // This branch does not set titleMessage, so the dialog reuses whatever title
                    // the field last held.
                    message = resmgr.GetString("PredefinedZone", ci);

                    if (App._IsSupportXF_Ios)
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                    else
                        await DisplayAlert(titleMessage, message, "OK");

                    IsIn = false;

                    EventLog(message);
                }


            }
            catch (Exception)
            {
                // Any exception in the flow above, including parse or network errors, ends here
                // with fixed English text instead of resource strings.
                if (App._IsSupportXF_Ios)
                    await UserDialogs.Instance.AlertAsync("Intime Fail", "Mobile CheckIn/Out", "OK");
                else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync("Intime Fail", "Mobile CheckIn/Out", "Ok", App.alertDialogDangerConfig);
                else
                    await DisplayAlert("Mobile CheckIn/Out", "Intime Fail", "OK");

                EventLog("Intime Fail");
            }
            IsIn = false;
            // isMoved is cleared only on paths that reach the end of the method.
            isMoved = false;
        }

    }

}
