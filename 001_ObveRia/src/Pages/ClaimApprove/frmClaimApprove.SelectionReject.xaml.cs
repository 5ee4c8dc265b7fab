/*
 * Runs multi-select for the Pending claim list. A long press switches the RadListView from single
 * long-press selection to multiple tap selection, shows the approve/reject bar and hides the
 * segment control. Each later selection change goes through OnSelectionChanged to
 * SelectionItemMode, which updates the count label and the select-all icon. BtnSelectionReject
 * gives the view model the selected list with status 2 and runs its command, or shows an alert
 * when nothing is selected. The page fields FirstTime, AfterSwipe, AfterCancel and
 * isSelectionCancel carry state between these calls.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.ViewModels.ClaimApproveViewModel;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.ClaimApprove
{
    public partial class frmClaimApprove : ContentPage
    {
        private async void BtnSelectionReject(object sender, EventArgs e)
        {
            try
            {
                if (ClaimSelectedItems.SelectedItems.Count() > 0)
                {
                    // Status and list are assigned before Execute so they are already set when the
                    // command runs.
                    ClaimApproveViewModel.ApproveStatus = 2;
                    ClaimApproveViewModel.ClaimSelectedItems = ClaimSelectedItems;
                    ClaimApproveViewModel.SelectionAttendanceApproveCommand.Execute(null);
                }
                else
                {
                    message = resmgr.GetString("RejectSelectItem", ci);
                    titleMessage = resmgr.GetString("ClaimReject", ci);

                    // The alert is chosen in this order: the iOS support flag uses UserDialogs,
                    // then the XF flag or any iOS device uses the Material dialog, and anything
                    // else uses the page's own DisplayAlert.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message: message, titleMessage, okText: "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                    {
                        var result = await MaterialDialog.Instance.AlertAsync(
                                                       message,
                                                       titleMessage,
                                                       "Ok",
                                                       App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await this.DisplayAlert(titleMessage, message, "OK");
                    }
                }

                // This runs after either branch, so on Android the selection is always emptied and
                // the label reads "0 item selected".
                if (Device.RuntimePlatform == Device.Android)
                {
                    ClaimSelectedItems.SelectedItems.Clear();
                    lblAttendanceRequestCount.Text = $"{ClaimSelectedItems.SelectedItems.Count()} item selected";
                }
            }
            catch (Exception)
            {

            }
        }
        private void OnSelectionChanged(object sender,
                        System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (ClaimApproveViewModel.SegStatus == "Pending")
            {
                try
                {
                    var view = (RadListView)sender;
                    dynamic tappeditem = null;
                    ListViewClaimApprove.ItemTapped += (s1, e1) => { tappeditem = e1.Item; };

                    // If the selected item differs from the tapped one while a swipe is in
                    // progress, the tapped item is put back as the selection; without a swipe the
                    // change counts as a selection step.
                    if (view.SelectedItem != tappeditem)
                    {
                        if (ListViewClaimApprove.IsSwipingInProgress == true)
                        {
                            ListViewClaimApprove.SelectedItem = tappeditem;
                        }
                        else
                        {
                            SelectionItemMode(sender);
                        }
                    }
                    else
                    {
                        // When both items match, only a long press with no swipe counts as a
                        // selection step. AfterSwipe skips that step once and is then reset, so
                        // the next long press goes through.
                        if ((ListViewClaimApprove.IsSwipingInProgress == false)
                            && (ListViewClaimApprove.SelectionGesture == SelectionGesture.LongPress))
                        {
                            if (AfterSwipe != true)
                            {
                                SelectionItemMode(sender);
                            }
                            AfterSwipe = false;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        public void SelectionItemMode(object sender)
        {
            try
            {
                ClaimSelectedItems = (RadListView)sender;

                // The item selected on the first call is kept so it can be added again after the
                // switch to multiple mode.
                if (FirstTime == 1)
                {
                    ClaimSelectedItems_FirstTime = (ClaimRequest)ClaimSelectedItems.SelectedItem;
                    FirstTime++;
                }

                // This branch only runs for the first long press while the list is still in single
                // mode and selection has not been cancelled.
                if (ListViewClaimApprove.SelectionGesture == SelectionGesture.LongPress
                    && (isSelectionCancel == false)
                    && ListViewClaimApprove.SelectionMode == Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single)
                {
                    ListViewClaimApprove.SelectionGesture = SelectionGesture.Tap;
                    ListViewClaimApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Multiple;
                    StkApproveAndRejectButton.IsVisible = true;
                    StkAttendanceSelection.IsVisible = true;
                    segContainer.IsVisible = false;
                }
                else
                {
                    // Trace, starting from 1: the first call raises FirstTime to 2 and switches
                    // modes. The second call raises it to 3, adds the kept item and raises it to
                    // 4. The third call raises it to 5, so the item is not added again.
                    FirstTime++;

                    if ((ClaimSelectedItems_FirstTime != null) && (FirstTime <= 4))
                    {
                        ClaimSelectedItems.SelectedItems.Add(ClaimSelectedItems_FirstTime);
                        FirstTime++;
                    }
                    if (AfterCancel != true)
                    {
                        // A count of 0 or 1 uses "item", and larger counts use "items".
                        if (ClaimSelectedItems.SelectedItems.Count().ToString() == "0" || ClaimSelectedItems.SelectedItems.Count().ToString() == "1")
                            lblAttendanceRequestCount.Text = $"{ClaimSelectedItems.SelectedItems.Count()} item selected";
                        else
                            lblAttendanceRequestCount.Text = $"{ClaimSelectedItems.SelectedItems.Count()} items selected";
                    }
                    // AfterCancel skips one label update and is then cleared.
                    AfterCancel = false;
                }
                // The icon turns blue when the counts are equal, which includes an empty source
                // with nothing selected.
                if (ClaimApproveSource.Count() == ClaimSelectedItems.SelectedItems.Count())
                {
                    ImgSelectAll.Source = "SelectionAllBlue.png";
                }
                else
                {
                    ImgSelectAll.Source = "SelectionAllGray.png";
                }
            }
            catch (Exception)
            {
            }
        }

        private async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The image stays disabled while navigation is awaited so repeated taps cannot
                // start a second navigation. The catch turns it back on if navigation throws.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception)
            {
                personImg.IsEnabled = true;
            }
        }
        private async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                // Same guard as the person image: disabled during navigation and turned back on in
                // both paths.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync($"notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception)
            {
                notiImg.IsEnabled = true;
            }
        }
    }
}
