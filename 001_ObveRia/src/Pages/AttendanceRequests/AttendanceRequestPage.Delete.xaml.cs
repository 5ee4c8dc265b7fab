/*
 * Deletes the attendance request open on this page once the user confirms, with the whole page
 * disabled while it runs. App flags and the platform decide which dialog library asks for
 * confirmation and shows the result. On Yes, the request's ID, reason, location and employee ID go
 * to the shared API. The returned "data" value picks a localized message and dialog style, and
 * after the user acknowledges it the page pops back to the navigation root.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using ObveRia.Models;
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.InputControls;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceRequests
{
    public partial class AttendanceRequestPage : ContentPage
    {

        /// <summary>
        /// Being async void, callers cannot await this method. Anything thrown inside the try is
        /// absorbed by the catch below and never reaches the caller.
        /// </summary>
        public async void deleteRequestAsync()
        {
            // Disabled outside the try and re-enabled at the end, so the page comes back on after
            // a cancel, a completed delete or a caught exception.
            attendanceRequestPage.IsEnabled = false;
            try
            {
                deleteIcon.IsEnabled = false;
                message = resmgr.GetString("To Delete", ci);
                titleMessage = resmgr.GetString("DeleteTitle", ci);
                string btnYesLabel = resmgr.GetString("Yes", ci);
                string btnNoLabel = resmgr.GetString("No", ci);

                // Nullable so both dialog paths can share it. Only an explicit true continues
                // below, so a null answer counts as No.
                bool? result;
                // The Material dialog is used when _IsSupportXF is set, or on iOS when
                // _IsSupportXF_Ios is not set. All other cases fall back to the page's own
                // DisplayAlert.
                if (App._IsSupportXF ||
                    (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {
                    result = await MaterialDialog.Instance.ConfirmAsync(message: message,
                                title: titleMessage,
                                confirmingText: btnYesLabel,
                                dismissiveText: btnNoLabel,
                                configuration: App.alertDialogWarningConfig);
                }
                else
                {
                    result = await DisplayAlert(titleMessage, message, btnYesLabel, btnNoLabel);
                }

                if (result == true)
                {
                    loadingMessage = resmgr.GetString("Deleting", ci);
                    titleMessage = resmgr.GetString("Delete AttendanceReq", ci);
                    // The overlay stays up until HideLoading runs after the result alert, or in
                    // the catch.
                    UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                    var apiUrl = "api";
                    var mvcAction = "AttendanceRequest";
                    var mvcActivity = "DeleteAttendanceRequest";

                    var requestModel = new JObject();
                    var headerParam = new Dictionary<string, string>();
                    headerParam.Add("currentMenu", "Attendance Request");
                    requestModel.Add("AttendanceRequestIDval", current_processing_request.AttendanceRequestIDval);
                    requestModel.Add("Reason", txtReason.Text);
                    requestModel.Add("Location", txtLocation.Text);
                    requestModel.Add("RType", 0);
                    requestModel.Add("EmployeeId", AttendanceReqViewModel.employeeID);
                    requestModel.Add("LanguageStatus", App.LanguageStatus);
                    var rs = await HttpGlobalFunction.HttpPostSharedApi(apiUrl, mvcAction, mvcActivity, requestModel, true, headerParam);
                    // If the response has no "data" field, res is null and the ToString below
                    // throws, which lands in the catch.
                    var res = JObject.Parse(rs).GetValue("data");
                    dynamic alertConfig;
                    // The lowercased value is matched as text. For example, "1" gives
                    // DeleteSuccess with the success style, while any unlisted value, such as
                    // server error text, is shown verbatim with the warning style.
                    switch (res.ToString().ToLower())
                    {
                        case "2":
                            message = resmgr.GetString("NotificationMail", ci);
                            alertConfig = App.alertDialogWarningConfig;
                            break;
                        case "1":
                            message = resmgr.GetString("DeleteSuccess", ci);
                            alertConfig = App.alertDialogSuccessConfig;
                            break;
                        case "0":
                            message = resmgr.GetString("DeleteFail", ci);
                            alertConfig = App.alertDialogDangerConfig;
                            break;
                        default:
                            alertConfig = App.alertDialogWarningConfig;
                            message = res.ToString();
                            break;
                    }

                    // This flag is checked first, and this alert does not use the alertConfig
                    // chosen above.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message: message, title: titleMessage, okText: "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message,
                                title: titleMessage,
                                acknowledgementText: "Ok",
                                configuration: alertConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }

                    UserDialogs.Instance.HideLoading();
                    // Reached for every server result, including "0", so the user always leaves
                    // the page after answering Yes.
                    await Shell.Current.Navigation.PopToRootAsync(true);
                }
                // Also reached when the user answers No, which restores the delete icon disabled
                // above.
                deleteIcon.IsEnabled = true;
                saveIcon.IsEnabled = true;
            }
            catch (Exception)
            {
                // Any failure, such as a network or JSON error, only resets the overlay and
                // controls; the user sees no error message.
                UserDialogs.Instance.HideLoading();
                deleteIcon.IsEnabled = true;
                saveIcon.IsEnabled = true;
                attendanceRequestPage.IsEnabled = true;
            }
            attendanceRequestPage.IsEnabled = true;
        }
    }
}
