/*
 * Shows a list of leave requests. The constructor clears the shared date filter, starts the
 * spinner and subscribes a one-time Appearing handler. That handler awaits GetData, unsubscribes
 * and hides the spinner. Load-on-demand calls GetData only while currentPageForFiltered is 1.
 * Tapping an item opens the offline, detail or unauthorized page, chosen by connectivity and the
 * view permission.
 */
using ObveRia.DAL;
using ObveRia.Helpers;
using ObveRia.Services.Data;
using System;
using Acr.UserDialogs;
using ObveRia.Custom_Renderer;
using ObveRia.Effects;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace ObveRia.Pages.LeaveRequests
{
    public partial class frm_LeaveRequest : ContentPage
    {
        LeaveRequestService LeaveRequestService = new LeaveRequestService();
        LeaveRequestStatusService LeaveRequestStatusService = new LeaveRequestStatusService();
        ZohoBooksHRMDBContext context = new ZohoBooksHRMDBContext();

        public frm_LeaveRequest()
        {
            InitializeComponent();
            // Both filter bounds go back to default, so a new page starts with no date range kept
            // from earlier use.
            Global.dateFilterSelStart = default;
            Global.dateFilterSelEnd = default;

            this.Appearing += Frm_LeaveRequest_AppearingTask;

            this.ActivityIndicatorViewInPageContent.IsVisible = true;
            this.ActivityIndicatorViewInPageContent.IsRunning = true;
            lblTitle.Text = i18n.LeaveRequestPageTitle;
        }

        private async void Frm_LeaveRequest_AppearingTask(object sender, EventArgs e)
        {
            Global.IsNewListMessage = false;
            await GetData();
            // Removing the handler after the first load means later returns to this page do not
            // fetch the data again.
            this.Appearing -= Frm_LeaveRequest_AppearingTask;
            this.ActivityIndicatorViewInPageContent.IsVisible = false;
            this.ActivityIndicatorViewInPageContent.IsRunning = false;
        }

        private void ListView_LoadOnDemand(object sender, EventArgs e)
        {
            // The loading dialog is skipped on UWP, and the same platform check guards HideLoading
            // below so show and hide stay paired.
            if (Device.RuntimePlatform != Device.UWP)
                UserDialogs.Instance.ShowLoading();

            if (currentPageForFiltered == 1)
                GetData(null, 1);
            else
            {
                if (Device.RuntimePlatform != Device.UWP)
                    UserDialogs.Instance.HideLoading();
            }
        }

        private async void ListViewLeaveRequest_ItemTapped(object sender, ItemTapEventArgs e)
        {
            var selectEmployeeItem = e.ItemData;
            if (selectEmployeeItem == null)
                return;

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Navigation.PushAsync(new frm_OfflineConnectionDetected());
                return;
            }

            try
            {
                // The preference is written before the permission check, so it holds the tapped
                // ZohoBookID even when the unauthorized page opens.
                Preferences.Set("CurrentZohoBookId", ((LeaveRequestModel)selectEmployeeItem).ZohoBookID);
                // The permission is a string, so only the exact text "True" opens the detail page.
                if (Global.GrantedMyNavigationMenuItemAccessPermissionsLLeaveRequests88888.ViewTrueOrFalse == "True")
                    await Navigation.PushAsync(new frm_LeaveRequestDetail(((LeaveRequestModel)selectEmployeeItem).ZohoBookID));
                else
                    await Navigation.PushAsync(new frm_UnauthorizedItemPage(ModuleOrNavigationMenuItemCodeEnums.LLeaveRequests88888, 2));
            }
            catch (Exception)
            {
            }
        }
    }
}
