/*
 * Handles the leave request detail page's interactions. It keeps a three-way half-day choice in
 * step between a segmented control and three checkboxes, picks a leave type on a pushed page,
 * opens attachment previews, and searches labels in a popup. The segmented control and the
 * checkboxes drive each other: a change on one side sets the other, and the box just checked is
 * disabled. Label search waits until typing pauses for 1500 ms, then GetTaskLabels fetches pages
 * of 10 into LabelCollection. currentRowLabel tracks the page, and load-on-demand asks for further
 * pages only while the last page returned rows.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Extensions;
using ObveRia.Models.Local;
using ObveRia.Pages.LeaveRequests;
using ObveRia.Resources;
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SegmentedControl.FormsPlugin.Abstractions;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveRequestDetail : ContentPage
    {
        /// <summary>
        /// Maps segment 0, 1 and 2 to morning, evening and full day, and any other index changes
        /// nothing. Setting IsChecked here can raise the checkbox handlers, which set
        /// SelectedSegment back to the same value.
        /// </summary>
        private void segControl_ValueChanged(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            var selectedSegmentindex = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;

            if (segControl.SelectedSegment == 0)
            {
                checkboxMorning.IsChecked = true;
                checkboxEvening.IsChecked = false;
                checkboxFullDay.IsChecked = false;
            }
            else if (segControl.SelectedSegment == 1)
            {
                checkboxMorning.IsChecked = false;
                checkboxEvening.IsChecked = true;
                checkboxFullDay.IsChecked = false;
            }
            else if (segControl.SelectedSegment == 2)
            {
                checkboxMorning.IsChecked = false;
                checkboxEvening.IsChecked = false;
                checkboxFullDay.IsChecked = true;
            }
        }

        async void btnLeave_Clicked(object sender, EventArgs e)
        {
            // The picker page gets leaveRequest.val. Its choice comes back through the
            // Selected_Leave_Object message subscribed below, which fills the allowance, taken,
            // balance and pending labels and sets CurrentLeaveID.
            await this.Navigation.PushAsync(new frmLeaveSelect(leaveRequest.val));
            MessagingCenter.Subscribe<frmLeaveSelect, LeaveHistory>(this, "Selected_Leave_Object", (objSender, arg) =>
            {
                selected_Leave = arg;
                txtleaveName.Text = selected_Leave.LeaveName;
                lblAllowance.Text = Convert.ToString(selected_Leave.Available);
                lblTaken.Text = Convert.ToString(selected_Leave.Taken);
                lblBalance.Text = Convert.ToString(selected_Leave.Balance);
                lblPending.Text = Convert.ToString(selected_Leave.Pending);
                CurrentLeaveID = selected_Leave.LeaveID;
            });
        }


        async void downloadAttachFile(object sender, EventArgs e)
        {
            try
            {
                var imageSender = sender as Image;
                if (imageSender.GestureRecognizers.Count > 0)
                {
                    // The tapped image carries its attachment slot in its first gesture
                    // recognizer's CommandParameter. Values 1, 2 and 3 pick byte1, byte2 and
                    // byte3, and any other value opens the detail page without imageByte. Errors,
                    // such as a sender that is not an Image, are swallowed by the empty catch.
                    var clickIndex = Convert.ToInt32(((TapGestureRecognizer)imageSender.GestureRecognizers[0]).CommandParameter.ToString());
                    JObject jp = new JObject();
                    jp.Add("LeaveRequestID", leaveRequest.LeaveRequestIdval);
                    jp.Add("EmployeeID", leaveRequest.val);

                    if (clickIndex == 1)
                    {
                        jp.Add("imageByte", byte1);
                    }
                    else if (clickIndex == 2)
                    {
                        jp.Add("imageByte", byte2);
                    }
                    else if (clickIndex == 3)
                    {
                        jp.Add("imageByte", byte3);
                    }

                    // The same base64Extension is sent whichever slot was tapped.
                    jp.Add("ext", base64Extension);

                    await this.Navigation.PushModalAsync(new ObveRia.Pages.LeaveApprove.frmAttachFileDetail(jp));

                }


            }
            catch (Exception ex)
            {

            }
        }

        async void BackIcon_Tapped(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopToRootAsync();
        }

        void CheckMorning(System.Object sender, System.EventArgs e)
        {
            // Forwards to the IsCheckedChanged handler. If e is not that argument type, the cast
            // yields null, which the handler never reads.
            checkboxMorning_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        void checkboxMorning_IsCheckedChanged(System.Object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            // Only a check acts; unchecking does nothing here. Disabling the now-checked box means
            // the user can leave it only by checking one of the other two, which re-enables it.
            if (checkboxMorning.IsChecked == true)
            {
                segControl.SelectedSegment = 0;
                checkboxEvening.IsChecked = false;
                checkboxFullDay.IsChecked = false;
                checkboxMorning.IsEnabled = false;
                checkboxEvening.IsEnabled = true;
                checkboxFullDay.IsEnabled = true;
            }
        }

        void CheckEvening(System.Object sender, System.EventArgs e)
        {
            checkboxEvening_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        void checkboxEvening_IsCheckedChanged(System.Object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxEvening.IsChecked == true)
            {
                segControl.SelectedSegment = 1;
                checkboxMorning.IsChecked = false;
                checkboxFullDay.IsChecked = false;
                checkboxMorning.IsEnabled = true;
                checkboxEvening.IsEnabled = false;
                checkboxFullDay.IsEnabled = true;
            }
        }

        void CheckFullDay(System.Object sender, System.EventArgs e)
        {
            checkboxFullDay_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        void RemoveLabel_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                leaveLblFrame.IsVisible = false;
                leavelbl.IsVisible = true;
                // Replacing selectedLabel with a new empty LabelModel clears the chosen label,
                // while the frame is hidden and the placeholder label is shown.
                selectedLabel = new LabelModel();
            }
            catch (Exception)
            {
            }

        }

        void leaveLabelTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            LabelPopup.IsOpen = true;
        }

        async void SearchBar_LabelTextChanged(object sender, TextChangedEventArgs e)
        {
            var promptingText = e.NewTextValue;

            if (string.IsNullOrWhiteSpace(promptingText))
            {
                promptingText = string.Empty;
            }

            // GetTaskLabels reads LabelName as its filter. Resetting currentRowLabel to 0 makes
            // the next fetch ask for page 1 and clear the old results.
            LabelName = promptingText;

            currentRowLabel = 0;

            try
            {
                // Swapping in a new token source and cancelling the old one lets only the last
                // keystroke within 1500 ms survive its delay. A cancelled delay skips its
                // continuation (OnlyOnRanToCompletion), and the resulting cancellation is
                // swallowed by the catch. The continuation runs on the UI context because
                // GetTaskLabels touches controls.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();// cancel old task if exists

                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(async task => await GetTaskLabels(), CancellationToken.None,
                        TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {

            }
        }

        public async Task GetTaskLabels()
        {
            // The IsLabelBusy guard drops any call made while a fetch is running, such as a
            // load-on-demand during a search. A dropped call is not retried.
            if (IsLabelBusy)
                return;

            IsLabelBusy = true;
            try
            {
                leaveLabelList.IsEnabled = false;
                // Load-on-demand stays off for the whole fetch and is turned back on only when a
                // non-empty page arrives.
                _IsLoadOnDemandLabel = false;
                LabelBusyIndicator.IsBusy = true;

                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("currentMenu", "Label");

                var keyword = LabelName;

                JObject json = new JObject();
                // Pre-increment: after a reset to 0 the first request asks for page 1, the next
                // load-on-demand asks for page 2, and so on.
                json.Add("pageNumber", ++currentRowLabel);
                json.Add("pageSize", 10);
                json.Add("Filter", keyword.Trim());
                json.Add("LabelType", 4);

                var response = await HttpGlobalFunction.HttpPostSharedApi("api", "Label", "GetLabelsByType", json, true);

                // If the response has no "data" field, the collection is left as it was and
                // load-on-demand stays off, which ends paging.
                var jObject = JObject.Parse(response);

                if (jObject["data"] != null)
                {
                    LabelList = JsonConvert.DeserializeObject<List<LabelModel>>(jObject["data"].ToString());

                    // An empty page stops further load-on-demand calls; an empty first page also
                    // clears the collection, so a filter with no matches shows no results.
                    if (LabelList.Count == 0)
                    {
                        _IsLoadOnDemandLabel = false;
                        if (currentRowLabel == 1)
                        {
                            LabelCollection.Clear();
                        }
                    }
                    else
                    {
                        _IsLoadOnDemandLabel = true;
                        if (currentRowLabel == 1)
                        {
                            LabelCollection.Clear();
                        }

                        LabelCollection.AddRange(LabelList);

                        leaveLabelList.ItemsSource = LabelCollection;
                    }
                }



            }
            catch
            {
                // On failure, the page counter returns to 0 so the next fetch restarts from page
                // 1. The finally block also restores the list and indicator.
                leaveLabelList.IsEnabled = true;
                LabelBusyIndicator.IsBusy = false;
                currentRowLabel = 0;
            }
            finally
            {
                leaveLabelList.IsEnabled = true;
                LabelBusyIndicator.IsBusy = false;

                IsLabelBusy = false;
            }
        }

        void leaveLabelListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            var item = e.Item as LabelModel;

            // The popup closes before the label is shown. item is null if the tapped entry is not
            // a LabelModel.
            CloseLablePopup();

            ShowLabel(item);
        }

        async void leaveLabelListView_LoadOnDemand(object sender, EventArgs e)
        {
            // Further pages load only while the previous page returned rows and no fetch is
            // running.
            if (_IsLoadOnDemandLabel)
            {
                await GetTaskLabels();
            }
        }

        void CloseLablePopup()
        {
            LabelPopup.IsOpen = false;
        }


        void checkboxFullDay_IsCheckedChanged(System.Object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxFullDay.IsChecked == true)
            {
                // Mirrors the morning handler: select segment 2, clear the other two boxes, and
                // lock full day until another box is checked.
                segControl.SelectedSegment = 2;
                checkboxMorning.IsChecked = false;
                checkboxEvening.IsChecked = false;
                checkboxMorning.IsEnabled = true;
                checkboxEvening.IsEnabled = true;
                checkboxFullDay.IsEnabled = false;
            }
        }
    }
}
