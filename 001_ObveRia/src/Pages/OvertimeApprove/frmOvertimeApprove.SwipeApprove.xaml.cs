/*
 * Handles a tap on a swipe-approve action for an overtime request: it finds the matching entry in
 * _overTimeApprove by the tap's parameter, asks for confirmation, and posts an approval to the
 * shared API. The server's "data" code decides the result message and dialog style, and a platform
 * flag check picks which dialog library shows it. A loading overlay stays up from just before the
 * post until the result dialog is closed, or until an exception is caught. After a success or
 * already-approved result, OnAppearing is called again so the page reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using ObveRia.Util;
using System.Linq.Expressions;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApprove : ContentPage
    {
        private async void ApproveCommand_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tapped gesture's command parameter identifies the request, and the entry
                // whose AttendanceRequestIDval equals it supplies every field posted below.
                var item = ((TappedEventArgs)e).Parameter;
                var listitem = _overTimeApprove.Where(c => c.AttendanceRequestIDval == item).FirstOrDefault();
                var save_ot_result = "";
                // The currentMenu header goes with the post request made by HttpPostSharedApi.
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("currentMenu", "OT Approve");
                // When the approve type is "1", a popup page opened with the "GpsApprove" key
                // takes over, and its choice comes back through the "OTApproveType" message
                // instead of DisplayAlert.
                if (App._OtApproveType == "1")
                {
                    ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new SingleorDoubleOT.SingleorDoubleOTPopupPage("GpsApprove", ConfirmMessage));
                    bool firsttimesubscribe = true;
                    MessagingCenter.Subscribe<Pages.OvertimeApprove.SingleorDoubleOT.SingleorDoubleOTPopupPage, object>(this, "OTApproveType", async (sender, arg) =>
                    {
                        if (firsttimesubscribe)
                        {
                        }
                    });
                }
                else
                {
                    ConfirmTitle = resmgr.GetString("Confirmation", ci);
                    Yes = resmgr.GetString("Approve", ci);
                    No = resmgr.GetString("Cancel", ci);
                    ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                    // DisplayAlert returns true only when the Approve button is pressed, so Cancel
                    // leaves the request untouched.
                    if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                    {
                        titleMessage = resmgr.GetString("OvertimeApprove", ci);
                        loadingMessage = resmgr.GetString("Confirming", ci);
                        AterSwipe = true;

                        // The black-masked loading overlay is hidden only after the result dialog
                        // is awaited, or in the catch block.
                        Acr.UserDialogs.UserDialogs.Instance.ShowLoading(loadingMessage, Acr.UserDialogs.MaskType.Black);
                        JObject objpost = new JObject();
                        objpost.Add("IsApprove", 1);
                        objpost.Add("Status", "1");
                        objpost.Add("RequestType", "1");
                        objpost.Add("AttendanceRequestIDval", listitem.AttendanceRequestIDval.ToString());
                        // Only the time-of-day part of each timestamp is sent; a check-in that
                        // parses to 6:30 PM becomes "18:30:00".
                        objpost.Add("ApproveFrom", Convert.ToDateTime(listitem.CheckinTime).TimeOfDay.ToString());
                        objpost.Add("ApproveTo", Convert.ToDateTime(listitem.CheckoutTime).TimeOfDay.ToString());
                        objpost.Add("AttendanceType", listitem.AttendanceType.ToString());
                        objpost.Add("EnrollNumber", listitem.EnrollNumber.ToString());
                        objpost.Add("EmployeeName", listitem.EmployeeName.ToString());
                        objpost.Add("OtLabelID", listitem.OtLabelID.ToString());
                        // A missing reason is sent as an empty string, so the ApproveReason key is
                        // always present.
                        if(listitem.ApproveReason == null)
                        {
                            objpost.Add("ApproveReason", "");
                        }
                        else
                        {
                            objpost.Add("ApproveReason", listitem.ApproveReason.ToString());
                        }
                        JObject root = new JObject();
                        root.Add("objval", objpost);
                        save_ot_result = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveOTApprove", objpost, true, headers);
                        // The response body must be JSON with a "data" property, whose string
                        // value selects the case below.
                        var strot = Newtonsoft.Json.Linq.JObject.Parse(save_ot_result).GetValue("data");
                        var App_alertDialogConfig = App.alertDialogWarningConfig;
                        switch (strot.ToString())
                        {
                            case "0"://บันทึกไม่สำเร็จ
                                message = resmgr.GetString("ApproveFail", ci);
                                App_alertDialogConfig = App.alertDialogDangerConfig;
                                break;
                            case "1"://บันทึกสำเร็จแล้ว
                                message = resmgr.GetString("ApproveSuccess", ci);
                                App_alertDialogConfig = App.alertDialogSuccessConfig;
                                break;
                            case "2"://รายการนี้มีผู้อื่นอนุมัติไปแล้ว  
                                 App_alertDialogConfig = App.alertDialogWarningConfig;
                                message = resmgr.GetString("NotificationMail", ci);
                                break;
                            // Code "3" gets the same message and danger style as code "0".
                            case "3":
                                message = resmgr.GetString("ApproveFail", ci);
                                App_alertDialogConfig = App.alertDialogDangerConfig;
                                break;
                            default:
                                App_alertDialogConfig = App.alertDialogDangerConfig;
                                // Any unrecognised code is shown to the user as it stands, in the
                                // danger style.
                                message = strot.ToString();
                                break;
                        }
                        // Each branch below shows the same message and title through a different
                        // dialog API chosen by the App flags; only the Material dialog uses the
                        // style picked above.
                        if (App._IsSupportXF_Ios)
                        {
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message: message, title: titleMessage, acceptText: "OK");
                        }
                        else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        {
                            await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: App_alertDialogConfig);
                        }
                        else
                        {//Android
                            await DisplayAlert(titleMessage, message, "OK");
                        }



                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        // Codes "1" and "2" both mean the request is no longer pending, so the
                        // list is refreshed; failures keep the current list.
                        if (strot.ToString() == "1" || strot.ToString() == "2")
                        {
                            OnAppearing();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a network error or a response that is not JSON, ends here
                // with the overlay hidden and no message shown.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }
    }
}
