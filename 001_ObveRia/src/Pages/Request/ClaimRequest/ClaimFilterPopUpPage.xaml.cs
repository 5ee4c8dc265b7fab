/*
 * Popup that lets the user pick one of three claim date ranges. Each handler stores a fixed label
 * and broadcasts it as a string through MessagingCenter under "SelectedDate" with this page as
 * sender, then closes the popup. A listener must subscribe for this sender type and message name
 * to receive the label.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;

namespace ObveRia.Pages.Request.ClaimRequest
{
    public partial class ClaimFilterPopUpPage : PopupPage
    {
        private string selected_Date = "";
        public ClaimFilterPopUpPage()
        {
            InitializeComponent();
        }

        private void ThisMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Month";
            // The label is sent before the popup is popped, and the pop is not awaited.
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
    }
}
