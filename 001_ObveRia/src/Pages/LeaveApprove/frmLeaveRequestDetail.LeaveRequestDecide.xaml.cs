/*
 * Sends the approver's decision on the leave request this page shows. Both handlers follow the
 * same path: confirm, build a LeaveRequestDecideModel from the page's leaveRequest field, post it
 * to LeaveRequest/LeaveRequestDecide under a loading dialog, then read the JSON reply. The only
 * value that differs between them is LeaveStatus: 4 for reject and 3 for approve. A reply whose
 * "data" is not null sends "UPDATE" through MessagingCenter and pops the page. A general-error
 * status logs the user out instead.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Pages.LeaveRequests;
using ObveRia.Resources;
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SegmentedControl.FormsPlugin.Abstractions;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveRequestDetail : ContentPage
    {
        async void rejectButtonClick(System.Object sender, System.EventArgs e)
        {
            try
            {
                var answer = false;
                var locationService = DependencyService.Get<ILocationPermission>();

                // Answering "No" leaves answer false, so nothing is sent and the page stays as it
                // is.
                answer = await Shell.Current.DisplayAlert("", "Are you sure you want to continue?", "Yes", "No");

                if (answer)
                {
                    var Leave = new LeaveRequestDecideModel();
                    // The request comes from the leaveRequest field, which the list constructor
                    // sets; val carries the employee id and LeaveRequestIdval the request id.
                    Leave.EmployeeId = leaveRequest.val;
                    Leave.LeaveRequestId = leaveRequest.LeaveRequestIdval;
                    Leave.ApproveDesc = "";
                    // Status 4 is the reject decision; approveButtonClick sends 3 and is otherwise
                    // the same.
                    Leave.LeaveStatus = 4;
                    // ClientIdSetting can hold several comma-separated ids and only the first is
                    // sent, e.g. "12,40" gives 12; text that is not a number throws here.
                    Leave.ClientId = Convert.ToInt32(Settings.ClientIdSetting.Split(',')[0]);
                    Leave.CurrentModule = 1;

                    Leave.LocationX = "";
                    Leave.LocationY = "";

                    // The dialog is shown before the inner try, so its finally hides it on every
                    // path, including the early return after logout.
                    UserDialogs.Instance.ShowLoading(AppResources.SendingLeaveRequest);
                    var resultMsg = "";
                    try
                    {
                        var result = await GlobalFunction.HttpPostApi("api", "LeaveRequest", "LeaveRequestDecide", Leave, true);

                        // The GeneralError code ends the session through GlobalFunction.Logout;
                        // the return skips the reply handling, but the finally still runs.
                        if ((int)result.StatusCode == Constants.StatusCode.GeneralError)
                        {
                            await GlobalFunction.Logout(AppResources.NotifyUpate);

                            return;
                        }

                        if (result.IsSuccessStatusCode)
                        {
                            var resultJson = await result.Content.ReadAsStringAsync();

                            // The body must be a JSON object with "message" and "data" keys; an
                            // empty message shows no alert.
                            var resultMessage = JObject.Parse(resultJson)["message"].ToString();
                            if (resultMessage != "")
                                await Shell.Current.DisplayAlert("", resultMessage, "Ok");

                            // A JSON null in "data" turns into the text "null", so a reply without
                            // data leaves the page open with no "UPDATE" sent.
                            if (JObject.Parse(resultJson)["data"].ToString() != "null")
                            {
                                // The message is sent before the pop, with this page as sender.
                                MessagingCenter.Send(this, "UPDATE");

                                await Shell.Current.Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            // The status enum's name is shown, e.g. a 400 reply reads "Error:
                            // BadRequest".
                            resultMsg = "Error: " + result.StatusCode;
                            await Shell.Current.DisplayAlert("", resultMsg, "Ok");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the post or the JSON parsing ends here, shown after
                        // the WeakOrNoInternet text.
                        resultMsg = "Error1: " + ex.Message;
                        await Shell.Current.DisplayAlert("", AppResources.WeakOrNoInternet + " " + resultMsg, "Ok");
                    }
                    finally { 
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Same flow as rejectButtonClick, but it sends LeaveStatus 3 and has no outer try around
        /// the confirmation and model building.
        /// </summary>
        async void approveButtonClick(System.Object sender, System.EventArgs e)
        {

                var answer = false;
                var locationService = DependencyService.Get<ILocationPermission>();

                answer = await Shell.Current.DisplayAlert("", "Are you sure you want to continue?", "Yes", "No");

            if (answer)
            {
                var Leave = new LeaveRequestDecideModel();
                Leave.EmployeeId = leaveRequest.val;
                Leave.LeaveRequestId = leaveRequest.LeaveRequestIdval;
                Leave.ApproveDesc = "";
                Leave.LeaveStatus = 3;
                Leave.ClientId = Convert.ToInt32(Settings.ClientIdSetting.Split(',')[0]);
                Leave.CurrentModule = 1;

                Leave.LocationX = "";
                Leave.LocationY = "";

                UserDialogs.Instance.ShowLoading(AppResources.SendingLeaveRequest);
                var resultMsg = "";
                try
                {
                    var result = await GlobalFunction.HttpPostApi("api", "LeaveRequest", "LeaveRequestDecide", Leave, true);

                    if ((int)result.StatusCode == Constants.StatusCode.GeneralError)
                    {
                        await GlobalFunction.Logout(AppResources.NotifyUpate);

                        return;
                    }

                    if (result.IsSuccessStatusCode)
                    {
                        var resultJson = await result.Content.ReadAsStringAsync();

                        var resultMessage = JObject.Parse(resultJson)["message"].ToString();
                        if (resultMessage != "")
                            await Shell.Current.DisplayAlert("", resultMessage, "Ok");

                        if (JObject.Parse(resultJson)["data"].ToString() != "null")
                        {
                            MessagingCenter.Send(this, "UPDATE");

                            await Shell.Current.Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        resultMsg = "Error: " + result.StatusCode;
                        await Shell.Current.DisplayAlert("", resultMsg, "Ok");
                    }
                }
                catch (Exception ex)
                {
                    resultMsg = "Error1: " + ex.Message;
                    await Shell.Current.DisplayAlert("", AppResources.WeakOrNoInternet + " " + resultMsg, "Ok");
                }
                finally {
                    UserDialogs.Instance.HideLoading();
                }
            }
        }
    }
}
