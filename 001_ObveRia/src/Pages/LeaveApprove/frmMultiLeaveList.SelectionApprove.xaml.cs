/*
 * Approves the leave requests selected on a multi-select list. After the user confirms, the
 * selection either goes straight to the view model's approve command, or is first posted to a
 * shared API check. In the second case the list of requests the API returns decides the next step:
 * an empty list approves directly, and a non-empty list opens a confirmation page. The
 * ApproveStatus, FromSelection and LeaveSelectedItems properties on LeaveApproveViewModel are set
 * before its command runs, because the command is executed with a null parameter. On Android the
 * selection and its count label are reset once the flow ends without an exception.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmMultiLeaveList : ContentPage
    {
        /// <summary>
        /// This is an async void event handler, so the outer catch is what stops any exception from
        /// escaping it; errors there are dropped silently.
        /// </summary>
        private async void SelectionApproved(object sender, EventArgs e)
        {
            try
            {
                // An empty selection skips the whole approval path and only shows the "SelectItem"
                // warning.
                if (LeaveSelectedItems.SelectedItems.Count() > 0)
                {
                    ConfirmTitle = resmgr.GetString("Confirmation", ci);
                    Yes = resmgr.GetString("Approve", ci);
                    No = resmgr.GetString("Cancel", ci);
                    // Exactly one selected item gets the singular prompt; for example, three
                    // selected items get the plural one.
                    if (LeaveSelectedItems.SelectedItems.Count() == 1)
                    {
                        ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                    }
                    else
                    {
                        ConfirmMessage = resmgr.GetString("Are you sure you want to approve these requests?", ci);
                    }
                    if (await this.DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                    {
                        // Only the first selected item is checked to choose the path: the server
                        // check runs when IsFinalApproverSetting is "True" or that item's
                        // IsDisable is "2", and any other case approves directly.
                        LeaveRequest leaveRequest = ((LeaveRequest)LeaveSelectedItems.SelectedItems[0]);
                        if (IsFinalApproverSetting == "True" || leaveRequest.IsDisable == "2")
                        {
                            message = resmgr.GetString("Confirming", ci);
                            UserDialogs.Instance.ShowLoading(message, MaskType.Black);
                            try
                            {
                                // The image properties are set to null on each selected request
                                // object itself before serialising, so they are sent as null
                                // rather than as image data.
                                for (int i = 0; i < LeaveSelectedItems.SelectedItems.Count(); i++)
                                {
                                    LeaveRequest LeaveReq = ((LeaveRequest)LeaveSelectedItems.SelectedItems[i]);
                                    LeaveReq.EmployeeImage = null;
                                    LeaveReq.EmployeeDefaultImage = null;
                                }

                                string itemJsonSelected = JsonConvert.SerializeObject(LeaveSelectedItems.SelectedItems);
                                JObject postData = new JObject();

                                // Insert the data that we want to send to the API.
                                Dictionary<string, string> httpHead = new Dictionary<string, string>();
                                // The body sent is {"data": [selected requests], "formName":
                                // "LeaveApprove"}.
                                postData.Add("data", JToken.Parse(itemJsonSelected));
                                postData.Add("formName", "LeaveApprove");
                                string result = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "CheckDeductOn", postData, true, httpHead);
                                // These three responses mean the check failed; the user is told
                                // the approval failed and nothing is approved.
                                if (result != "false" && result != "null" && result != "")
                                {
                                    JObject obj = new JObject();
                                    obj = JObject.Parse(result);
                                    // The response must hold a "data" array; if parsing fails, the
                                    // inner catch only hides the loader and gives the user no
                                    // message.
                                    List<ObveRia.Models.Local.LeaveRequest> dataResponse = JsonConvert.DeserializeObject<List<ObveRia.Models.Local.LeaveRequest>>(obj["data"].ToString());
                                    UserDialogs.Instance.HideLoading();
                                    // An empty returned list goes straight to the approve command;
                                    // any returned item sends the user to the confirmation page
                                    // instead.
                                    if (dataResponse.Count() == 0)
                                    {
                                        try
                                        {
                                            LeaveApproveViewModel.ApproveStatus = 1;
                                            LeaveApproveViewModel.FromSelection = "FromMultiLeaveList";
                                            LeaveApproveViewModel.LeaveSelectedItems = LeaveSelectedItems;
                                            LeaveApproveViewModel.SelectionLeaveApproveCommand.Execute(null); //Approve
                                        }
                                        catch (Exception ex)
                                        {
                                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                        }
                                    }
                                    else
                                    {
                                        // In this branch LeaveSelectedItems is not set on the view
                                        // model; the selection is passed to the confirmation page
                                        // along with the returned requests.
                                        LeaveApproveViewModel.ApproveStatus = 1;
                                        LeaveApproveViewModel.FromSelection = "FromMultiLeaveList";
                                        await Navigation.PushAsync(new ObveRia.Pages.LeaveApprove.frmConfirmOffDayLeaveRequest(dataResponse, LeaveSelectedItems));
                                        // Process CofirmOffDayLeaveRequest in Another Class File
                                    }
                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();
                                    titleMessage = resmgr.GetString("LeaveApprove", ci);
                                    await DisplayAlert(titleMessage, resmgr.GetString("ApproveFail", ci), "OK");
                                }
                            }
                            catch (Exception ex)
                            {
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            }
                            // This final hide runs after every branch of the check, including the
                            // catch, so the loader does not stay up on any path.
                            UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                            // This is the same direct approval as the empty-result branch, but
                            // with no server check first.
                            LeaveApproveViewModel.ApproveStatus = 1;
                            LeaveApproveViewModel.FromSelection = "FromMultiLeaveList";
                            LeaveApproveViewModel.LeaveSelectedItems = LeaveSelectedItems;
                            LeaveApproveViewModel.SelectionLeaveApproveCommand.Execute(null);
                        }
                    }
                }
                else
                {
                    T = App.alertDialogWarningConfig;
                    message = resmgr.GetString("SelectItem", ci);
                    titleMessage = resmgr.GetString("LeaveApprove", ci);
                    // The Material dialog is used when App._IsSupportXF is set, or on iOS when
                    // _IsSupportXF_Ios is not set; other cases use the Acr alert.
                    if (App._IsSupportXF || ((Device.RuntimePlatform == "iOS") && (!App._IsSupportXF_Ios)))
                    {
                        // AlertAsync is not awaited, so the handler goes on without waiting for
                        // the user to close the dialog.
                        XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", configuration: T);
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(message, titleMessage, "OK");
                    }
                }



                // Only Android clears the selection here, which sets the count label to "0".
                if (Device.RuntimePlatform == "Android")
                {
                    LeaveSelectedItems.SelectedItems.Clear();
                    lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count().ToString();
                }
            }
            catch (Exception ex)
            {
            }
        }

    }
}
