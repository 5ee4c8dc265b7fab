/*
 * Handles taps on rows of the supervisor's daily attendance list by opening a detail page for the
 * tapped entry, and on finalization drops the page's "AttendanceFilters" subscription for the
 * running platform. The list stays disabled while a tap is handled.
 */
using ObveRia.Models.Local;
using ObveRia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using System;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using static Telerik.XamarinForms.DataControls.RadListView;

namespace ObveRia.Pages.Dashboard
{
    public partial class frmDailyAttendanceSupervisorList : ContentPage
    {
        #region Filters
        ~frmDailyAttendanceSupervisorList()
        {
            // The sender type differs by platform and must match the one used when subscribing;
            // other platforms unsubscribe nothing.
            if (Device.RuntimePlatform == "Android")
                Xamarin.Forms.MessagingCenter.Unsubscribe<ObveRia.Pages.FilterforPages.FilterforpagesAndroidcontent, object>(this, "AttendanceFilters");
            else if (Device.RuntimePlatform == "iOS")
                Xamarin.Forms.MessagingCenter.Unsubscribe<ObveRia.Pages.FilterforPages.FilterforPagesIOScontent, object>(this, "AttendanceFilters");
        }
        #endregion

        private async void DailyAttendanceDetail_Tapped(object sender, ItemTapEventArgs e)
        {
            try
            {
                // The finally block re-enables the list, so it recovers after an early return, a
                // caught error or a finished push.
                Daily_Att_List.IsEnabled = false;
                DailyAttendanceSupervisor selectedItem = (DailyAttendanceSupervisor)e.Item;
                if (selectedItem != null)
                {
                    string inDetail = "";
                    string outDetail = "";
                    // An entry with DetailStatus false opens nothing.
                    if (!selectedItem.DetailStatus)
                    {
                        return;
                    }
                    else
                    {
                        // Only punches from the "Mobile" machine pass their detail text; any other
                        // source keeps the empty string.
                        if (selectedItem.InMachineName == "Mobile")
                            inDetail = selectedItem.ActualInDetail;
                        if (selectedItem.OutMachineName == "Mobile")
                            outDetail = selectedItem.ActualOutDetail;
                        await Navigation.PushAsync(new frmgeoDailyAttendanceDetail(selectedItem.val, inDetail, outDetail));
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Daily_Att_List.IsEnabled = true;
            }
        }
    }
}
