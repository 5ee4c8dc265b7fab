/*
 * Handles the claim request form's UI events: it keeps three leave-period checkboxes and a
 * three-segment control showing the same choice, keeps the start and end dates in order and shows
 * an inclusive day count, and runs a debounced, paged label search in a popup. The label search
 * shares the fields currentRowLabel, LabelName, IsLabelBusy and _IsLoadOnDemandLabel between the
 * text-changed handler, the load-on-demand handler and GetTaskLabels. ShowLeaveFromOT sets
 * _isLeaveFromOt, which switches the visible form sections and also picks the LabelType sent with
 * each label query.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimRequests
{
    public partial class frm_ClaimRequest : ContentPage
    {
        #region FE function

        private void SegControl_LeaveRequest(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            SegmentedControl.FormsPlugin.Abstractions.SegmentedControl seg = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;

            // Segment 0 checks morning, 1 checks evening, and any other value falls through to
            // full day, so exactly one checkbox ends up checked.
            if (SegControl.SelectedSegment == 0)
            {
                checkboxMorningLeave.IsChecked = true;
                checkboxEveningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = false;

            }
            else if (SegControl.SelectedSegment == 1)
            {
                checkboxEveningLeave.IsChecked = true;
                checkboxMorningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = false;
            }
            else
            {
                checkboxMorningLeave.IsChecked = false;
                checkboxEveningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = true;

            }
        }

        private async void BackButton(object sender, EventArgs e)
        {
            // Pops this page off the Shell navigation stack.
            await Shell.Current.Navigation.PopAsync();

        }

        private void CheckMorning(object sender, EventArgs e)
        {
            // The `as` cast gives null for other event types, which does no harm because the
            // handler never reads e. The handler runs before the checkbox is set, so it only
            // clears the other options here if morning was already checked.
            CheckboxMorningLeave_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
            checkboxMorningLeave.IsChecked = true;
        }


        private void CheckboxMorningLeave_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            // Only reacts when the box is turned on. Unchecking clears nothing, so all three boxes
            // can end up unchecked while SegControl keeps its last segment.
            if (checkboxMorningLeave.IsChecked == true)
            {
                checkboxEveningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = false;
                SegControl.SelectedSegment = 0;

            }
        }

        private void CheckEvening(object sender, EventArgs e)
        {
            CheckboxEveningLeave_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
            checkboxEveningLeave.IsChecked = true;
        }
        private void CheckboxEveningLeave_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxEveningLeave.IsChecked == true)
            {
                checkboxMorningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = false;
                SegControl.SelectedSegment = 1;
            }
        }
        private void CheckFullDay(object sender, EventArgs e)
        {
            CheckboxFullDayLeave_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
            checkboxFullDayLeave.IsChecked = true;
        }
        private void CheckboxFullDayLeave_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxFullDayLeave.IsChecked == true)
            {
                checkboxEveningLeave.IsChecked = false;
                checkboxMorningLeave.IsChecked = false;
                SegControl.SelectedSegment = 2;
            }
        }


        private void claimDate_Clicked(object sender, DateChangedEventArgs e)
        {
            try
            {
                // "d" on an int is plain decimal, so day 5 shows as "5". The month uses en-GB so
                // the abbreviation (e.g. "Mar") does not follow the device culture.
                selectedDay.Text = ClaimStartDate.Date.Day.ToString("d");
                selectedMonth.Text = ClaimStartDate.Date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
                // If the start moves past the end, the end is pulled forward to match. For
                // example, start 10 Mar with end 8 Mar makes the end 10 Mar, and the total becomes
                // 1.
                if (ClaimStartDate.Date > ClaimToDate.Date)
                {
                    ClaimToDate.Date = ClaimStartDate.Date;
                }
                CalculatingDate();
            }
            catch (Exception)
            {

            }
        }
        private void dtpTo_Clicked(object sender, DateChangedEventArgs e)
        {
            try
            {
                ToSelectDay.Text = ClaimToDate.Date.Day.ToString("d");
                ToSelectMonth.Text = ClaimToDate.Date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
                // This is the reverse case: an end date before the start pulls the start back to
                // the end.
                if (ClaimStartDate.Date > ClaimToDate.Date)
                {
                    ClaimStartDate.Date = ClaimToDate.Date;
                }
                CalculatingDate();
            }
            catch (Exception)
            {

            }
        }

        public void CalculatingDate()
        {
            // The count includes both ends: 1 Mar to 3 Mar is 2 days apart, plus one gives 3. The
            // same day on both pickers gives 1.
            var ts2 = ClaimToDate.Date - ClaimStartDate.Date;
            var Totalday = ts2.TotalDays + 1;
            Total.Text = Totalday.ToString();
        }

        private void ClaimLabelTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Tapping the label field and focusing it (ShowLabelPopup) both open the same popup.
            LabelPopup.IsOpen = true;
        }


        private void ShowLabelPopup(object sender, FocusEventArgs e)
        {
            LabelPopup.IsOpen = true;
        }
        private async void SearchBar_LabelTextChanged(object sender, TextChangedEventArgs e)
        {
            var keyword = e.NewTextValue;
            // Blank or whitespace-only text becomes an empty filter. Resetting currentRowLabel to
            // 0 makes the next fetch request page 1, which replaces the list.
            if (String.IsNullOrWhiteSpace(keyword))
            {
                keyword = String.Empty;
            }
            LabelName = keyword;
            currentRowLabel = 0;
            try
            {
                // Swapping in a new token source and cancelling the old one aborts any earlier
                // pending delay. Only text left unchanged for 1.5 seconds triggers a fetch. A
                // cancelled delay skips the continuation because of OnlyOnRanToCompletion, and the
                // resulting TaskCanceledException lands in the empty catch.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token).ContinueWith(
                    async (task) => {
                        // The continuation runs on the UI synchronization context because
                        // GetTaskLabels touches controls. Since the lambda is async, the outer
                        // await only waits until the fetch has started.
                        await GetTaskLabels();
                    },
                    CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {

            }
        }

        public async Task GetTaskLabels()
        {
            // A call made while a fetch is running returns at once; it is dropped, not queued.
            if (IsLabelBusy) return;
            IsLabelBusy = true;
            try
            {
                TelerikLabelList.IsEnabled = false;
                _IsLoadOnDemandLabel = false;
                LabelBusyIndicator.IsBusy = true;

                // The page number goes up before the request, so pages start at 1 after a reset to
                // 0. The page size is always 10.
                currentRowLabel = currentRowLabel + 1;
                JObject json1 = new JObject {
                        { "pageNumber", currentRowLabel },
                        { "pageSize", 10 },
                        { "Filter", LabelName.Trim() },
                    };

                // LabelType is 1 in leave-from-OT mode and 0 otherwise.
                if (_isLeaveFromOt)
                {
                    json1.Add("LabelType", 1);
                }
                else
                {
                    json1.Add("LabelType", 0);
                }

                // The response is parsed as a JSON object whose "data" holds LabelModel items. If
                // "data" is missing, the list is left as it was, and _IsLoadOnDemandLabel stays
                // false from the line above, so further paging stops.
                string fetchData = await HttpGlobalFunction.HttpPostSharedApi("api", "Label", "GetLabelsByType", json1, true);

                JObject task = JObject.Parse(fetchData);
                if (task["data"] != null)
                {
                    LabelList = JsonConvert.DeserializeObject<List<LabelModel>>(task["data"].ToString());
                    if (LabelList.Count == 0)
                    {
                        // An empty page turns off load-on-demand, so scrolling no longer asks for
                        // more pages until a new search.
                        _IsLoadOnDemandLabel = false;
                        if (currentRowLabel == 1)
                            LabelCollection.Clear();
                    }
                    else
                    {
                        _IsLoadOnDemandLabel = true;
                        // Only the first page replaces the collection; later pages append. An
                        // empty first page clears the previous results.
                        if (currentRowLabel == 1)
                            LabelCollection.Clear();
                        LabelCollection.AddRange(this.LabelList);

                        TelerikLabelList.ItemsSource = LabelCollection;
                    }
                }
            }
            catch
            {
                // On any failure the page counter goes back to 0, so the next fetch starts over at
                // page 1.
                TelerikLabelList.IsEnabled = true;
                LabelBusyIndicator.IsBusy = false;
                currentRowLabel = 0;
            }
            finally
            {
                // The finally block always runs, so the list is re-enabled and IsLabelBusy is
                // cleared even after an exception.
                TelerikLabelList.IsEnabled = true;
                LabelBusyIndicator.IsBusy = false;
                IsLabelBusy = false;
            }
        }

        private void LabelListView_ItemTapped(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            LabelModel labelObj = e.Item as LabelModel;
            // The popup is closed before the tapped label is shown as the selection.
            CloseLocationPopup();
            ShowLabel(labelObj);

        }
        private void CloseLocationPopup()
        {
            LabelPopup.IsOpen = false;
        }

        private void ShowLabel(LabelModel labelObj)
        {
            // The choice is stored in selectedLabel, and the placeholder claimlbl is swapped for
            // the frame showing the label name. RemoveLabel_Tapped swaps them back.
            selectedLabel = labelObj;
            claimlbl.IsVisible = false;

            selectedClaimLbl.Text = labelObj.LabelName;
            claimLblFrame.IsVisible = true;
        }

        private async void LabelListView_LoadOnDemand(object sender, EventArgs e)
        {
            // The next page is fetched only while the last page returned items.
            if (_IsLoadOnDemandLabel)
            {
                await GetTaskLabels();
            }
        }

        private void RemoveLabel_Tapped(object sender, EventArgs e)
        {
            try
            {
                claimLblFrame.IsVisible = false;
                claimlbl.IsVisible = true;
                // The selection is reset to a new empty LabelModel rather than null.
                selectedLabel = new LabelModel();
            }
            catch (Exception)
            {

            }
        }

        private async void btnReviewApproverStatus_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The whole page stays disabled until the push finishes, so repeated taps cannot
                // start another navigation meanwhile. It is re-enabled on both the success path
                // and the error path.
                claimRequestPage.IsEnabled = false;
                string claimRequestIDVal = claimRequest.ClaimRequestIDval;
                string empId = claimRequest.val;
                await Navigation.PushAsync(new ClaimReviewApproverStatusPage(claimRequestIDVal, empId));
                claimRequestPage.IsEnabled = true;
            }
            catch (Exception)
            {
                claimRequestPage.IsEnabled = true;
            }
        }

        #endregion

        #region Default Function

        private void ShowLeaveFromOT(bool isLeaveFromOT)
        {
            _isLeaveFromOt = isLeaveFromOT;
            // Leave-from-OT mode shows the OT label, review and checkbox sections, and hides the
            // from-date, claim date and value sections.
            if (_isLeaveFromOt)
            {
                LeavefromOtlbl.IsVisible = true;
                ReviewMyOtStk.IsVisible = true;
                LeaveFromOtCheckBoxStk.IsVisible = true;
                txtFromDate.IsVisible = false;

                ClaimDateStk.IsVisible = false;
                ValueStk.IsVisible = false;
            }
            else
            {
                LeavefromOtlbl.IsVisible = false;
                ReviewMyOtStk.IsVisible = false;
                LeaveFromOtCheckBoxStk.IsVisible = false;
                txtFromDate.IsVisible = true;
                // The claim date section is shown again only when claimRequest is null. Otherwise
                // its visibility is left as it was.
                if (claimRequest == null)
                {
                    ClaimDateStk.IsVisible = true;
                }
                ValueStk.IsVisible = true;
            }
        }
        #endregion
    }

}
