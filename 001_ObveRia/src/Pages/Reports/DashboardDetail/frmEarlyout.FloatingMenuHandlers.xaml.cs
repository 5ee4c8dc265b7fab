/*
 * On appearing, the page loads the early-out list and toggles the no-data icon; its floating menu
 * opens the request pages. Each menu handler first checks connectivity and, when offline, shows a
 * toast and returns without navigating. The leave-type handlers set the shared static
 * ApiService.TypeOfLeave to a type code and then push the same NewLeaveRequest page. The pending
 * handler chooses between the subordinates' approval list and the user's own pending detail by
 * role and subordinate count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.DependencyServices;
using ObveRia.Statics;
using ObveRia.Controllers;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ObveRia.Pages;
using Xamarin.Essentials;
using ObveRia.Helpers;
using ObveRia.Models.LeaveRequestDetails;
using Plugin.Connectivity;
using ObveRia.Models.ApprovalRequestDetail;
using Acr.UserDialogs;
using CrossFAB.Controls;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEarlyout : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Only a null source counts as no data. An empty list still shows the labels and
                // hides the icon.
                ListEarlyout.ItemsSource = ApiServices.GetDetailEarlyout();
                if (ListEarlyout.ItemsSource == null)
                {
                    Nodataicon.IsVisible = true;
                    lblearlyout.IsVisible = false;
                    lblearlyoutinfo.IsVisible = false;
                }
                else
                {
                    Nodataicon.IsVisible = false;
                    lblearlyout.IsVisible = true;
                    lblearlyoutinfo.IsVisible = true;
                }
                
            }catch(System.Exception ex) { System.Diagnostics.Debug.WriteLine(ex.Message);
                Nodataicon.IsVisible = true;
                lblearlyout.IsVisible = false;
                lblearlyoutinfo.IsVisible = false;
            }
            // Connectivity is checked only after the load, so the list is still attempted while
            // offline and the toast is just a notice.
            if (!CrossConnectivity.Current.IsConnected)
            {
                UserDialogs.Instance.Toast(Language.Language.ConnectionError);
                Task.Delay(200).Wait();
                return;
            }
        }

        async void MenuNewOff5_Tapped(Xamarin.Forms.View sender, EventArgs args)
        {
            if(!CrossConnectivity.Current.IsConnected)
            {
                UserDialogs.Instance.Toast(Language.Language.ConnectionError);
                Task.Delay(200).Wait();
                return;
            }

            // An open floating menu is closed first, so it is not still open when this page shows
            // again.
            if (MenuButton5.IsOpen.Equals(true))
            {
                MenuButton5.IsOpen = false;
            }


            // TypeOfLeave is a shared static. It is set to "OFF" here and to "LATE", "OT" and
            // "EARLY_OUT" in the sibling handlers, each followed by the same NewLeaveRequest page.
            ApiService.TypeOfLeave = "OFF";

            await Navigation.PushAsync(new NewLeaveRequest(), false);
        }

        async void MenuNewPending5_Tapped(Xamarin.Forms.View sender, EventArgs args)
        {
            if(!CrossConnectivity.Current.IsConnected)
            {
                UserDialogs.Instance.Toast(Language.Language.ConnectionError);
                Task.Delay(200).Wait();
                return;
            }
            if (MenuButton5.IsOpen.Equals(true))
            {
                MenuButton5.IsOpen = false;
            }

            // RoleID "1", or at least one normal subordinate, leads to the subordinates' approval
            // list. TypeOfAprReq is set and GetSubordinateArrView awaited before that page is
            // pushed.
            if (ApiService.RoleID.Equals("1") || ApiService.CountSubordinateNormal > 0)
            {
                ApiService.TypeOfAprReq = "Pending";
                await ApiService.GetSubordinateArrView();
                await Navigation.PushAsync(new ArrApprovalRequest("Pending"), false);
            }
            else
            {
                OverallTAInfoDetail dsDetail = new OverallTAInfoDetail();
                try
                {
                    // Other users get their own pending detail, which is stored in
                    // App.TakeAttDetailPending before frmPending is pushed. A null result shows a
                    // toast instead, and an exception is swallowed without any message.
                    dsDetail = await ApiServices.GetRequestDetail(App.UserIdKey, "Pending", App.AccessToken);
                    if (dsDetail != null)
                    {
                        App.TakeAttDetailPending = dsDetail;
                        await Navigation.PushAsync(new frmPending(), false);
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Service is not available at a moment");
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        void MenuNewApprove5_Tapped(Xamarin.Forms.View sender, EventArgs args)
        {
            if(!CrossConnectivity.Current.IsConnected)
            {
                UserDialogs.Instance.Toast(Language.Language.ConnectionError);
                Task.Delay(200).Wait();
                return;
            }

            if (MenuButton5.IsOpen.Equals(true))
            {
                MenuButton5.IsOpen = false;
            }
            // Unlike the leave-type handlers, this one sets no shared value and pushes frmApproved
            // without awaiting it.
            Navigation.PushAsync(new frmApproved(), false);
        }

        async void MenuNewLate5_Tapped(Xamarin.Forms.View sender, EventArgs args)
        {
            if(!CrossConnectivity.Current.IsConnected)
            {
                UserDialogs.Instance.Toast(Language.Language.ConnectionError);
                Task.Delay(200).Wait();
                return;
            }

            if (MenuButton5.IsOpen.Equals(true))
            {
                MenuButton5.IsOpen = false;
            }


            ApiService.TypeOfLeave = "LATE";

            await Navigation.PushAsync(new NewLeaveRequest(), false);
        }

        async void MenuNewOverTime5_Tapped(Xamarin.Forms.View sender, EventArgs args)
        {
            if(!CrossConnectivity.Current.IsConnected)
            {
                UserDialogs.Instance.Toast(Language.Language.ConnectionError);
                Task.Delay(200).Wait();
                return;
            }

            if (MenuButton5.IsOpen.Equals(true))
            {
                MenuButton5.IsOpen = false;
            }


            ApiService.TypeOfLeave = "OT";

            await Navigation.PushAsync(new NewLeaveRequest(), false);
        }

        async void MenuNewEarly5_Tapped(Xamarin.Forms.View sender, EventArgs args)
        {
            if(!CrossConnectivity.Current.IsConnected)
            {
                UserDialogs.Instance.Toast(Language.Language.ConnectionError);
                Task.Delay(200).Wait();
                return;
            }

            if (MenuButton5.IsOpen.Equals(true))
            {
                MenuButton5.IsOpen = false;
            }


            ApiService.TypeOfLeave = "EARLY_OUT";

            await Navigation.PushAsync(new NewLeaveRequest(), false);
            
        }

        private void MenuNewAbsent5_Tapped(object sender, EventArgs e)
        {
            if(!CrossConnectivity.Current.IsConnected)
            {
                UserDialogs.Instance.Toast(Language.Language.ConnectionError);
                Task.Delay(200).Wait();
                return;
            }
            // The absent entry leaves MenuButton5 as it is and pushes AbsentLeaveRequest without
            // awaiting it.
            Navigation.PushAsync(new AbsentLeaveRequest(), false);

        }
    }
}
