/*
 * Approves the overtime request held in current_processing_request after the user confirms a
 * localized prompt. It builds a JSON body from the request's times, identity fields, the selected
 * label and the reason text, and posts it to the shared OT approve API. The "data" value in the
 * response picks the result message and dialog style. Only a success or notification result
 * returns the shell to its root page. The loading indicator is shown before the post and hidden on
 * both the normal path and the exception path.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Telerik.XamarinForms.Input.Calendar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApproveDetail : ContentPage
    {
        async void onConfirmBtnClick(object sender, EventArgs e)
        {
            try
            {
                ConfirmTitle =resmgr.GetString("Confirmation",ci);
                Yes = resmgr.GetString ("Approve",ci);
                No = resmgr.GetString ("Cancel",ci);
                ConfirmMessage = resmgr.GetString ("Are you sure you want to approve this request?",ci);
                // DisplayAlert returns true only for the Yes (Approve) button, so Cancel or
                // dismissing the prompt ends the handler without any request.
                bool confirmed = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);

                if (confirmed)
                {
                    OvertimeRequest processedObj = current_processing_request;
                    string jsObj = "";
                    Dictionary<string, string> dicParam = new Dictionary<string, string>();
                    // The currentMenu entry is passed with the post alongside the JSON body.
                    dicParam.Add("currentMenu", "OT Approve");

                    titleMessage = resmgr.GetString ("OvertimeApprove",ci);
                    loadingMessage = resmgr.GetString ("Confirming",ci);
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(loadingMessage);

                    JObject jsonPost = new JObject {
                            { "IsApprove", 1 },
                            { "Status", "1" },
                            { "RequestType", "1" },

                            { "AttendanceRequestIDval", processedObj.AttendanceRequestIDval.ToString() },
                            { "ApproveFrom", Convert.ToDateTime(processedObj.CheckinTime).TimeOfDay.ToString() },
                            { "ApproveTo", Convert.ToDateTime(processedObj.CheckoutTime).TimeOfDay.ToString() },
                            { "AttendanceType", processedObj.AttendanceType.ToString() },
                            { "EnrollNumber", processedObj.EnrollNumber.ToString() },
                            { "EmployeeName", processedObj.EmployeeName.ToString() },

                            { "OtLabelID", LabelPopup.SelectedLabel.LabelId },
                        };
                    // A null reason is sent as an empty string, so ApproveReason is always present
                    // in the body.
                    if(!(txtApproveReason.Text is null))
                        jsonPost.Add("ApproveReason", txtApproveReason.Text);
                    else
                        jsonPost.Add("ApproveReason", "");
                    // ApproveType is added only when the app-wide approve type setting is "1";
                    // otherwise the key is left out of the request.
                    if(App._OtApproveType=="1")
                        jsonPost.Add("ApproveType", approveType);
                    JObject parameterObj = new JObject();
                    parameterObj.Add("objval", jsonPost);
            
                    jsObj = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveOTApprove", jsonPost, true, dicParam);
                    // The outcome is read from the response's "data" field, and its string form
                    // selects the message below.
                    var convertedObj = JObject.Parse(jsObj).GetValue("data");
                    var alertObj = App.alertDialogWarningConfig;
                    // "0" and "3" both show ApproveFail in the danger style, "1" shows
                    // ApproveSuccess, and "2" shows the NotificationMail text as a warning. Any
                    // other value is shown verbatim as the message.
                    switch (convertedObj.ToString())
                    {
                        case "0":
                            message = resmgr.GetString("ApproveFail", ci);
                            alertObj = App.alertDialogDangerConfig;
                            break;

                        case "1":
                            message = resmgr.GetString("ApproveSuccess", ci);
                            alertObj = App.alertDialogSuccessConfig;
                            break;
                        
                        case "2":
                            alertObj = App.alertDialogWarningConfig;
                            message = resmgr.GetString("NotificationMail", ci);
                            break;
                        case "3":
                            message = resmgr.GetString("ApproveFail", ci);
                            alertObj = App.alertDialogDangerConfig;
                            break;
                        default:
                            alertObj = App.alertDialogDangerConfig;
                            message = convertedObj.ToString();
                            break;
                    }
					// The platform flags pick the dialog library. alertObj styles only the
					// Material dialog, and the plain DisplayAlert is the fallback.
					if (App._IsSupportXF_Ios)
					{
						await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
					}
					else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
					{
						await MaterialDialog.Instance.AlertAsync(message: message,
														  title: titleMessage,
														  acknowledgementText: "Ok",
														  configuration: alertObj);
					}
                    else
                        await DisplayAlert(titleMessage, message, "OK");
                    
                    // The loading indicator stays up until the result alert has been dismissed.
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    // Only results "1" and "2" leave the page. After a failure the user stays on
                    // the detail page with their input intact.
                    if (convertedObj.ToString() == "1" || convertedObj.ToString() == "2")
                    {
                        await Shell.Current.Navigation.PopToRootAsync();
                    }
                    convertedObj = null;

                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a response that is not valid JSON, ends here. The
                // indicator is hidden so it does not stay on screen, and no message is shown.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }
    }
}
