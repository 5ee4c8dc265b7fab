/*
 * Responds to the segmented control by turning the chosen segment into a leave-status filter,
 * highlighting the matching indicator box and reloading the leave requests. The request and
 * history lists are static fields, so every instance of the page shares them. In each case the
 * handler sets the status string and the CurrentSegmentedControl number before it calls
 * LoadLeaveRequests.
 */
using ObveRia.Models.Local;
using ObveRia.ViewModels.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Request.LeaveRequest
{
    public partial class frmLeaveRequests : ContentPage
    {
        /// <summary>
        /// Being static, this view model is created once and shared by every page instance for the
        /// life of the process.
        /// </summary>
        public static LeaveRequestListPageViewModel _LeaveRequestListModel = new LeaveRequestListPageViewModel();

        public static List<Models.Local.LeaveRequest> GLOBAL_LEAVE_REQUEST_LIST = new List<Models.Local.LeaveRequest>();

        public static List<LeaveHistory> LST_LEAVE_HISTORY = new List<LeaveHistory>();

        public static List<LeaveHistory> LST_LEAVE_HISTORYNEW = new List<LeaveHistory>();

        /// <summary>
        /// Segment indexes do not match the numbers stored in CurrentSegmentedControl: index 0 sets
        /// Pending with 1, index 1 sets Approved with 2, index 2 sets Rejected with 3, and index 3
        /// sets All with 0. Any other index changes nothing.
        /// </summary>
        private async void segControl_SegmentChanged(object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<int> e)
        {            
            try
            {
                // Each case paints its own box in the highlight colour and the other three white,
                // so only one box is highlighted at a time.
                switch (e.NewValue)
                {
                    case 0:
                        boxAll.BackgroundColor = Color.White;                       
                        CurrentSegmentedControl = 1;
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;
                        srgmented_status = "Pending";
                        LoadLeaveRequests();                       
                        break;
                    case 1:
                        CurrentSegmentedControl = 2;
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = Color.White;
                        srgmented_status = "Approved";
                        LoadLeaveRequests();                       
                        break;
                    case 2:
                        CurrentSegmentedControl = 3;
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");
                        CurrentSegmentedControl = 3;
                        srgmented_status = "Rejected";
                        LoadLeaveRequests();
                       
                        break;
                    case 3:
                        boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;
                        CurrentSegmentedControl = 0;
                        srgmented_status = "All";
                        LoadLeaveRequests();                                          
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
