/*
 * Handles the overtime request page's appearance and its status segment control. Both paths reset
 * paging to the first page and then reload the list through LoadOvertimeAttendanceRequests. A
 * segment change also highlights one status box and records the chosen status in srgmented_status
 * and CurrentSegmentedControl before that reload.
 */
using ObveRia.Helpers;
using Plugin.Multilingual;
using System;
using System.Reflection;
using System.Resources;
using ObveRia.Pages.Request.Pay_Claim;
using ObveRia.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using ObveRia.Pages.Popup;

using ObveRia.ViewModel;
using ObveRia.Pages.Request.LeaveApplication;
using ObveRia.Models;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using System.Data;
using Telerik.XamarinForms.DataControlsPrimitives;

namespace ObveRia.Pages.Request.OvertimeRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeRequests : ContentPage
    {
        /// <summary>
        /// Runs each time the page becomes visible, so returning to it always restarts the list at
        /// page 1 rather than continuing from a later page.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                ResourceManager resmgr = new ResourceManager(StringResourceMultilingual.RESOURCEID, typeof(TranslateExtension).GetTypeInfo().Assembly);
                string resourceValue = resmgr.GetString("locale", CrossMultilingual.Current.CurrentCultureInfo);
                this.CurrentPageNumber = 1;

                this.LoadOvertimeAttendanceRequests();
                
            }
            catch (Exception ex)
            {
                // On failure, stops the list's pull-to-refresh animation and the busy indicator so
                // the page does not stay stuck in a loading state.
                this.ListViewOvertimeRequest.EndRefresh(false);
                this.IsBusy.IsRunning = false;
            }
        }

        private async void segControl_ValueChanged(object sender, ValueChangedEventArgs<int> e)
        {
            try
            {
                int selectseg = e.NewValue;

                // The segment index and the stored CurrentSegmentedControl code do not match:
                // index 0 gives Pending with code 1, 1 gives Approved with code 2, 2 gives
                // Rejected with code 3, and 3 gives All with code 0. Any other index changes
                // nothing.
                switch (selectseg)
                {
                    case 0:
                        this.boxAll.BackgroundColor = Color.White;
                        this.CurrentSegmentedControl = 1;

                        // In each case exactly one status box gets the #07A3F2 highlight and the
                        // other three are set to white.
                        this.boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        this.boxApproved.BackgroundColor = Color.White;
                        this.boxRejected.BackgroundColor = Color.White;
                        this.srgmented_status = "Pending";
                        // A new status filter always starts again from the first page of results.
                        this.CurrentPageNumber = 1;
                        this.LoadOvertimeAttendanceRequests();
                        break;
                    case 1:
                        this.CurrentSegmentedControl = 2;

                        this.boxAll.BackgroundColor = Color.White;
                        this.boxPending.BackgroundColor = Color.White;
                        this.boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        this.boxRejected.BackgroundColor = Color.White;
                        this.srgmented_status = "Approved";
                        this.CurrentPageNumber = 1;
                        this.LoadOvertimeAttendanceRequests();
                        break;
                    case 2:
                        this.CurrentSegmentedControl = 3;

                        this.boxAll.BackgroundColor = Color.White;
                        this.boxPending.BackgroundColor = Color.White;
                        this.boxApproved.BackgroundColor = Color.White;
                        this.boxRejected.BackgroundColor = Color.FromHex("#07A3F2");
                        this.srgmented_status = "Rejected";
                        this.CurrentPageNumber = 1;
                        this.LoadOvertimeAttendanceRequests();
                        break;
                    case 3:
                        // All is the last segment (index 3) but is stored as code 0.
                        this.boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        this.boxPending.BackgroundColor = Color.White;
                        this.boxApproved.BackgroundColor = Color.White;
                        this.boxRejected.BackgroundColor = Color.White;
                        this.CurrentSegmentedControl = 0;
                        this.srgmented_status = "All";
                        this.CurrentPageNumber = 1;
                        this.LoadOvertimeAttendanceRequests();
                        break;


                }
            }
            catch(Exception)
            {

            }
        }
    }
}
