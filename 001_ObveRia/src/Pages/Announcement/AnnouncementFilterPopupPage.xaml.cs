/*
 * Popup for choosing an announcement filter. Each tap handler stores a label, broadcasts it
 * through MessagingCenter as "SelectedDate" with this page as sender, then closes the popup with
 * animation.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Announcement
{
    public partial class AnnouncementFilterPopupPage : PopupPage
    {
        /// <summary>
        /// Starts empty and is set just before each broadcast.
        /// </summary>
        string selected_Date = "";
        public AnnouncementFilterPopupPage()
        {
            InitializeComponent();

        }

        void ThisMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Month";
            // Subscribers receive the label only if they match this sender type and the
            // "SelectedDate" message name.
            MessagingCenter.Send<AnnouncementFilterPopupPage, string>(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync(true);
        }

        void LastMonthFilter(object sender, EventArgs e)
        {
            selected_Date = "By Last Month";
            MessagingCenter.Send<AnnouncementFilterPopupPage, string>(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync(true);
        }

        void ThisYearFilter(object sender, EventArgs e)
        {
            selected_Date = "By This Year";
            MessagingCenter.Send<AnnouncementFilterPopupPage, string>(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync(true);

        }

        void SavedPostsFilter(object sender, EventArgs e)
        {
            // This label is not a date range but uses the same message, so receivers must handle
            // it as well.
            selected_Date = "Saved Posts";
            MessagingCenter.Send<AnnouncementFilterPopupPage, string>(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
