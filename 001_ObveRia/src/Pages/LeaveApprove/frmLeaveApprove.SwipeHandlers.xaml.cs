/*
 * Handles the swipe-action buttons, the month date picker and list selection for a leave approval
 * page, passing the actual work to LeaveApproveViewModel. Reject and approve each show a localized
 * confirmation, wrap the tapped request in a one-item list, set ApproveStatus (0 for reject, 1 for
 * approve) and run SwipeLeaveApproveCommand. Approve may first post the request to the
 * CheckDeductOn endpoint and open frmConfirmOffDayLeaveRequest when it returns records. The
 * AfterSwipe flag is set by the swipe handlers and read and cleared by OnSelectionChanged, so a
 * long-press selection change that follows a swipe action does not enter selection mode. Each
 * handler catches and ignores any exception.
 */
using ObveRia.Models;
using ObveRia.Services;
using ObveRia.Util;
using ObveRia.ViewModels;
using ObveRia.ViewModels.LeaveApproveViewModel;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.Common.Data;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Specialized;
using Newtonsoft.Json;
using System.Net.Http;
using Application = Xamarin.Forms.Application;
using ObveRia.Models.Local;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveApprove : ContentPage
    {
        /// <summary>
        /// Shows a localized confirmation, then sends the tapped request for rejection. The event
        /// args must be TappedEventArgs whose Parameter is a LeaveRequest; any other type throws
        /// inside the try and is ignored.
        /// </summary>
        async void rejectButtonClick(object sender, EventArgs e)
        {
            try
            {
                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Reject", ci);
                No = resmgr.GetString("Cancel", ci);
                ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);

                if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                {
                    var model = (LeaveRequest)((TappedEventArgs)e).Parameter;
                    List<LeaveRequest> LeaveRequestSelectedList = new List<LeaveRequest>();
                    LeaveRequestSelectedList.Add(model);
                    // Set before the command runs so the long-press branch of OnSelectionChanged
                    // skips selection mode for the change this swipe causes.
                    AfterSwipe = true;
                    LeaveApproveViewModel.ApproveStatus = 0;
                    LeaveApproveViewModel.LeaveRequestSelectedList = LeaveRequestSelectedList;
                    LeaveApproveViewModel.SwipeLeaveApproveCommand.Execute(null);
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Shows a localized confirmation, then approves the tapped request either directly or
        /// after a CheckDeductOn round trip.
        /// </summary>
        async void approveButtonClick(object sender, EventArgs e)
        {
            try
            {
                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Approve", ci);
                No = resmgr.GetString("Cancel", ci);
                ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);

                if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                {
                    var model = (LeaveRequest)((TappedEventArgs)e).Parameter;

                    // Both images are cleared on the request object itself, before it is
                    // serialized below, so neither is included in the posted JSON.
                    model.EmployeeImage = null;
                    model.EmployeeDefaultImage = null;

                    List<LeaveRequest> LeaveRequestSelectedList = new List<LeaveRequest>();
                    LeaveRequestSelectedList.Add(model);

                    // The server check runs only when the final-approver setting is the string
                    // "True" or the request's IsDisable is "2"; otherwise the request is saved
                    // through the normal path below.
                    if (IsFinalApproverSetting == "True" || model.IsDisable == "2")
                    {
                        var LeaveRequestSelectedListJSOn = JsonConvert.SerializeObject(LeaveRequestSelectedList);
                        var jsonPostObject = new JObject();
                        var headers = new Dictionary<string, string>();

                        // The body has the shape {"data":[request],"formName":"LeaveApprove"}.
                        jsonPostObject.Add("data", JToken.Parse(LeaveRequestSelectedListJSOn));
                        jsonPostObject.Add("formName", "LeaveApprove");

                        var JSOnTryCheckResult = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "CheckDeductOn", jsonPostObject, true , headers);
                        // A reply of "false", "null" or an empty string ends the handler with
                        // nothing saved and no page opened.
                        if (JSOnTryCheckResult != "false" && JSOnTryCheckResult != "null" && JSOnTryCheckResult != "")
                        {
                            JObject response = new JObject();
                            response = JObject.Parse(JSOnTryCheckResult);
                            // The reply's data field is read as a list of requests; an empty list
                            // lets the approval go ahead unchanged.
                            List<LeaveRequest> Leavedetail = JsonConvert.DeserializeObject<List<LeaveRequest>>(response["data"].ToString());
                            if (Leavedetail.Count() == 0)
                            {
                                try
                                {
                                    //successApprove
                                    LeaveApproveViewModel.ApproveStatus = 1;
                                    AfterSwipe = true;
                                    LeaveApproveViewModel.FromSelection = "FromDefault";
                                    LeaveApproveViewModel.LeaveRequestSelectedList = LeaveRequestSelectedList;
                                    LeaveApproveViewModel.SwipeLeaveApproveCommand.Execute(null);
                                }
                                catch (Exception)
                                {

                                }
                            }
                            else
                            {
                                // This list view is never shown; it only carries the selected
                                // request to the confirmation page. AfterSwipe and
                                // LeaveRequestSelectedList are not set on this path.
                                RadListView listView = new RadListView();
                                listView.SelectedItems.AddRange(LeaveRequestSelectedList);
                                LeaveApproveViewModel.ApproveStatus = 1;
                                LeaveApproveViewModel.FromSelection = "FromDefault";
                                await Navigation.PushAsync(new frmConfirmOffDayLeaveRequest(Leavedetail, listView));
                            }
                        }
                    }
                    else //Normal Save 
                    {
                        AfterSwipe = true;
                        LeaveApproveViewModel.ApproveStatus = 1;
                        LeaveApproveViewModel.FromSelection = "FromDefault";
                        LeaveApproveViewModel.LeaveRequestSelectedList = LeaveRequestSelectedList;
                        LeaveApproveViewModel.SwipeLeaveApproveCommand.Execute(null);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reloads the first page of requests for the whole month that holds the picked date.
        /// </summary>
        private void CustomDatePickerView_CustomDateChangeEvent(object senderdate, Xamarin.Forms.DateChangedEventArgs e)
        {
            try
            {
                dateselection = ((DatePicker)senderdate).Date;
                CurrentPageNumber = 1;

                var postObject = new JObject();
                // Any day in April gives a range of 1 April to 30 April, because the last day is
                // the first of the next month minus one day.
                DateTime fromDate = new DateTime(dateselection.Year, dateselection.Month, 1);
                DateTime toDate = fromDate.AddMonths(1).AddDays(-1);

                postObject.Add("FromDate", fromDate);
                postObject.Add("ToDate", toDate);
                postObject.Add("IsInit", true);
                postObject.Add("valCri", "");
                postObject.Add("NormalView", true);
                // Requests row 1 with a page size of 10, and showApproved false limits the result
                // to requests that are not yet approved.
                postObject.Add("Cur_Row", 1);
                postObject.Add("limitRow", 10);
                postObject.Add("showApproved", false);

                var headers = new Dictionary<string, string>
                {
                    { "currentMenu", "Leave Approve" }
                };

                // PostDataObject and Headers must be assigned before LoadItemsCommand runs,
                // because the command is executed with a null parameter.
                LeaveApproveViewModel.PostDataObject = postObject;
                LeaveApproveViewModel.Headers = headers;
                LeaveApproveViewModel.LoadItemsCommand.Execute(null);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Decides whether a selection change in the Pending segment should switch the list into
        /// selection mode; other segments are ignored.
        /// </summary>
        private void OnSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (LeaveApproveViewModel.SegStatus == "Pending")
            {
                try
                {
                    RadListView listview = (RadListView)sender;
                    dynamic tappeditem = null;
                    ListViewLeaveApprove.ItemTapped += new EventHandler<ItemTapEventArgs>((s1, e1) =>
                    {
                        tappeditem = e1.Item;
                    });

                    // A change to an item other than the one captured from ItemTapped counts as a
                    // new selection.
                    if (listview.SelectedItem != tappeditem)
                    {
                        // While a swipe is in progress, the selection is set back to the tapped
                        // item and selection mode is not entered.
                        if (ListViewLeaveApprove.IsSwipingInProgress)
                        {
                            ListViewLeaveApprove.SelectedItem = tappeditem;
                            return;
                        }
                        SelectionItemMode(sender);
                    }
                    else
                    {
                        if (!ListViewLeaveApprove.IsSwipingInProgress)
                        {
                            // Reselecting the same item is acted on only under the long-press
                            // gesture and only when no swipe is running.
                            if (ListViewLeaveApprove.SelectionGesture == SelectionGesture.LongPress)
                            {
                                if (!AfterSwipe)
                                {
                                    SelectionItemMode(sender);
                                }
                                // The flag is cleared after it is checked, so only the first
                                // long-press selection change after a swipe is skipped.
                                AfterSwipe = false;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
