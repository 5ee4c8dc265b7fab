/*
 * Opens a popup filter page when the filter control is tapped, then waits for that page's
 * platform-specific view to send a "ClaimFilters" message. The handler copies the label filter,
 * request-type filter and date range into both this page and its view model. It then shows or
 * hides the filter indicator and asks the view model to reload. The subscription removes itself
 * after one message and is registered again on each tap.
 */
using System;
using ObveRia.Pages.ClaimRequests.Filter;
using ObveRia.ViewModels.ClaimRequestViewModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Request.ClaimRequest
{
    public partial class frmClaimRequests : ContentPage
    {

        async void Filter_TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The flag blocks a second tap while the popup push is still awaited, and it is
                // cleared once the push completes.
                if (disableMultiClickStop == true) return;
                disableMultiClickStop = true;
                await PopupNavigation.Instance.PushAsync(new frmClaimFilterPage(), true);
                disableMultiClickStop = false;
                // The subscription is made only after the push finishes. The sender type must
                // match the view that sends on this platform, and platforms other than these two
                // get no subscription. The null source argument accepts the message from any
                // sender instance.
                if (Device.RuntimePlatform == "Android")
                {
                    MessagingCenter.Subscribe<frmClaimFilterAndroidView, object>(this, "ClaimFilters", (objSender, argObject) =>
                    {
                        // Because arg is dynamic, claimLabels, requestTypes, fromDate and toDate
                        // are resolved at runtime from whatever object the view sends.
                        dynamic arg = argObject;
                        LabelTypeFilters = arg.claimLabels;
                        RequestTypeFilters = arg.requestTypes;
                        StartDate = arg.fromDate;
                        EndDate = arg.toDate;
                        this._ClaimRequestViewModel.LabelTypeFilters = arg.claimLabels;
                        this._ClaimRequestViewModel.RequestTypeFilters = arg.requestTypes;
                        this._ClaimRequestViewModel.StartDate = arg.fromDate;
                        this._ClaimRequestViewModel.EndDate = arg.toDate;
                        // The indicator is hidden only when both filter strings are empty and both
                        // dates hold their default. For example, setting just a start date makes
                        // it visible.
                        if (_ClaimRequestViewModel.LabelTypeFilters == "" && _ClaimRequestViewModel.RequestTypeFilters == "" &&
                            _ClaimRequestViewModel.StartDate == default && _ClaimRequestViewModel.EndDate == default)
                        {
                            UsingFilters.IsVisible = false;
                        }
                        else
                        {
                            UsingFilters.IsVisible = true;
                        }
                        // Unsubscribing before the reload makes this a one-shot handler, so
                        // repeated taps don't stack callbacks.
                        MessagingCenter.Unsubscribe<frmClaimFilterAndroidView, object>(this, "ClaimFilters");
                        _ClaimRequestViewModel.LoadItemsCommand.Execute(null);
                    }, null);
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    // This mirrors the Android branch, keyed to the iOS view as the sender.
                    MessagingCenter.Subscribe<frmClaimFilterIosView, object>(this, "ClaimFilters", (objSender, argObject) =>
                    {
                        dynamic arg = argObject;
                        LabelTypeFilters = arg.claimLabels;
                        RequestTypeFilters = arg.requestTypes;
                        StartDate = arg.fromDate;
                        EndDate = arg.toDate;
                        this._ClaimRequestViewModel.LabelTypeFilters = arg.claimLabels;
                        this._ClaimRequestViewModel.RequestTypeFilters = arg.requestTypes;
                        this._ClaimRequestViewModel.StartDate = arg.fromDate;
                        this._ClaimRequestViewModel.EndDate = arg.toDate;
                        if (_ClaimRequestViewModel.LabelTypeFilters == "" && _ClaimRequestViewModel.RequestTypeFilters == "" &&
                            _ClaimRequestViewModel.StartDate == default && _ClaimRequestViewModel.EndDate == default)
                        {
                            UsingFilters.IsVisible = false;
                        }
                        else
                        {
                            UsingFilters.IsVisible = true;
                        }
                        MessagingCenter.Unsubscribe<frmClaimFilterIosView, object>(this, "ClaimFilters");
                        _ClaimRequestViewModel.LoadItemsCommand.Execute(null);
                    }, null);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
