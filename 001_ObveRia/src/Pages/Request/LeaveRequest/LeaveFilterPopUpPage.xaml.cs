/*
 * Popup that lets the user pick one of four leave date ranges, in the same way as the claim
 * filter. Each handler sets a fixed label, sends it via MessagingCenter as "SelectedDate" from
 * this page type, and then dismisses the popup without awaiting it. Because the sender type
 * differs, claim and leave listeners stay separate.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;

namespace ObveRia.Pages.Request.LeaveRequest
{
    public partial class LeaveFilterPopUpPage : PopupPage
    {
        /// <summary>
        /// Overwritten by every handler just before it is sent, so it only ever holds the latest
        /// choice.
        /// </summary>
        private string selected_Date = "";
        public LeaveFilterPopUpPage()
        {
            InitializeComponent();
        }

        private void ThisMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Month";
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync();
        }
        private void LastMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By Last Month";
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync();
        }
        private void ThisYearFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Year";
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync();
        }
        /// <summary>
        /// This fourth option has no counterpart in the claim filter, so listeners for this page
        /// must also handle the "By Last Year" label.
        /// </summary>
        private void LastYearFilter(object sender, EventArgs e)
        {
            selected_Date = "By Last Year";
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync();
        }
    }
}
