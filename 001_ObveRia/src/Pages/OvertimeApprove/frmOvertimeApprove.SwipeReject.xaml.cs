/*
 * Rejects one overtime request from a swipe gesture on the approval page. After the user confirms,
 * it shows a loading mask, disables the page, wraps the tapped request in a one-item list and
 * posts it with a reject flag to the shared API's SaveMultiOTApprove endpoint. The reply's "data"
 * value picks a localized message and dialog style, which is shown through a dialog library chosen
 * by App flags. The page then reloads through OnAppearing.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Pages.OvertimeApproveDetail;
using ObveRia.Pages.PopUp;
using ObveRia.Resources.Localization;
using ObveRia.Util;
using ObveRia.View.PopUp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApprove : ContentPage
    {
        /// <summary>
        /// The request comes in as the gesture's Parameter. The shared fields titleMessage,
        /// loadingMessage and message are written here and read later in this same call.
        /// </summary>
        public async void SwipedGestureAction(object sender, TappedEventArgs e)
        {
            try
            {
                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Reject", ci);
                No = resmgr.GetString("Cancel", ci);
                ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);
                var confirmed = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);

                if (confirmed)
                {
                    titleMessage = resmgr.GetString("OvertimeReject", ci);
                    loadingMessage = resmgr.GetString("Rejecting", ci);
                    // The shared AterSwipe flag is set once the user confirms and is not reset
                    // anywhere in this method.
                    AterSwipe = true;

                    UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                    // The page stays disabled until one of the restore steps at the end runs.
                    IsEnableWholePage.IsEnabled = false;

                    // If Parameter is not an OvertimeRequest, Overtime is null and the list[0]
                    // access below throws, which lands in the catch block.
                    OvertimeRequest Overtime = e.Parameter as OvertimeRequest;

                    List<OvertimeRequest> list = new List<OvertimeRequest>();
                    list.Add(Overtime);

                    // The request is only raised to 1 when the app-wide type is "1" and its own
                    // ApproveType is still 0. For example, "1" with 0 becomes 1, while "1" with 2
                    // stays 2.
                    if (App._OtApproveType == "1" && list[0].ApproveType == 0)
                    {
                        list[0].ApproveType = 1;
                    }
                    // These clears change the tapped object itself, not a copy, so its images stay
                    // null after the call.
                    list[0].EmployeeImage = null;
                    list[0].EmployeeDefaultImage = null;

                    string strObjList = JsonConvert.SerializeObject(list);

                    Dictionary<string, string> dicTranslateKeyWithService = new Dictionary<string, string>
                    {
                        { "currentMenu", "Overtime Approve"}
                    };

                    // The body has the shape {"data":[request],"IsApprove":2}, and 2 is the value
                    // this reject path sends.
                    JObject _objApproveOTRequest = new JObject();
                    _objApproveOTRequest.Add("data", JToken.Parse(strObjList));
                    _objApproveOTRequest.Add("IsApprove", 2);
                    string strApproveOTRequest = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveMultiOTApprove", _objApproveOTRequest, true, dicTranslateKeyWithService);
                    // If the reply is not a JSON object, Parse throws, the catch runs, and no
                    // result dialog is shown.
                    JToken s = Newtonsoft.Json.Linq.JObject.Parse(strApproveOTRequest).GetValue("data");
                    var alertDialogConfig = App.alertDialogWarningConfig;
                    // "0" and "3" show RejectFail as danger, "1" shows RejectSuccess, and "2"
                    // shows NotificationMail as a warning. Any other value is shown as the raw
                    // text.
                    switch (s.ToString())
                    {
                        case "0":

                            message = resmgr.GetString("RejectFail", ci);
                            alertDialogConfig = App.alertDialogDangerConfig;
                            break;

                        case "1":

                            message = resmgr.GetString("RejectSuccess", ci);
                            alertDialogConfig = App.alertDialogSuccessConfig;
                            break;
                        case "2":

                            alertDialogConfig = App.alertDialogWarningConfig;
                            message = resmgr.GetString("NotificationMail", ci);

                            break;

                        case"3":

                            message = resmgr.GetString("RejectFail", ci);
                            alertDialogConfig = App.alertDialogDangerConfig;
                            break;

                        default:
                            alertDialogConfig = App.alertDialogDangerConfig;
                            message = s.ToString();
                            break;
                    }



                    // alertDialogConfig only affects the Material branch, since the other two
                    // alerts take no style.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message,
                                                                title: titleMessage,
                                                                acknowledgementText: "Ok",
                                                                configuration: alertDialogConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }

                    // For "1" or "2" OnAppearing runs here and again below, so those results
                    // trigger it twice.
                    if (s.ToString() == "1" || s.ToString() == "2")
                    {
                        this.OnAppearing();
                    }

                    this.OnAppearing();

                }
            }
            catch (Exception)
            {
                // The exception is swallowed, so the user sees no error message.
                UserDialogs.Instance.HideLoading();
                IsEnableWholePage.IsEnabled = true;
            }

            // This runs after success, after the catch, and also when the user cancels the
            // confirmation.
            UserDialogs.Instance.HideLoading();
            IsEnableWholePage.IsEnabled = true;
        }
    }
}
