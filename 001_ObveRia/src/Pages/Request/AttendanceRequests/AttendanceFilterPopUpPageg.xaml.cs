/*
 * Offers four date-range filters for attendance requests as a popup. Each handler stores a fixed
 * label, sends it through MessagingCenter as "SelectedDate" with this page as sender, then closes
 * the popup with animation, so subscribers must listen for this page type and message name.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Request.AttendanceRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceFilterPopUpPageg : PopupPage
    {
        /// <summary>
        /// Every handler overwrites this before sending, so the initial empty value is never sent.
        /// </summary>
        string selected_Date = "";  
        public AttendanceFilterPopUpPageg()
        {
            InitializeComponent();
        }

        private void ThisMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Month";
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            // PopAsync is not awaited, so the handler returns while the close animation is still
            // running.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private void LastMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By Last Month";
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private void ThisYearFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Year";
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private void LastYearFilter(object sender, EventArgs e)
        {
            selected_Date = "By Last Year";
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

    }
}
