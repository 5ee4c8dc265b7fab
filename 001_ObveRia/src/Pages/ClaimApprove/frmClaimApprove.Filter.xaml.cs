/*
 * Handles a tap on the claim-approval page's filter control. It opens a filter popup, then
 * subscribes to a "ClaimApproveFilters" message from the current platform's filter view. When that
 * message arrives, the label types, request types and date range are copied to both the page and
 * its view model, and a filter indicator is shown or hidden. The handler then unsubscribes and
 * reloads the list. A flag shared with the page keeps repeated taps from pushing several popups.
 */
using ObveRia.ViewModels.ClaimApproveViewModel;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Pages.ClaimRequests.Filter;

using System.Dynamic;

namespace ObveRia.Pages.ClaimApprove
{
    
    public partial class frmClaimApprove : ContentPage
    { 
              private async void Filter_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A tap arriving while the popup push is still being awaited returns here, so only
                // one push runs at a time.
                if (disableMultiClickStop)
                    return;
                disableMultiClickStop = true;
                await PopupNavigation.Instance.PushAsync(new frmClaimFilterPage());
                disableMultiClickStop = false;
                
                // The platform name picks which sender type to listen to; on any other platform no
                // subscription is made, so chosen filters are not applied.
                if (Device.RuntimePlatform == "Android")
                    MessagingCenter.Subscribe<frmClaimFilterAndroidView, dynamic>(this, "ClaimApproveFilters", (objSender, arg) =>
                    {
                        LabelTypeFilters = arg.claimLabels;
                        RequestTypeFilters = arg.requestTypes;
                        StartDate = arg.fromDate;
                        EndDate = arg.toDate;

                        ClaimApproveViewModel.LabelTypeFilters = arg.claimLabels;
                        ClaimApproveViewModel.RequestTypeFilters = arg.requestTypes;
                        ClaimApproveViewModel.StartDate = arg.fromDate;
                        ClaimApproveViewModel.EndDate = arg.toDate;
                        

                        // The indicator shows if any filter is set: non-empty label or request
                        // text, or either date differing from DateTime.MinValue, which stands for
                        // an unset date; a message with only fromDate set makes this true.
                        if (ClaimApproveViewModel.LabelTypeFilters != "" || ClaimApproveViewModel.RequestTypeFilters != "" || ClaimApproveViewModel.StartDate != DateTime.MinValue || ClaimApproveViewModel.EndDate != DateTime.MinValue)
                        {
                            UsingFilters.IsVisible = true;
                        }
                        else
                        {
                            UsingFilters.IsVisible = false;
                        }

                        // Removing the subscription inside the handler means each tap handles one
                        // message; the next tap subscribes again.
                        MessagingCenter.Unsubscribe<frmClaimFilterAndroidView, dynamic>(this, "ClaimApproveFilters");
                        // Runs after the view model's filters are assigned, so the reload uses the
                        // new values.
                        ClaimApproveViewModel.LoadItemsCommand.Execute(null);
                    }, null);
                else if (Device.RuntimePlatform == "iOS")
                {
                    // Mirrors the Android branch, with the iOS filter view as the expected sender.
                    MessagingCenter.Subscribe<frmClaimFilterIosView, dynamic>(this, "ClaimApproveFilters", (objSender, arg) =>
                    {
                        LabelTypeFilters = arg.claimLabels;
                        RequestTypeFilters = arg.requestTypes;
                        StartDate = arg.fromDate;
                        EndDate = arg.toDate;


                        ClaimApproveViewModel.LabelTypeFilters = arg.claimLabels;
                        ClaimApproveViewModel.RequestTypeFilters = arg.requestTypes;
                        ClaimApproveViewModel.StartDate = arg.fromDate;
                        ClaimApproveViewModel.EndDate = arg.toDate;

                        if (ClaimApproveViewModel.LabelTypeFilters != "" || ClaimApproveViewModel.RequestTypeFilters != "" || ClaimApproveViewModel.StartDate != DateTime.MinValue || ClaimApproveViewModel.EndDate != DateTime.MinValue)
                        {
                            UsingFilters.IsVisible = true;
                        }
                        else
                        {
                            UsingFilters.IsVisible = false;
                        }

                        MessagingCenter.Unsubscribe<frmClaimFilterIosView, dynamic>(this, "ClaimApproveFilters");
                        ClaimApproveViewModel.LoadItemsCommand.Execute(null);
                    }, null);
                }
            }
            catch (Exception)
            {

            }

        }
    }
}
