/*
 * Drives the supervisor employee picker and some of the controls on the overtime request page.
 * Checking the supervisor box shows an autocomplete. Typing in it waits 1.5 seconds before the
 * view model searches for employees. Tapped results become tokens, and their val values are joined
 * with commas into the view model's EmployeeID. When tokens are removed, that string is rebuilt
 * from the tokens that remain. The page is disabled while the approver status page is pushed, and
 * the chosen OT label comes back from a popup through MessagingCenter under the "OTLabel" message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.ViewModels;
using ObveRia.Models.Local;
using ObveRia.Helpers;
using Acr.UserDialogs;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.Input.AutoComplete;
using System.Collections.Specialized;
using Telerik.XamarinForms.Input;
using Rg.Plugins.Popup.Extensions;
using ObveRia.ViewModels.OvertimeApproveViewModel;
using Telerik.XamarinForms.Common;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Resources;

namespace ObveRia.Pages.OvertimeRequests
{
    public partial class frmOvertimeRequest : ContentPage
    {
        private void supervisorRequestChecked(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try {
                // Checking shows and focuses the employee picker. Unchecking hides it and clears
                // the tokens, the text and EmployeeID, so the request carries no selected
                // employees.
                if (supervisorCheck.IsChecked == true)
                {
                    stkEmployee.IsVisible = true;
                    EmployeeListView.Focus();
                }
                else{
                    overtimeRequestPage.IsEnabled = true;
                    stkEmployee.IsVisible = false;
                    EmployeeListView.Tokens.Clear();
                    EmployeeListView.Text = string.Empty;
                    overtimeApproveInOutMap.EmployeeID = null;
                }
            }
            catch(Exception ex) { 
            
            }
        }

        private void ListView_LoadOnDemand(object sender, EventArgs e)
        {
            // More rows are requested only while the view model reports IsLoadOnDemand, and the
            // command runs on the main thread.
            if (overtimeApproveInOutMap.IsLoadOnDemand)
            {

                Device.BeginInvokeOnMainThread(async () =>
                {
                    overtimeApproveInOutMap.LoadEmployeeListCommand.Execute(null);
                });
            }
        }
        private async void PerformSearch()
        {
            
            // Empty search text does nothing, so clearing the box starts no search. The loading
            // dialog shown here is not hidden by this method.
            if (overtimeApproveInOutMap.EmpName.Length > 0)
            {
                loadingMessage = resmgr.GetString("search", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.None);
                await overtimeApproveInOutMap.ExecuteEmployeeListCommand();
            }
        }

        private void EmployeeListView_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Resetting currentRow to 0 along with the new text makes the next search start from
            // the first row.
            overtimeApproveInOutMap.EmpName = e.NewTextValue;
            overtimeApproveInOutMap.currentRow = 0;
            // Swapping in a new token source and cancelling the old one stops any pending delay,
            // so only the last change within 1500 ms searches. For example, typing "a" at 0 ms and
            // "ab" at 800 ms cancels the first delay, and the search for "ab" runs at 2300 ms.
            Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
            // OnlyOnRanToCompletion skips the continuation when the delay was cancelled. The
            // current synchronization context scheduler runs the list clear and the search on the
            // UI thread.
            Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                .ContinueWith(delegate
                {
                    overtimeApproveInOutMap.employeeList.Clear();
                    PerformSearch();
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }
        private void EmployeeListView_SuggestionItemSelected(object sender, SuggestionItemSelectedEventArgs e)
        {
            EmployeeListView.Tokens.Clear();
            // The chosen suggestion's val replaces EmployeeID outright, while tapping a list item
            // appends to it.
            var item = e.DataItem as OvertimeRequest;            
            overtimeApproveInOutMap.EmployeeID = item.val;
            overtimeRequestPage.IsEnabled = true;
        }


        private async void TokensCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // OldItems is non-null only when items were removed or replaced, so a plain addition
            // leaves EmployeeID untouched.
            var item = e.OldItems;
            if (item != null)
            {
                EmployeeListView.Tokens.Remove(item);
                // EmployeeID is rebuilt from scratch over the remaining tokens. With tokens "12"
                // and "40" it becomes "12,40", and with no tokens left it stays null.
                overtimeApproveInOutMap.EmployeeID = null;
                foreach (OvertimeRequest ot in EmployeeListView.Tokens)

                {
                    if (overtimeApproveInOutMap.EmployeeID != null)
                    {
                        // Comparing against the split parts keeps each val in the string only
                        // once.
                        if (overtimeApproveInOutMap.EmployeeID.Split(',').Contains(ot.val))
                        {
                            overtimeApproveInOutMap.EmployeeID.Replace(ot.val, ot.val);
                        }
                        else
                        {
                            overtimeApproveInOutMap.EmployeeID += ("," + ot.val);
                        }

                    }
                    else
                    {
                        overtimeApproveInOutMap.EmployeeID = ot.val;
                    }
                }

            }            
        }

        private async void btnReviewApproverStatus_Clicked(object sender, EventArgs e)
        {
            try {
                // Disabling the page blocks more taps during navigation. It is enabled again after
                // PushAsync completes or throws.
                overtimeRequestPage.IsEnabled = false;
                // par_ot supplies the attendance request ID and val that the status page receives.
                string par_Id = par_ot.AttendanceRequestIDval;
                string par_val = par_ot.val;
                await Navigation.PushAsync(new ReviewApproverStatusPage(par_Id, par_val));
                overtimeRequestPage.IsEnabled = true;
            }
            catch(Exception ex){
                overtimeRequestPage.IsEnabled = true;
            }
        }
     
        private void ListViewOvertimeRequest_ItemTapped(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            EmployeeListView.Text = string.Empty;                    
            var item = e.Item as OvertimeRequest;

            // CheckDuplicate is filled with the current tokens' val values, so an employee who is
            // already a token is not added twice.
            if (EmployeeListView.Tokens.Count>0)
            {
            CheckDuplicate.Clear();
            foreach (OvertimeRequest ot in EmployeeListView.Tokens )
            {
                CheckDuplicate.Add(ot.val);
            }
            if (!CheckDuplicate.Contains(item.val))
            {
                EmployeeListView.Tokens.Add(item);
            }
            }
            else
            {
                EmployeeListView.Tokens.Add(item);
            }
                
            
            // The tapped val is appended unless it is already a whole entry. For example,
            // EmployeeID "12" plus a tap on "40" gives "12,40", while tapping "12" again leaves
            // "12".
            if (overtimeApproveInOutMap.EmployeeID != null)
            {
                if (overtimeApproveInOutMap.EmployeeID.Split(',').Contains(item.val))
                {
                    overtimeApproveInOutMap.EmployeeID.Replace(item.val, item.val);
                }
                else
                {
                    overtimeApproveInOutMap.EmployeeID += ("," + item.val);
                }

            }
            else
            {
                overtimeApproveInOutMap.EmployeeID = item.val;
            }
            overtimeRequestPage.IsEnabled = true;
            EmployeeListView.Focus();
        }

        private void RemoveTokenTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {

                // Only an Image sender whose BindingContext is an OvertimeRequest removes a token;
                // any other sender is ignored.
                Image image = sender as Image;

                if (image != null)
                {
                    OvertimeRequest overtimeRequestToken = image.BindingContext as OvertimeRequest;
                    if (overtimeRequestToken != null)
                    {

                        EmployeeListView.Tokens.Remove(overtimeRequestToken);
                    }
                }


            }
            catch (Exception ex)
            {
            } 
            }
        private void CheckOTRelievingType()
        {
            // OTRelievingType 1 checks the relieving box, 2 checks the substitute box, and any
            // other value clears both. Values 1 and 2 do not uncheck the other box, and a null
            // par_ot changes nothing.
            if (par_ot != null)
            {
                if (par_ot.OTRelievingType == 1)
                {
                    checkboxRelievingOverTime.IsChecked = true;
                }
                else if (par_ot.OTRelievingType == 2)
                {
                    checkboxSubstituteOverTime.IsChecked = true;
                }
                else
                {
                    checkboxRelievingOverTime.IsChecked = false;
                    checkboxSubstituteOverTime.IsChecked = false;
                }
            }
        }

        #region OTLabelCommands
        private async void otLabel_Clicked(object sender, EventArgs e)
        {
            
            try
            {
                
                var popOTLabel = new OTlabelPopUp.OTlabelPopupPage();
                await Navigation.PushPopupAsync(popOTLabel);
                // The subscription listens for "OTLabel" from OTlabelPopupPage with this page as
                // subscriber. It is registered after the popup has been pushed.
                MessagingCenter.Subscribe<OTlabelPopUp.OTlabelPopupPage, LabelModel>(this, "OTLabel", (objSender, arg) =>
                {
                    LabelModel obj = new LabelModel();
                    obj = arg;
                    otLabelName = obj.LabelName;
                    otLabelID = obj.LabelId;
                    // An empty label name keeps the placeholder visible and the frame hidden, but
                    // otLabelName and otLabelID are still overwritten.
                    if (!string.IsNullOrEmpty(otLabelName))
                    {
                        lblOTLabel.IsVisible = false;
                        frmOTLabel.IsVisible = true;
                        lblSelectedOTLabel.Text = otLabelName;
                    }
                });

            }
            catch (Exception ex)
            {

            }
        }

        private void Remove_OTLabel(object sender, EventArgs e)
        {
            try
            {
                // Shows the placeholder again and clears the displayed name along with the stored
                // label name and ID.
                this.frmOTLabel.IsVisible = false;
                this.lblOTLabel.IsVisible = true;
                this.lblSelectedOTLabel.Text = null;
                otLabelName = string.Empty;
                otLabelID = string.Empty;
            }
            catch (Exception ex)
            {
            }

        }
        #endregion OTLabelCommands
    }
}
