/*
 * Handles the attendance-approval list page's user events: rejecting a request, opening a
 * request's detail, changing the month, switching the status segment, and leaving or toggling
 * multi-select. Each handler that reloads data first sets properties on AttendanceApproveViewModel
 * and then runs one of its commands, because those commands read what was just set. The list's
 * SelectionGesture works as a mode flag. Hold means normal browsing, where a tap opens the detail
 * page. Tap means multi-select, where the cancel and select-all handlers act. AfterCancel is
 * shared between the cancel and select-all handlers so that select-all skips one label update
 * right after a cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using ObveRia.ViewModels.AttendanceApproveViewModel;
using Newtonsoft.Json.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Models.Local;
namespace ObveRia.Pages.AttendanceApprove
{
    public partial class frmAttendanceApprove : ContentPage
    {
        /// <summary>
        /// Asks for confirmation with localized title, message and button texts; nothing changes
        /// unless the user picks the Reject button.
        /// </summary>
        async void RejectEvent(object sender, EventArgs e)
        {
            ConfirmTitle = resmgr.GetString("Confirmation", ci);
            Yes = resmgr.GetString("Reject", ci);
            No = resmgr.GetString("Cancel", ci);
            ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);
            var res = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);
            if (res == true)
            {
                // Reads the swiped request from the tap gesture's parameter, so the gesture must
                // pass the AttendanceRequest itself.
                AttendanceRequest objSwipe = (AttendanceRequest)((TappedEventArgs)e).Parameter;
                AttendanceApproveViewModel.AttendanceRequestSelected = objSwipe;
                // This reject path reuses the approve-button command, telling it apart only by
                // status 2 and the selected request set just above.
                AttendanceApproveViewModel.ApproveStatus = 2;
                // AfterSwipe records that the command was started from a swipe action rather than
                // from the multi-select buttons.
                AfterSwipe = true;
                AttendanceApproveViewModel.LoadItemsCommandApproveButtonClick.Execute(null);
            }
        }

        /// <summary>
        /// Acts only in Hold mode, so taps made while multi-selecting do not open the detail page.
        /// </summary>
        async void AttendanceRequestListItemTabbed(object sender, ItemTapEventArgs e)
        {
            if (ListViewAttendanceRequest.SelectionGesture == SelectionGesture.Hold)
            {
                try
                {
                    AttendanceRequest objAttendanceApprove = (AttendanceRequest)e.Item;

                    if (objAttendanceApprove != null)
                    {
                        // The subscription is made after the push completes. The JObject sent back
                        // under "Changed_Attendance_Object" is kept in objAttendanceApprove_Detail
                        // for this page to use later.
                        await Navigation.PushAsync(new AttendanceApproveDetailPage(objAttendanceApprove, objAttendanceApprove.EmployeeName));
                        //Subscribe to message from detail page after user updating status
                        MessagingCenter.Subscribe<AttendanceApproveDetailPage, JObject>(this, "Changed_Attendance_Object", (objSender, arg) =>
                        {
                            objAttendanceApprove_Detail = arg;
                        });
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Reloads the list for the whole calendar month of the picked date, starting again from
        /// the first page.
        /// </summary>
        async void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            dateselection = ((Xamarin.Forms.DatePicker)senderdate).Date;
            CurrentPageNumber = 1;
            JObject objAttendanceApproveList = new JObject();
            var firstdayOfMonth = new DateTime(((Xamarin.Forms.DatePicker)senderdate).Date.Year, ((Xamarin.Forms.DatePicker)senderdate).Date.Month, 1);
            // The last day is the first of the next month minus one day, so a date in a 30-day
            // month gives day 1 through day 30, and February gives its 28th or 29th.
            var lastDayOfMonth = firstdayOfMonth.AddMonths(1).AddDays(-1);
            try
            {
                objAttendanceApproveList.Add("FromDate", firstdayOfMonth);
                objAttendanceApproveList.Add("ToDate", lastDayOfMonth);
                objAttendanceApproveList.Add("IsInit", true);
                objAttendanceApproveList.Add("valCri", "");
                objAttendanceApproveList.Add("NormalView", true);
                // Cur_Row 1 with limitRow 10 asks for the first ten rows, matching the page number
                // reset to 1 above.
                objAttendanceApproveList.Add("Cur_Row", 1);
                objAttendanceApproveList.Add("limitRow", 10);
                // showApproved false and an empty valCri are sent on every month change, whatever
                // filter was in use before.
                objAttendanceApproveList.Add("showApproved", false);

                var objHeader = new Dictionary<string, string>()
                {
                    {"currentMenu","Attendance Approve" }
                };

                // PostDataObject, Headers and IsFirstTimeFunction must be set before
                // LoadItemsCommand runs, since the command builds its request from them.
                AttendanceApproveViewModel.PostDataObject = objAttendanceApproveList;
                AttendanceApproveViewModel.Headers = objHeader;
                AttendanceApproveViewModel.IsFirstTimeFunction = false;
                AttendanceApproveViewModel.LoadItemsCommand.Execute(null);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Highlights one of four boxes by segment position, blue for the chosen one and white for
        /// the rest, then reloads with the matching SegStatus. Position 0 gives Pending, 1
        /// Approved, 2 Rejected and 3 All; any other value changes nothing.
        /// </summary>
        void OnClickSegmentedControl(object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<int> e)
        {
            try
            {
                switch (e.NewValue)
                {
                    case 0:
                        boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;
                        AttendanceApproveViewModel.SegStatus = "Pending";
                        AttendanceApproveViewModel.LoadItemsCommand.Execute(null);
                        break;

                    case 1:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;
                        AttendanceApproveViewModel.SegStatus = "Approved";
                        AttendanceApproveViewModel.LoadItemsCommand.Execute(null);
                        break;

                    case 2:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = Color.White;
                        AttendanceApproveViewModel.SegStatus = "Rejected";
                        AttendanceApproveViewModel.LoadItemsCommand.Execute(null);
                        break;
                    case 3:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");
                        AttendanceApproveViewModel.SegStatus = "All";
                        AttendanceApproveViewModel.LoadItemsCommand.Execute(null);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Leaves multi-select mode, but only if the list is in it. It empties the selection,
        /// returns the list to Hold and single selection, and swaps the approve/reject bar back for
        /// the date picker and segments.
        /// </summary>
        void SelectionCancelTapped(object sender, EventArgs e)
        {
            if (ListViewAttendanceRequest.SelectionGesture == SelectionGesture.Tap)
            {
                ImgSelectAll.Source = "SelectionAllGray.png";
                // AfterCancel makes the next select-all skip its label update once;
                // SelectionAllTapped clears it again.
                AfterCancel = true;
                // isSelectionCancel is true only while the selection is cleared and the mode is
                // switched, and is reset to false before the handler returns.
                isSelectionCancel = true;
                AttendanceSelectedItems.SelectedItems.Clear();

                // The selection was just cleared, so this always shows "0 item selected".
                lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " item selected";
                ListViewAttendanceRequest.SelectionGesture = SelectionGesture.Hold;
                StkAttendanceSelection.IsVisible = false;
                StkDatePicker.IsVisible = true;
                segContainer.IsVisible = true;
                StkApproveAndRejectButton.IsVisible = false;
                ListViewAttendanceRequest.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
                isSelectionCancel = false;
                FirstTime = 1;
            }
        }
        /// <summary>
        /// Works as a toggle in multi-select mode. If every item in AttendanceApproveSource is
        /// already selected it clears them all; otherwise it selects them all. The label uses
        /// "item" for counts 0 and 1 and "items" for larger counts.
        /// </summary>
        void SelectionAllTapped(object sender, EventArgs e)
        {
            if (AttendanceSelectedItems.SelectedItems.Count() == AttendanceApproveSource.Count() && ListViewAttendanceRequest.SelectionGesture == SelectionGesture.Tap)
            {
                //CheckAll/UnCheckall
                AttendanceSelectedItems.SelectedItems.Clear();
                ImgSelectAll.Source = "SelectionAllGray.png";
                // Right after the clear the count is 0, so the singular wording is the branch
                // taken here.
                if (AttendanceSelectedItems.SelectedItems.Count().ToString() == "0" || AttendanceSelectedItems.SelectedItems.Count().ToString() == "1")
                {
                    lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " item selected";
                }
                else
                {
                    lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " items selected";
                }

            }
            else
            {
                // An empty list, or Hold mode, leaves the selection untouched.
                if ((AttendanceApproveSource.Count() > 0 && ListViewAttendanceRequest.SelectionGesture == SelectionGesture.Tap))
                {
                    // Clearing first keeps an item from being added twice when some were already
                    // selected.
                    AttendanceSelectedItems.SelectedItems.Clear();
                    foreach (var item in AttendanceApproveSource)
                    {
                        AttendanceSelectedItems.SelectedItems.Add(item);
                    }
                    // Right after a cancel the label is left as the cancel set it, for this one
                    // call only.
                    if (AfterCancel == false)
                    {
                        if (AttendanceSelectedItems.SelectedItems.Count().ToString() == "0" || AttendanceSelectedItems.SelectedItems.Count().ToString() == "1")
                        {
                            lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " item selected";
                        }
                        else
                        {
                            lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " items selected";
                        }

                    }
                    AfterCancel = false;
                    // The blue icon marks the all-selected state; the clearing branch above
                    // switches it back to gray.
                    ImgSelectAll.Source = "SelectionAllBlue.png";
                }
            }
        }

    }
}
