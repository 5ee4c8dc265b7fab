/*
 * Approves the leave requests the user has selected in a list, after asking them to confirm. The
 * selected items are serialized into a JSON form and posted to a shared API check. A non-empty
 * returned list opens a confirmation page. An empty list runs the view model's approve command
 * directly. With nothing selected, a warning is shown through one of three dialog libraries chosen
 * by platform flags.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.ViewModels.LeaveApproveViewModel;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataControls;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveApprove : ContentPage
    {
        // Handle selection approve event
        async void BtnSelectionApprove(object sender, EventArgs e)
        {
            try
            {
                // With zero selected items, no request is made and the else branch shows a warning
                // instead.
                if (LeaveSelectedItems.SelectedItems.Count > 0)
                {
                    ConfirmTitle = resmgr.GetString("Confirmation", ci);
                    Yes = resmgr.GetString("Approve", ci);
                    No = resmgr.GetString("Cancel", ci);

                    // The count picks the resource key: one item uses the singular message, and
                    // two or more (for example 3) use the plural one.
                    if (LeaveSelectedItems.SelectedItems.Count == 1)
                    {
                        ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                    }
                    else
                    {
                        ConfirmMessage = resmgr.GetString("Are you sure you want to approve these requests?", ci);
                    }

                    // DisplayAlert returns true only for the accept button, labelled by the
                    // "Approve" resource; cancelling skips the post, but the Android clearing
                    // below still runs.
                    bool answer = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);

                    if (answer)
                    {
                        loadingMessage = resmgr.GetString("Confirming", ci);
                        UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);

                        // prepare List Data
                        for (int i = 0; i < LeaveSelectedItems.SelectedItems.Count; i++)
                        {
                            // EmployeeImage shoud be null, or CheckDeductOn api error
                            LeaveRequest LeaveRequestItem = (LeaveRequest)LeaveSelectedItems.SelectedItems[i];
                            LeaveRequestItem.EmployeeImage = null;
                            LeaveRequestItem.EmployeeDefaultImage = null;
                        }

                        // The whole selection is serialized, so the image fields nulled just above
                        // are sent as null.
                        string ListData = JsonConvert.SerializeObject(LeaveSelectedItems.SelectedItems);
                        JObject FormData = new JObject();
                        Dictionary<string, string> headersDate = new Dictionary<string, string>();
                        // JToken.Parse embeds the list as a JSON array under "data" rather than as
                        // an escaped string.
                        FormData.Add("data", JToken.Parse(ListData));
                        FormData.Add("formName", "LeaveApprove");
                        var response2 = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "CheckDeductOn", FormData, true, headersDate);
                        // The overlay is hidden before the response is checked, so the alert or
                        // the next page is not covered by it.
                        UserDialogs.Instance.HideLoading();

                        // The strings "false", "null" and empty mean no usable result, and then
                        // nothing is approved or opened, and the approval failure is shown.
                        if (response2 != "false" && response2 != "null" && response2 != "")
                        {
                            JObject jsonResultSet2 = new JObject();
                            jsonResultSet2 = JObject.Parse(response2);

                            // The response must hold a "data" key; if it is missing, the indexer
                            // yields null, ToString throws, and the outer catch shows the error.
                            List<LeaveRequest> leaveApproveApp = JsonConvert.DeserializeObject<List<LeaveRequest>>(jsonResultSet2["data"].ToString());

                            // A non-empty list sends both the returned items and the original
                            // selection to the next page; an empty list approves the selection
                            // here without that page.
                            if (leaveApproveApp.Count() != 0)
                            {
                                LeaveApproveViewModel.ApproveStatus = 1;
                                LeaveApproveViewModel.FromSelection = "FromDefault";
                                await Navigation.PushAsync(new frmConfirmOffDayLeaveRequest(leaveApproveApp, LeaveSelectedItems));
                            }
                            else
                            {
                                try
                                {
                                    LeaveApproveViewModel.ApproveStatus = 1;
                                    LeaveApproveViewModel.FromSelection = "FromDefault";
                                    // The command reads the selection from the view model, so it
                                    // must be assigned before Execute is called.
                                    LeaveApproveViewModel.LeaveSelectedItems = LeaveSelectedItems;
                                    // Exceptions thrown by the command are swallowed here, so the
                                    // user sees no alert for them.
                                    LeaveApproveViewModel.SelectionLeaveApproveCommand.Execute(null);
                                }
                                catch (Exception ex)
                                {
                                    // do nothing
                                }
                            }
                        }
                        else
                        {
                            await DisplayAlert(resmgr.GetString("LeaveApprove", ci), resmgr.GetString("ApproveFail", ci), "OK");
                        }
                    }

                    // The selection is cleared on Android only, whether the user approved or
                    // cancelled; the label then reads "0 item selected".
                    if (Device.RuntimePlatform == "Android")
                    {
                        LeaveSelectedItems.SelectedItems.Clear();
                        lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count + " item selected";
                    }
                }
                else
                {
                    T = App.alertDialogWarningConfig;
                    message = resmgr.GetString("SelectItem", ci);
                    titleMessage = resmgr.GetString("LeaveApprove", ci);
                    // _IsSupportXF_Ios is checked first, so it wins even when the next condition
                    // also holds.
                    if(App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        // This call is not awaited, so the method returns without waiting for the
                        // dialog to close.
                        XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: T);
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(message, titleMessage, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported to the user here; the overlay is hidden so the page is
                // not left blocked.
                UserDialogs.Instance.HideLoading();
                // The raw exception message is the alert body, under the localized "LeaveApprove"
                // title.
                UserDialogs.Instance.Alert(ex.Message, resmgr.GetString("LeaveApprove", ci), "OK");
            }
        }
    }
}
