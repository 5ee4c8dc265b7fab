/*
 * Backs a Xamarin.Forms page that creates, shows, edits or withdraws a duty swap request, with
 * every load and save going through a DutySwapViewModel. The constructor first checks whether the
 * passed request is new (null or DutySwapID 0) or existing, then fills the controls and view-model
 * properties to match. For an existing request it locks or unlocks the inputs depending on its
 * approval status. The date, shift, request-type and employee handlers push each choice into the
 * view model and rerun the matching load command. The employee search box waits 1.5 seconds after
 * the last keystroke before querying team members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.geoAttendance;
using ObveRia.ViewModels.DutySwapViewModel;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives.CheckBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;

namespace ObveRia.Pages.MoreMenu
{
    public partial class frmDutySwapRequestDetail : ContentPage
    {
        /// <summary>
        /// Also becomes the BindingContext in the constructor, so bound controls and the handlers
        /// below share this one instance.
        /// </summary>
        private DutySwapViewModel DutySwapViewModel;
        readonly List<string> CheckDuplicate = new List<string>();
        /// <summary>
        /// Set from the constructor argument (possibly null), then replaced by the tapped item in
        /// the employee list, so Save passes the chosen employee's record as tapped_DutySwap.
        /// </summary>
        private DutySwap dutySwapRequest = new DutySwap();
        /// <summary>
        /// Only the checkbox handlers write it: 0 when the job box becomes checked, 1 when the
        /// personal box does; Save and Update copy it to the view model.
        /// </summary>
        int RequestType = 0;
        /// <summary>
        /// Today's date for a new request; replaced by the stored DutySwapDate when an existing
        /// request is opened.
        /// </summary>
        DateTime selectedDate = DateTime.Now;
        private bool LoadStatus;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Declared dynamic, so GetString is bound at run time; each call passes ci to pick the
        /// current language's text from the AppResources set.
        /// </summary>
        dynamic resmgr = new System.Resources.ResourceManager(ResourceId,
           typeof(TranslateExtension).GetTypeInfo().Assembly);
        // for date handling
        bool DateStatus;
        // to get language
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        // get message from AppResources
        string MessageString = "Please Write your Reason!";
        // get string from AppResources
        string TitleString = "DutySwap Request";
        /// <summary>
        /// Swapped for a fresh source on every keystroke, and the old one is cancelled, so only the
        /// last pending search delay can run.
        /// </summary>
        CancellationTokenSource throttleCts = new System.Threading.CancellationTokenSource();
        /// <summary>
        /// Takes the request to show, or null to start a new one.
        /// </summary>
        public frmDutySwapRequestDetail(DutySwap tab_request)
        {

            // Must run first: it fills the named control fields that every later line uses.
            InitializeComponent();
            BindingContext = DutySwapViewModel = new DutySwapViewModel(Navigation);
            dutySwapRequest = tab_request;
            // Null hides the approver-status row and a non-null RequesterID shows it; otherwise
            // the XAML setting stays.
            if (dutySwapRequest == null)
            {
                stkReviewApproverStatus.IsVisible = false;
            }
            else if (dutySwapRequest.RequesterID != null)
            {
                stkReviewApproverStatus.IsVisible = true;
            }
            // Queued on the main thread, so this setup runs after the constructor has returned.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Setup runs only while both shift IDs in the view model are still zero; once
                // either is set, the block is skipped.
                if (DutySwapViewModel.RequesterShiftID == 0 && DutySwapViewModel.SubstituteShiftID == 0)
                {
                    // A DutySwapID of zero means a new request; any other value means an existing
                    // one is being viewed or edited. A null request is treated as a new one.
                    if (dutySwapRequest == null || dutySwapRequest.DutySwapID == 0)
                    {


                        // Create DutySwap Request

                        DutySwapSelected_date.IsEnabled = true;

                        // A new request has no approver to show, so the approver card is hidden
                        // and the employee picker is shown.
                        EmpInfo.IsVisible = false;
                        stkEmployee.IsVisible = true;

                        // The date goes into the view model before LoadMyShiftCommand runs, the
                        // same order DutySwapSelectDate uses.
                        DutySwapViewModel.Selected_Date = selectedDate;
                        DutySwapDatePick.Text = selectedDate.ToString("dd MMM yyyy");

                        DutySwapViewModel.LoadMyShiftCommand.Execute(null);

                        // The substitute label shows today, while the view model takes the
                        // picker's current date.
                        SubstituteDatePick.Text = Convert.ToString(DateTime.Now.ToString("dd MMM yyyy"));
                        DutySwapViewModel.Substitute_Selected_Date = SubstituteSelected_date.Date;
                        DutySwapViewModel.LoadDefaultShiftCommand.Execute(null);

                        // A request that has not been saved has nothing to withdraw.
                        btnDelete.IsVisible = false;
                        stkReviewApproverStatus.IsVisible = false;

                    }
                    else
                    {

                        // The requester's date of an existing request cannot be changed.
                        DutySwapSelected_date.IsEnabled = false;

                        // The cast needs the stored DutySwapDate to hold a value; existing
                        // requests are expected to carry one.
                        selectedDate = (DateTime)tab_request.DutySwapDate;
                        DutySwapViewModel.Selected_Date = selectedDate;
                        DutySwapDatePick.Text = selectedDate.ToString("dd MMM yyyy");
                        // DateStatus is true while MinimumDate changes, so any DateChanged raised
                        // when the picker clamps its date is ignored by SubstituteSelectDate.
                        // Example: a picker on the 3rd with a request on the 5th moves to the 5th,
                        // but the label keeps the stored substitute date.
                        DateStatus = true;
                        SubstituteSelected_date.MinimumDate = selectedDate;
                        DateStatus = false;

                        SubstituteDatePick.Text = dutySwapRequest.SubstituteDutySwapDate.ToString("dd MMM yyyy");
                        
                        // Edit DutySwap Request
                        txtReason.Text = dutySwapRequest.Reason;
                        
                        // The approver's shift, date and details are copied so the view model can
                        // show them and send them back on update.
                        DutySwapViewModel.ApproverSubstituteShiftID = dutySwapRequest.ApproverSubstituteShiftID;
                        DutySwapViewModel.Approver_Substitute_Selected_Date = dutySwapRequest.ApproverSubstituteDutySwapDate;
                        ApproverName.Text = dutySwapRequest.ApproverName;
                        ApproverDesignation.Text = dutySwapRequest.ApproverDesignation;
                        DutySwapViewModel.EmployeeImage = dutySwapRequest.EmployeeDefaultImage;

                        DutySwapViewModel.LoadShiftNameCommand.Execute(null);

                        // The stored shift IDs make both IDs non-zero from here on.
                        DutySwapViewModel.RequesterShiftID = dutySwapRequest.RequesterShiftID;
                        DutySwapViewModel.SubstituteShiftID = dutySwapRequest.SubstituteShiftID;
                        DutySwapViewModel.Substitute_Selected_Date = dutySwapRequest.SubstituteDutySwapDate;

                        // RequestType 0 selects the job box and segment 0; any other value selects
                        // the personal box and segment 1.
                        if (dutySwapRequest.RequestType == 0)
                        {
                            checkboxJob.IsChecked = true;
                            checkboxPersonal.IsChecked = false;
                            SegControl.SelectedSegment = 0;
                        }
                        else
                        {
                            checkboxJob.IsChecked = false;
                            checkboxPersonal.IsChecked = true;
                            SegControl.SelectedSegment = 1;
                        }
                        // Approved/Reject Status
                        if (dutySwapRequest.IsApprove == 1 || dutySwapRequest.IsApprove == 2)
                        {
                            btnSave.IsVisible = false;
                            btnUpdate.IsVisible = false;
                            btnDelete.IsVisible = false;
                            txtReason.IsReadOnly = true;
                            checkBoxType.IsEnabled = false;
                            SubstituteSelected_date.IsEnabled = false;
                            DutySwapFrame.IsEnabled = false;
                            SubstituteFrame.IsEnabled = false;
                            lblApprovedMessage.IsVisible = true;


                            if(dutySwapRequest.IsApprove == 1)
                            {
                                lblApprovedMessage.Text = resmgr.GetString("Approved Message", ci);
                                lblApprovedMessage.TextColor = Color.Green;
                            }
                            else
                            {
                                lblApprovedMessage.Text = resmgr.GetString("Rejected Message", ci);
                                lblApprovedMessage.TextColor = Color.Red;
                            }
                            
                        }
                        else
                        {
                            lblApprovedMessage.IsVisible = false;
                            SubstituteSelected_date.IsEnabled = true;
                            DutySwapFrame.IsEnabled = true;
                            SubstituteFrame.IsEnabled = true;
                            // A positive ID gives Update and Delete; a negative ID falls through
                            // to Save.
                            if (dutySwapRequest.DutySwapID > 0)
                            {                                
                                
                                btnUpdate.IsVisible = true;
                                btnDelete.IsVisible = true;
                                btnSave.IsVisible = false;
                                txtReason.IsEnabled = true;
                            }
                            else
                            {
                                btnSave.IsVisible = true;
                                btnUpdate.IsVisible = false;
                                btnDelete.IsVisible = false;
                                txtReason.IsEnabled = true;
                            }
                        }
                    }

                }
            });
        }

        /// <summary>
        /// Forwards to the base OnAppearing and ignores any exception it throws.
        /// </summary>
        void OnAppearing(object sender, EventArgs e)
        {
            try
            {

                base.OnAppearing();
            }
            catch (Exception)
            {

            }


        }


        /// <summary>
        /// Shows the new date, reloads the requester's shifts for it, and clears the chosen
        /// employee token, so an employee must be picked again after the date changes.
        /// </summary>
        private void DutySwapSelectDate(object sender, DateChangedEventArgs e)
        {
            DutySwapDatePick.Text = Convert.ToString(DutySwapSelected_date.Date.ToString("dd MMM yyyy"));
            DutySwapViewModel.Selected_Date = DutySwapSelected_date.Date;
            DutySwapViewModel.LoadMyShiftCommand.Execute(null);
            EmployeeListView.Tokens.Clear();
        }

        private void SubstituteSelectDate(object sender, DateChangedEventArgs e)
        {
            // Skips the change raised while the constructor sets MinimumDate.
            if (DateStatus) return;
            SubstituteDatePick.Text = Convert.ToString(SubstituteSelected_date.Date.ToString("dd MMM yyyy"));
            DutySwapViewModel.Substitute_Selected_Date = SubstituteSelected_date.Date;
            DutySwapViewModel.LoadDefaultShiftCommand.Execute(null);
        }

        /// <summary>
        /// Opens the shift picker as a modal page. The subscription is made after the push
        /// completes; its callback copies the picked shift's description, colour and ID into the
        /// view model's requester fields.
        /// </summary>
        private async void btnDutySwapShift_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new frmSelectShift("DutySwapShift"));
            MessagingCenter.Subscribe<frmSelectShift, Shift>(this, "DutySwapSelected_Shift", (objSender, arg) =>
            {

                DutySwapViewModel.MyShiftName = arg.Description;
                DutySwapViewModel.MyShiftColor = arg.ShiftColor;
                DutySwapViewModel.RequesterShiftID = arg.ShiftID;

            });

        }

        /// <summary>
        /// Same as the requester picker, but with its own message name and writing the substitute
        /// shift fields.
        /// </summary>
        private async void btnSubstituteShift_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new frmSelectShift("DutySwapSubstituteShift"));
            MessagingCenter.Subscribe<frmSelectShift, Shift>(this, "SubstituteSelected_Shift", (objSender, arg) =>
            {

                DutySwapViewModel.DefaultShiftName = arg.Description;
                DutySwapViewModel.DefaultShiftColor = arg.ShiftColor;
                DutySwapViewModel.SubstituteShiftID = arg.ShiftID;

            });
        }

        /// <summary>
        /// Keeps the two checkboxes in step with the segment; the checkbox handlers then set
        /// RequestType.
        /// </summary>
        private void SegControl_DutySwapRequest(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            var segmentedControl = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;

            if (SegControl.SelectedSegment == 0)
            {
                checkboxJob.IsChecked = true;
                checkboxPersonal.IsChecked = false;
            }
            else if (SegControl.SelectedSegment == 1)
            {
                checkboxJob.IsChecked = false;
                checkboxPersonal.IsChecked = true;
            }

        }

        /// <summary>
        /// Acts only when the box becomes checked; unchecking leaves RequestType and the segment
        /// unchanged.
        /// </summary>
        private void CheckboxJob_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e)
        {
            if (checkboxJob.IsChecked == true)
            {
                checkboxPersonal.IsChecked = false;
                SegControl.SelectedSegment = 0;
                RequestType = 0;
            }

        }
        private void CheckboxPersonal_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e)
        {
            if (checkboxPersonal.IsChecked == true)
            {
                checkboxJob.IsChecked = false;
                SegControl.SelectedSegment = 1;
                RequestType = 1;

            }

        }

        /// <summary>
        /// Disables the button while it runs to block repeat taps, and re-enables it both after the
        /// normal path and in the catch.
        /// </summary>
        private async void btnSaveClicked(object sender, EventArgs e)
        {
            try
            {
                TitleString = resmgr.GetString("DutySwap Request Detail", ci);
                MessageString = resmgr.GetString("Please Write Your Reason", ci);
                btnSave.IsEnabled = false;

                // With no employee chosen, the alert text becomes the select-employee message,
                // even if the reason is also empty.
                if (EmployeeListView.Tokens.Count == 0)
                {
                     MessageString = resmgr.GetString("selectEmp", ci);
                }

                // Saves only when the reason has text and at least one employee token exists;
                // otherwise one alert is shown.
                if (!String.IsNullOrEmpty(txtReason.Text) && EmployeeListView.Tokens.Count > 0)
                {
                    DutySwapViewModel.ApproverRemark = txtReason.Text;
                    DutySwapViewModel.tapped_DutySwap = dutySwapRequest;
                    DutySwapViewModel.RequestType = RequestType;
                    DutySwapViewModel.SaveRequestDutySwapCommand.Execute(null);
                }

                else if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(MessageString, TitleString, "OK");
                }
                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                {
                    await MaterialDialog.Instance.AlertAsync(message: MessageString, title: TitleString, okText: "Ok", configuration: App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert(TitleString, MessageString, "OK");
                }

                btnSave.IsEnabled = true;
            }
            catch (Exception)
            {
                btnSave.IsEnabled = true;
            }
        }



        /// <summary>
        /// Works like Save, but checks only the reason text, since an existing request already has
        /// its employee.
        /// </summary>
        private async void btnUpdateClicked(object sender, EventArgs e)
        {
            try
            {

                TitleString = resmgr.GetString("DutySwap Request Detail", ci);
                MessageString = resmgr.GetString("Please Write Your Reason", ci);
                btnUpdate.IsEnabled = false;

                if (!String.IsNullOrEmpty(txtReason.Text))
                {
                    DutySwapViewModel.ApproverRemark = txtReason.Text;
                    DutySwapViewModel.tapped_DutySwap = dutySwapRequest;
                    DutySwapViewModel.RequestType = RequestType;
                    DutySwapViewModel.UpdateRequestDutySwapCommand.Execute(null);
                }

                else if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(MessageString, TitleString, "OK");
                }
                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                {
                    await MaterialDialog.Instance.AlertAsync(message: MessageString, title: TitleString, okText: "Ok", configuration: App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert(TitleString, MessageString, "OK");
                }
                btnUpdate.IsEnabled = true;
            }
            catch (Exception)
            {
                btnUpdate.IsEnabled = true;
            }

        }

        private async void BackIcon_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync(true);

        }

        /// <summary>
        /// Asks for confirmation, then awaits the withdraw. Only when SaveStatus is "1" does it pop
        /// this page and reload the request list.
        /// </summary>
        async void btnDeleteClicked(object sender, EventArgs e)
        {

            try
            {
                btnDelete.IsEnabled = false;
                var message = resmgr.GetString("To Delete", ci);

                var title = resmgr.GetString("DeleteTitle", ci);
                var yes = resmgr.GetString("Yes", ci);
                var no = resmgr.GetString("No", ci);

                // Unlike Save, there is no UserDialogs branch here: when _IsSupportXF_Ios is set
                // and _IsSupportXF is not, the confirm uses DisplayAlert.
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                {
                    bool? result = await MaterialDialog.Instance.ConfirmAsync(message: message, title: title,
                                        confirmingText: yes, dismissiveText: no, configuration: App.alertDialogWarningConfig);
                    if (result == true)
                    {
                        DutySwapViewModel.tapped_DutySwap = dutySwapRequest;
                        await DutySwapViewModel.ExecuteWithdrawDutySwapCommand();

                        // Delete Successful
                        if (DutySwapViewModel.SaveStatus == "1")
                        {
                            await Navigation.PopAsync(true);

                            DutySwapViewModel.LoadDutySwapRequestListCommand.Execute(null);
                        }
                        ;
                    }
                }
                else
                {
                    bool? result = await DisplayAlert(title, message, yes, no);
                    if (result == true)
                    {
                        DutySwapViewModel.tapped_DutySwap = dutySwapRequest;
                        await DutySwapViewModel.ExecuteWithdrawDutySwapCommand();

                        // Delete Successful
                        if (DutySwapViewModel.SaveStatus == "1")
                        {
                            await Navigation.PopAsync(true);

                            DutySwapViewModel.LoadDutySwapRequestListCommand.Execute(null);
                        }
                        ;
                    }

                }
                btnDelete.IsEnabled = true;
            }
            catch (Exception)
            {
                // Removes any loading overlay still showing when a step above throws.
                UserDialogs.Instance.HideLoading();
                btnDelete.IsEnabled = true;
            }
        }

        /// <summary>
        /// Fetches the next batch of team members only while the view model's IsLoadOnDemand flag
        /// is set.
        /// </summary>
        private void ListView_LoadOnDemand(object sender, EventArgs e)
        {
            if (DutySwapViewModel.IsLoadOnDemand)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    DutySwapViewModel.LoadTeamMemberListCommand.Execute(null);
                });
            }
        }

        /// <summary>
        /// Shows a loading overlay only for a non-empty search name, but always hides it once the
        /// load has been awaited.
        /// </summary>
        async void PerformSearch()
        {
            if (DutySwapViewModel.EmpName.Length > 0)
            {
                string searching = resmgr.GetString("search", ci);
                UserDialogs.Instance.ShowLoading(searching, MaskType.Black);
            }
            await DutySwapViewModel.ExecuteLoadTeamMemberListCommand();

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Stores the typed text and resets currentRow to 0, so the search starts again from the
        /// first row.
        /// </summary>
        private void EmployeeListView_TextChanged(object sender, TextChangedEventArgs e)
        {
            DutySwapViewModel.EmpName = e.NewTextValue;
            DutySwapViewModel.currentRow = 0;

            // Exchange installs the new source before cancelling the old one, so the Token read on
            // the next line belongs to the new source.
            Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
            // OnlyOnRanToCompletion skips the continuation for cancelled delays, and it runs on
            // the UI context. Example: with keys typed 300 ms apart, the first delay is cancelled
            // and the search runs 1500 ms after the last key.
            Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
              .ContinueWith(delegate
              {
                  DutySwapViewModel.TeamMemberListSource.Clear();
                  PerformSearch();

              }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Keeps at most one token: the box is emptied and filled with the tapped item, which also
        /// becomes dutySwapRequest for Save.
        /// </summary>
        private void ListViewOvertimeRequest_ItemTapped(object sender, ItemTapEventArgs e)
        {
            EmployeeListView.Tokens.Clear();
            EmployeeListView.Text = string.Empty;
            var tab_request = e.Item as DutySwap;
            EmployeeListView.Tokens.Add(tab_request);
            dutySwapRequest = tab_request;
        }

        /// <summary>
        /// Sets the text to a single space on focus, which raises TextChanged when the text differs
        /// and so starts a debounced search.
        /// </summary>
        private void EmployeeListView_Focused(object sender, FocusEventArgs e)
        {
            EmployeeListView.Text = " ";
        }

        /// <summary>
        /// Each token's remove image is bound to its DutySwap item, so that item is taken from
        /// BindingContext and removed from the tokens.
        /// </summary>
        private void RemoveTokenTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                Image image = sender as Image;
                if (image != null)
                {
                    DutySwap tab_request = image.BindingContext as DutySwap;
                    if (tab_request != null)
                    {
                        EmployeeListView.Tokens.Remove(tab_request);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the approver-status page with the request's DutySwapID, DutySwapIDval and val; any
        /// exception, such as a null request, is ignored.
        /// </summary>
        private async void ReviewApproverStatus_Tapped(object sender, EventArgs e)
        {
            try
            {
                var l_Status_LeaveRequestID = dutySwapRequest.DutySwapID;
                var l_Status_LeaveRequestIDval = dutySwapRequest.DutySwapIDval;
                var l_enValue = dutySwapRequest.val;
                await Navigation.PushAsync(new MoreMenu.DutySwapRequest.frmReviewApproverStatusforDutySwap(l_Status_LeaveRequestID, l_Status_LeaveRequestIDval, l_enValue));
            }
            catch (Exception)
            {

            }
        }


    }
}
