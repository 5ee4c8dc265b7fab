/*
 * Handles taps on the attendance requests page's segmented status control. Each tab index picks a
 * status filter and highlights its box in blue while setting the other three boxes to white. It
 * then records the status text and a separate filter number, and calls LoadAttendanceRequests to
 * refresh the page.
 */
using System;
using System.Collections.Generic;
using ObveRia.Helpers;
using ObveRia.Models.API;
using ObveRia.Models.Local;
using ObveRia.ServiceHelpers;
using Plugin.Messaging;
using ObveRia.BusyIndicatior;
using ObveRia.CustomCalendar;
using ObveRia.StaticNotificationClasses;
using ObveRia.Pages.LeaveAndRequest.FillLeaveRequest;
using ObveRia.Pages.Request.LeaveRequests;

namespace ObveRia.Pages.Request.AttendanceRequests {
    public partial class frmAttendanceRequests : Xamarin.Forms.ContentPage {
        /// <summary>
        /// This list is static, so one list is shared by every instance of the page rather than
        /// held by any single one.
        /// </summary>
        public static List<AttendanceRequest> GLOBAL_ATTENDANCE_LIST = new List<AttendanceRequest>();
        /// <summary>
        /// e.NewValue is the index of the newly chosen segment. Indexes outside 0 to 3 match no
        /// case, so nothing changes.
        /// </summary>
        private async void SgmntedControl_Tapped(object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<int> e) {
            try {
                switch (e.NewValue) {
                    case 0:
                        //FOR PENDING
                        boxAll.BackgroundColor = Xamarin.Forms.Color.White;
                        // CurrentSegmentedControl does not follow the tab index. Tabs 0, 1, 2 and
                        // 3 store 1, 2, 3 and 0, so Pending is 1 and All is 0.
                        CurrentSegmentedControl = 1;
                        boxPending.BackgroundColor = Xamarin.Forms.Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = Xamarin.Forms.Color.White;
                        boxRejected.BackgroundColor = Xamarin.Forms.Color.White;
                        // In every case, the status text and the colours are set before the reload
                        // call.
                        srgmented_status = "Pending";
                        LoadAttendanceRequests();
                        break;
                    case 1:
                        //FOR APPROVED
                        CurrentSegmentedControl = 2;
                        boxAll.BackgroundColor = Xamarin.Forms.Color.White;
                        boxPending.BackgroundColor = Xamarin.Forms.Color.White;
                        boxApproved.BackgroundColor = Xamarin.Forms.Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = Xamarin.Forms.Color.White;
                        srgmented_status = "Approved";
                        LoadAttendanceRequests();
                        break;
                    case 2:
                        //FOR REJECTED
                        CurrentSegmentedControl = 3;
                        boxAll.BackgroundColor = Xamarin.Forms.Color.White;
                        boxPending.BackgroundColor = Xamarin.Forms.Color.White;
                        boxApproved.BackgroundColor = Xamarin.Forms.Color.White;
                        boxRejected.BackgroundColor = Xamarin.Forms.Color.FromHex("#07A3F2");
                        srgmented_status = "Rejected";
                        LoadAttendanceRequests();
                        break;
                    // All is the last tab, at index 3, yet it is the only case that stores 0 as
                    // the filter number.
                    case 3:
                        //FOR ALL
                        boxAll.BackgroundColor = Xamarin.Forms.Color.FromHex("#07A3F2");
                        boxPending.BackgroundColor = Xamarin.Forms.Color.White;
                        boxApproved.BackgroundColor = Xamarin.Forms.Color.White;
                        boxRejected.BackgroundColor = Xamarin.Forms.Color.White;
                        CurrentSegmentedControl = 0;
                        srgmented_status = "All";
                        LoadAttendanceRequests();
                        break;
                }
            } catch (Exception) {
            }
        }
    }
}
