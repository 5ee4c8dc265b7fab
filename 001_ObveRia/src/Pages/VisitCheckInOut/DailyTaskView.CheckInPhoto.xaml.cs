/*
 * Runs the check-in step of a daily task for one assignment. It may take a visit photo, reads the
 * device position and uploads the photo through HttpGlobalFunction.UploadDailyTaskPhoto under a
 * file name built from the coordinates. It then tells the user the outcome and reloads the visit
 * list in visitviewmodel. It works through shared fields of the DailyTaskView partial class
 * (titleMessage, message, resmgr, ci, lat, lng, IsCheckInOutWithCamera, isMoved) rather than
 * return values. When the in-app camera is used, the upload waits for a one-shot MessagingCenter
 * handler that fires when CameraViewPage sends the photo path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveRia.Pages.geoAttendance;
using ObveRia.Services;
using ObveRia.Util;
using ObveRia.ViewModels;
using Mapsui.Geometries;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {
        /// <summary>
        /// Its effects are the upload, the alerts, the reload of visitviewmodel and resetting
        /// isMoved. The photo step runs before the location step, so a missing photo stops the
        /// check-in before any position is read or any file name is built.
        /// </summary>
        public async System.Threading.Tasks.Task CheckInPhoto(string assignID)
        {
            string destFileName;
            Dictionary<string, string> headers;
            // Stays null when the photo flags are off, and that null is what the immediate upload
            // below receives.
            string strPhotoPath = null;

            try
            {
                // Both flags must be set for a photo to be taken; if either is false no photo is
                // taken and IsCheckInOutWithCamera is cleared.
                if (App._UseCheckInPhoto && App._UseMobileCheckInOutPhoto)
                {
                    // The title and text are loaded before the photo call so the failure alert
                    // below can use them; both are shared fields that later alerts overwrite.
                    titleMessage = resmgr.GetString("Media", ci);
                    message = resmgr.GetString("NoCamera", ci);
                    string filePath = await TakeGPSVisitPhoto();

                    // A null path means no photo was obtained: the user sees the "NoCamera" text
                    // and the method returns at once, skipping location, upload, reload and the
                    // isMoved reset at the end.
                    if (filePath == null)
                    {
                        // display error
                        if (App._IsSupportXF_Ios)
                        {
                            // Every alert picks one of three dialog kinds: Acr.UserDialogs when
                            // _IsSupportXF_Ios is set; otherwise the Material dialog when
                            // _IsSupportXF is set or the platform is iOS (the _IsSupportXF_Ios ==
                            // false test always holds once the first branch is skipped); otherwise
                            // DisplayAlert on the main page. For example, Android with both flags
                            // false falls through to DisplayAlert.
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                            title: titleMessage,
                                            acknowledgementButtonText: "Ok",
                                            configuration: App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                        }
                    
                        return;
                    }
                    else
                    {
                        // This path is used directly by the immediate upload; in in-app camera
                        // mode the handler below replaces it with the path sent by CameraViewPage.
                        strPhotoPath = filePath;
                        IsCheckInOutWithCamera = true;
                    }
                }
                else
                {
                    IsCheckInOutWithCamera = false;
                }

                // With GPS check-in off, nothing is uploaded or reloaded; the method falls through
                // to the isMoved reset, even if a photo was taken.
                if (App._UseGPSCheckIn)
                {
                    // Not awaited; the next line reads the lat and lng fields directly, so the
                    // check uses whatever values they hold once this call returns.
                    ObtainMyLocation();

                    // A zero on either axis counts as no fix. For example, lat 13.75 with lng 0
                    // goes to the "Waiting GPS Signal" branch and nothing is uploaded.
                    if (lat != 0 && lng != 0)
                    {
                        var position = new Position(lat, lng);

                        // Sent with the upload on both paths; the in-app camera handler captures
                        // this same dictionary.
                        headers = new Dictionary<string, string>
                        {
                            {"currentMenu", "Tasks Assign"}
                        };

                        // The file name is built from the coordinates with the "_Intime" suffix,
                        // for example lat 13.75 and lng 100.5 give "13.75_100.5_Intime", with a
                        // dot as the decimal separator whatever the phone's culture.
                        destFileName = lat.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_" + lng.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                                            "_Intime";
                        // The same two photo flags plus isUseInAppCamera select the deferred path;
                        // in every other case the upload runs at once with strPhotoPath.
                        if (App.isUseInAppCamera && App._UseCheckInPhoto && App._UseMobileCheckInOutPhoto)
                        {
                            // Removing any earlier handler first means repeated calls before a
                            // photo arrives leave only one handler for this view, so one photo
                            // triggers one upload.
                            MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                            // The handler runs later, when CameraViewPage sends "appcamera_photo".
                            // By then this method has already returned and reset isMoved, and
                            // exceptions thrown inside the handler do not reach this method's
                            // catch block.
                            MessagingCenter.Subscribe<CameraViewPage, string>(this, "appcamera_photo", async (sender, arg) =>
                            {
                                // The sent path replaces the one from TakeGPSVisitPhoto, and
                                // compression is awaited so it finishes before the upload starts.
                                strPhotoPath = arg;
                                await DependencyService.Get<ICompressImage>().CompressImage(strPhotoPath);

                                // The handler removes itself, so only the first photo message
                                // after this check-in leads to an upload.
                                MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");

                                // destFileName and headers are the values captured when the
                                // handler was registered, so the coordinates are those read before
                                // the camera was used.
                                var result = await HttpGlobalFunction.UploadDailyTaskPhoto("UploadVisitLogPhoto", strPhotoPath, assignID, destFileName, true, headers);

                                titleMessage = resmgr.GetString("Tasks Assign", ci);
                                
                                // The outcome comes from the result text. A case-sensitive
                                // "Success" shows IntimeSuccess. Otherwise a case-insensitive
                                // "network is unreachable" shows ConnectionWeak, and anything else
                                // shows IntimeFail.
                                if (result.Contains("Success"))
                                {
                                    message = resmgr.GetString("IntimeSuccess", ci);
                                    if (App._IsSupportXF_Ios)
                                    {
                                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                                    {
                                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                                            title: titleMessage,
                                                            acknowledgementButtonText: "Ok",
                                                            configuration: App.alertDialogSuccessConfig);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                    }
                                }
                                else
                                {
                                    //Not connected to check in / check out 
                                    if (result.ToLower().Contains("network is unreachable"))
                                    {
                                        message = resmgr.GetString("ConnectionWeak", ci);
                                        if (App._IsSupportXF_Ios)
                                        {
                                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                        }
                                        else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                                        {
                                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                                                title: titleMessage,
                                                                acknowledgementButtonText: "Ok",
                                                                configuration: App.alertDialogDangerConfig);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                        }
                                    }
                                    else
                                    {
                                        message = resmgr.GetString("IntimeFail", ci);
                                        if (App._IsSupportXF_Ios)
                                        {
                                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                        }
                                        else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                                        {
                                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                                                    title: titleMessage,
                                                                    acknowledgementButtonText: "Ok",
                                                                    configuration: App.alertDialogDangerConfig);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                        }
                                    }
                                }
                                // The view model is reset and reloaded whatever the upload
                                // outcome. Row, order and both lists are cleared first so the
                                // reload starts from empty lists.
                                visitviewmodel.currentRow = 0;
                                visitviewmodel.assiOrder = 0;
                                visitviewmodel.VisitList.Clear();
                                visitviewmodel.VisitPinList.Clear();
                                await visitviewmodel.ExecuteLoadVistListCheckInOutCommand();


                            });
                        }else {
                            // Immediate path: strPhotoPath holds the photo from TakeGPSVisitPhoto,
                            // or null when the photo flags are off.
                            var result = await HttpGlobalFunction.UploadDailyTaskPhoto("UploadVisitLogPhoto", strPhotoPath, assignID, destFileName, true, headers);
                        
                            titleMessage = resmgr.GetString("Tasks Assign", ci);
                        
                            // Same text-to-message mapping as in the camera handler: "Success",
                            // then "network is unreachable", then the general failure.
                            if (result.Contains("Success"))
                            {
                                message = resmgr.GetString("IntimeSuccess", ci);
                                if (App._IsSupportXF_Ios)
                                {
                                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                                {
                                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                                        title: titleMessage,
                                                        acknowledgementButtonText: "Ok",
                                                        configuration: App.alertDialogSuccessConfig);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                }
                            }
                            else
                            {
                                //Not connected to check in / check out 
                                if (result.ToLower().Contains("network is unreachable"))
                                {
                                    message = resmgr.GetString("ConnectionWeak", ci);
                                    if (App._IsSupportXF_Ios)
                                    {
                                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                                    {
                                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                                            title: titleMessage,
                                                            acknowledgementButtonText: "Ok",
                                                            configuration: App.alertDialogDangerConfig);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                    }
                                }
                                else
                                {
                                    message = resmgr.GetString("IntimeFail", ci);
                                    if (App._IsSupportXF_Ios)
                                    {
                                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                                    {
                                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                                                title: titleMessage,
                                                                acknowledgementButtonText: "Ok",
                                                                configuration: App.alertDialogDangerConfig);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                                    }
                                }
                            }
                            // Same reset and reload as in the camera handler, run after every
                            // upload result on this path.
                            visitviewmodel.currentRow = 0;
                            visitviewmodel.assiOrder = 0;
                            visitviewmodel.VisitList.Clear();
                            visitviewmodel.VisitPinList.Clear();
                            await visitviewmodel.ExecuteLoadVistListCheckInOutCommand();
                        }
                    }
                    else
                    {
                        // No GPS fix: the user gets a warning only, with no upload and no reload
                        // of the visit list.
                        titleMessage = resmgr.GetString("Tasks Assign", ci);
                        message = resmgr.GetString("Waiting GPS Signal", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            // This condition leaves out the _IsSupportXF_Ios == false test used
                            // elsewhere, but it picks the same dialog because the first branch has
                            // already failed.
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                                title: titleMessage,
                                                acknowledgementButtonText: "Ok",
                                                configuration: App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Catches exceptions from the photo step, location, the immediate upload, the
                // dialogs and the reload. It uses fixed English strings instead of resmgr, and the
                // wording differs between the three dialog kinds.
                if (App._IsSupportXF_Ios)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Intime Fail", "Daily Task CheckIn/Out", "OK");
                }
                else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync("CheckIn/Out Fail", "Visit CheckIn/Out", "Ok",
                                        configuration: App.alertDialogDangerConfig);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Visit CheckIn/Out", "Intime Fail", "OK");
                }
            }

            // Reached after success, failure, no fix, GPS check-in off and the catch block; only
            // the early return after a missing photo skips it.
            isMoved = false; 
        }
    }
}
