/*
 * Loads the overtime request history each time the page appears and shows it as a list with total
 * overtime and balance summaries. When an employee id was passed in, the id goes out in a POST
 * body; otherwise a GET is sent. The response's "data" array is deserialized into OtHistory items,
 * whose durations and balances are summed into the two TimeSpan fields and shown as "hh : mm". An
 * empty array hides the summaries and shows a no-data icon. The back button pops the current page.
 */
using System;
using System.Collections.Generic;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmClaimSelect : ContentPage
    {
        // json string
        string get_leavehistory;
        /// <summary>
        /// Holds the parsed response envelope, whose "data" field is the source for OtHistoryList.
        /// </summary>
        JObject objLeaveHistory = new JObject();
        /// <summary>
        /// Replaced on each successful load and bound directly as the list's ItemsSource.
        /// </summary>
        List<OtHistory> OtHistoryList = new List<OtHistory>(); //history list

        // login page will pass employee id when staff isn't login yet
        private string val;
        /// <summary>
        /// A null val1 selects the GET branch in ContentPage_Appearing instead of the POST with an
        /// id.
        /// </summary>
        public frmClaimSelect(string val1 = null)
        {
            InitializeComponent();
            val = val1; //get employee id for login
        }

        /// <summary>
        /// Public running totals, reset at the start of every appearance so that returning to the
        /// page does not add to the previous sums.
        /// </summary>
        public TimeSpan totalOvertimes = new TimeSpan();
        public TimeSpan balancetimes = new TimeSpan();

        // return list when refresh or load page (only content)
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Every control update after each await then happens on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Both the normal path and the catch end the refresh and re-enable the list,
                    // so the page is never left locked.
                    ListViewLeaveSelect.BeginRefresh(); // activate loading
                    this.overtime_list.IsEnabled = false; // disable all action

                    totalOvertimes = new TimeSpan();
                    balancetimes = new TimeSpan();

                    JObject input = new JObject();
                    input.Add("EmployeeId", val);
                    input.Add("EmployeeName", "Alex");
                    input.Add("RequestPage", 1);

                    //checking it have employee id or not
                    if (val != null)
                    {
                        // The input object is only sent on this path; the GET below carries no
                        // body.
                        get_leavehistory = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "RetrieveOTRequestHistory", input, true, null);
                    }
                    else
                    {
                        get_leavehistory = await HttpGlobalFunction.HttpGetShareApi("api", "ClaimRequest", "RetrieveOTRequestHistory", true, null);
                    }

                    // A literal "false" response is treated as no result. The list and labels keep
                    // whatever they showed before, and only the loading state is cleared.
                    if (get_leavehistory != "false")
                    {
                        // parse json to object class
                        objLeaveHistory = JObject.Parse(get_leavehistory);
                        // A response without a "data" field makes the indexer return null, so
                        // ToString throws and the catch shows the error alert.
                        OtHistoryList = JsonConvert.DeserializeObject<List<OtHistory>>(objLeaveHistory["data"].ToString());

                        if (OtHistoryList.Count > 0)
                        {
                            // get total time
                            foreach (OtHistory t in OtHistoryList)
                            {
                                // Each OvertimeDuration must parse as a TimeSpan ("hh:mm" style);
                                // one bad entry throws and the catch ends the refresh.
                                totalOvertimes = totalOvertimes.Add(TimeSpan.Parse(t.OvertimeDuration));
                                // Balance is already a TimeSpan, so it is added without parsing.
                                balancetimes = balancetimes.Add(t.Balance);
                            }

                            // Whole days are folded into hours so totals over 24 hours are not
                            // lost. For example, 1 day 2 h 5 min gives "26" and "5".
                            string tempTotalTimeHour = (totalOvertimes.Days * 24 + totalOvertimes.Hours).ToString();
                            string tempTotalTimeMinute = totalOvertimes.Minutes.ToString();

                            string tempBalanceTimeHour = (balancetimes.Days * 24 + balancetimes.Hours).ToString();
                            string tempBalanceTimeMinute = balancetimes.Minutes.ToString();

                            // Only single-digit values are padded, so 3 h 7 min shows "03 : 07"
                            // and 26 h 5 min shows "26 : 05". Three-digit hours stay as they are.
                            if (tempTotalTimeHour.Length == 1)
                            {
                                tempTotalTimeHour = "0" + tempTotalTimeHour;
                            }

                            if (tempTotalTimeMinute.Length == 1)
                            {
                                tempTotalTimeMinute = "0" + tempTotalTimeMinute;
                            }

                            if (tempBalanceTimeHour.Length == 1)
                            {
                                tempBalanceTimeHour = "0" + tempBalanceTimeHour;
                            }

                            if (tempBalanceTimeMinute.Length == 1)
                            {
                                tempBalanceTimeMinute = "0" + tempBalanceTimeMinute;
                            }

                            this.totalOvertime.Text = tempTotalTimeHour + " : " + tempTotalTimeMinute;
                            this.BalanceHours.Text = tempBalanceTimeHour + " : " + tempBalanceTimeMinute;

                            // Bound only after both summary labels are filled, so the list and
                            // totals come from the same load.
                            this.ListViewLeaveSelect.ItemsSource = OtHistoryList;

                            this.totalOvertime.IsVisible = true;
                            this.totalHours.IsVisible = true;
                            this.Balance.IsVisible = true;
                            this.BalanceHours.IsVisible = true;
                            this.Nodataicon.IsVisible = false;

                        }
                        else
                        {
                            //leave list isn't have data
                            this.ListViewLeaveSelect.ItemsSource = null;
                            // Totals labels are hidden here, so only the empty-state picture
                            // shows.
                            this.totalOvertime.IsVisible = false;
                            this.totalHours.IsVisible = false;
                            this.Balance.IsVisible = false;
                            this.BalanceHours.IsVisible = false;
                            this.Nodataicon.IsVisible = true;
                        }
                    }
                    // Only reached without an exception; the catch below clears the loading
                    // state after a throw.
                    this.ListViewLeaveSelect.EndRefresh();
                    this.overtime_list.IsEnabled = true;
                }
                catch (Exception)
                {
                    this.ListViewLeaveSelect.EndRefresh();
                    this.overtime_list.IsEnabled = true;
                    await DisplayAlert("Error", "Unable to load overtime history.", "OK");
                }
            });
        }

        // back pages
        private void BackButtonPressed(object sender, EventArgs e)
        {
            // The returned task is not awaited. The handler returns at once while the page is
            // popped.
            Shell.Current.Navigation.PopAsync();
        }
    }
}
