/*
 * Runs a visit check-out for one task assignment and reports the outcome in an alert. It stops if
 * a mock location is detected or if a required photo cannot be taken. Otherwise it reads the GPS
 * position, uploads the photo with the coordinates built into the destination file name, and
 * reloads the visit list. Every alert picks its dialog the same way: UserDialogs when
 * _IsSupportXF_Ios is set, MaterialDialog when _IsSupportXF is set or the platform is iOS, and
 * DisplayAlert on the main page otherwise. The method works through shared members (titleMessage,
 * message, lat, lng, visitviewmodel, isMoved, IsCheckInOutWithCamera) rather than local state.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.LocalNotification;
using Plugin.Media.Abstractions;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {
        /// <summary>
        /// The task finishes when the alert is dismissed, except on the in-app camera path, where
        /// the upload and its alert run later in a MessagingCenter handler.
        /// </summary>
        public async Task CheckOutInPhoto(String assignID)
        {
            // Holds the photo path for the upload and stays null when photo check-out is disabled.
            string strPhotoPath = null;

            // Any exception thrown inside this block ends in a fixed English "Outtime Fail" alert
            // instead of the localized one.
            try
            {
                // Check-out goes ahead only when no mock location is detected. Otherwise the
                // "MockCheckOut" message is shown and nothing is sent.
                if (await Util.GeoLocation.CheckMockLocation.checkMockAsync())
                {
                    // Sets the shared title and message fields before the dialog branch reads
                    // them.
                    titleMessage = resmgr.GetString("Tasks Assign", ci);
                    message = resmgr.GetString("MockCheckOut", ci);

                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if(App._IsSupportXF|| (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) ){
                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, okButtonText: "Ok", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                    }
                    // This return is inside the try, so isMoved at the end is not reset on this
                    // path.
                    return;
                }
                // A photo is required only when both photo flags are on; turning either off skips
                // the camera and records a check-out without a camera.
                if (App._UseCheckInPhoto && App._UseMobileCheckInOutPhoto)
                {
                    titleMessage = resmgr.GetString("Media", ci);
                    // The message is loaded before the photo attempt, so it is ready if
                    // TakeGPSVisitPhoto returns null.
                    message = resmgr.GetString("NoCamera", ci);

                    var result = await TakeGPSVisitPhoto();

                    // A null result means no photo was obtained, so the check-out is abandoned;
                    // like the mock-location return, this skips the isMoved reset.
                    if (result==null)
                    {
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) )
                        {
                            await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, okButtonText: "Ok", configuration: App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                        }
                        return;
                    }
                    strPhotoPath = result;
                    // Marks that this check-out came with a camera photo.
                    IsCheckInOutWithCamera = true;
                }
                else
                {
                    IsCheckInOutWithCamera = false;
                }

                // With GPS check-in off, nothing is uploaded and no alert appears; control falls
                // through to the isMoved reset.
                if (App._UseGPSCheckIn)
                {
                    // lat and lng are read as soon as this call returns, so the check below sees
                    // whatever values it has set by then.
                    ObtainMyLocation();
                    //i only execute intime and outtime when the user is on the geolocation
                    if (lat != 0 && lng != 0)
                    {
                        Position pos = new Position(lat, lng);

                        Dictionary<string, string> headers = new Dictionary<string, string>();
                        // The upload call receives this header, naming the menu the request comes
                        // from.
                        headers.Add("currentMenu", "Tasks Assign");
                        // Invariant culture keeps a dot as the decimal separator: lat 3.139 and
                        // lng 101.6869 give "3.139_101.6869_Outtime" on any device culture, where
                        // a German culture would otherwise produce "3,139".
                        String destFileName = lat.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_" + lng.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_Outtime";


                        //if use inapp camera
                        if (App.isUseInAppCamera && App._UseCheckInPhoto && App._UseMobileCheckInOutPhoto)
                        {
                            // Removing any earlier subscription first keeps repeated check-out
                            // taps from stacking handlers that would each upload the same photo.
                            MessagingCenter.Unsubscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo");
                            // The handler runs only when CameraViewPage sends "appcamera_photo"
                            // with a file path. By then this method has returned and isMoved is
                            // already reset, and the outer catch no longer covers exceptions
                            // raised here.
                            MessagingCenter.Subscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo",
                                 async (sender, arg) =>
                                 {

                                     // The in-app camera path replaces any path that
                                     // TakeGPSVisitPhoto returned earlier.
                                     strPhotoPath = arg;
                                     // The image is compressed at its path before upload, so the
                                     // upload reads the compressed file.
                                     await DependencyService.Get<ObveRia.Services.ICompressImage>().CompressImage(strPhotoPath);
                                     // Unsubscribing after the first message means each check-out
                                     // uploads only one photo.
                                     MessagingCenter.Unsubscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo");

                                     String result = await Util.HttpGlobalFunction.UploadDailyTaskPhoto("UploadVisitLogPhoto", strPhotoPath, assignID, destFileName, true, headers, null);


                                titleMessage = resmgr.GetString("Tasks Assign", ci);

                                // Checks run in order: the case-sensitive "Success" text first,
                                // then "network is unreachable" in any case, and anything else
                                // counts as failure.
                                if (result.Contains("Success"))
                                {
                                    message = resmgr.GetString("OuttimeSuccess", ci);

                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if(App._IsSupportXF|| (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) )
                                    {
                                        // The success dialog uses the success style; the two
                                        // failure branches below use the danger style.
                                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, okButtonText: "Ok", configuration: App.alertDialogSuccessConfig);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                    }
                                }
                                else if (result.ToLower().Contains("network is unreachable"))
                                {
                                    message = resmgr.GetString("ConnectionWeak", ci);

                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if(App._IsSupportXF|| (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) )
                                    {
                                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, okButtonText: "Ok", configuration: App.alertDialogDangerConfig);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                    }

                                }
                                else
                                {

                                    message = resmgr.GetString("OuttimeFail", ci);

                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if(App._IsSupportXF|| (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) )
                                    {
                                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, okButtonText: "Ok", configuration: App.alertDialogDangerConfig);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                    }

                                }

                                // Paging counters and both lists are reset before the reload, so
                                // the list and map pins are rebuilt from the start with the
                                // updated visit status.
                                visitviewmodel.currentRow = 0;
                                visitviewmodel.assiOrder = 0;
                                visitviewmodel.VisitList.Clear();
                                visitviewmodel.VisitPinList.Clear();
                                // The reload runs after the user dismisses the alert, whatever the
                                // upload result.
                                await visitviewmodel.ExecuteLoadVistListCheckInOutCommand();
                            }, null);
                        }
                        else
                        {
                            // Without the in-app camera, the upload runs at once using the photo
                            // from TakeGPSVisitPhoto, or a null path when photos are disabled.
                            String result = await Util.HttpGlobalFunction.UploadDailyTaskPhoto("UploadVisitLogPhoto", strPhotoPath, Convert.ToString(assignID), destFileName, true, headers, null);


                            titleMessage = resmgr.GetString("Tasks Assign", ci);

                            // Classifies the result in the same order as the in-app camera
                            // handler: success first, then unreachable network, then failure.
                            if (result.Contains("Success"))
                            {
                                message = resmgr.GetString("OuttimeSuccess", ci);

                                if (App._IsSupportXF_Ios)
                                {
                                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                {
                                    await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, okButtonText: "Ok", configuration: App.alertDialogSuccessConfig);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                }  
                            }
                            else if (result.ToLower().Contains("network is unreachable"))
                            {
                                message = resmgr.GetString("ConnectionWeak", ci);

                                if (App._IsSupportXF_Ios)
                                {
                                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if(App._IsSupportXF|| (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) )
                                {
                                    await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, okButtonText: "Ok", configuration: App.alertDialogDangerConfig);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                }
                            }
                            else
                            {

                                message = resmgr.GetString("OuttimeFail", ci);

                                if (App._IsSupportXF_Ios)
                                {
                                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if(App._IsSupportXF|| (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) )
                                {
                                    await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, okButtonText: "Ok", configuration: App.alertDialogDangerConfig);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                }

                            }

                            // Same reset and reload as in the camera handler, so both paths leave
                            // the visit list in the same state.
                            visitviewmodel.currentRow = 0;
                            visitviewmodel.assiOrder = 0;
                            visitviewmodel.VisitList.Clear();
                            visitviewmodel.VisitPinList.Clear();
                            await visitviewmodel.ExecuteLoadVistListCheckInOutCommand();
                        }
                    }
                    else
                    {
                        // Local variables are used here, so the shared titleMessage and message
                        // fields keep their earlier values.
                        string gpsTitle = resmgr.GetString("Tasks Assign", ci);
                        string gpsMessage = resmgr.GetString("Waiting GPS Signal", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(gpsMessage, gpsTitle, "OK");
                        }
                        else if(App._IsSupportXF|| Device.RuntimePlatform == "iOS" )
                        {
                            await MaterialDialog.Instance.AlertAsync(message: gpsMessage, title: gpsTitle, okButtonText: "Ok", configuration: App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(gpsTitle, gpsMessage, "OK");
                        }
                    }
                }
            }
            catch (Exception eaw)
            {
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync("Outtime Fail", "Visit CheckIn/Out", "OK");
                }
                else if(App._IsSupportXF|| (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) )
                {
                    await MaterialDialog.Instance.AlertAsync(message: "Outtime Fail", title: "Visit CheckIn/Out", okButtonText: "Ok", configuration: App.alertDialogDangerConfig);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Visit CheckIn/Out", "Outtime Fail", "OK");
                }
            }

            // Runs after a completed or failed attempt and after the GPS wait alert, but not after
            // the two early returns above.
            isMoved = false;
        }

    }

}
