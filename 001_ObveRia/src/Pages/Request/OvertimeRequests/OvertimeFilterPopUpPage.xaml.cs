/*
 * Offers four overtime date-range filters in a popup. Each handler stores a fixed label,
 * broadcasts it through MessagingCenter under "SelectedDate" with this page as sender, then closes
 * the popup. Subscribers must register for this page type to receive the label.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Request.OvertimeRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OvertimeFilterPopUpPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Holds the label of the last filter tapped; it starts empty until a handler runs.
        /// </summary>
        string selected_Date = "";

        public OvertimeFilterPopUpPage()
        {
            InitializeComponent();
        }

        void ThisMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Month";

            // The label is sent before the popup closes.
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            // The pop is animated and not awaited, so the handler returns before the popup
            // finishes closing.
            PopupNavigation.Instance.PopAsync(true);
        }

        void LastMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By Last Month";

            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync(true);
        }

        void ThisYearFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Year";

            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync(true);
        }

        void LastYearFilter(object sender, EventArgs e)
        {
            selected_Date = "By Last Year";

            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
