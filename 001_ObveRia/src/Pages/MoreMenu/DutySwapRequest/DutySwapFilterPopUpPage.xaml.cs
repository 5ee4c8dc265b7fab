using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.MoreMenu.DutySwapRequest
{
    /// <summary>
    /// The period filter of the duty swap request list: the chosen period's name goes back in a
    /// "SelectedDate" message, as the other request lists' filter popups do.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DutySwapFilterPopUpPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public DutySwapFilterPopUpPage()
        {
            InitializeComponent();
        }

        void Select(string selected_Date)
        {
            MessagingCenter.Send(this, "SelectedDate", selected_Date);
            PopupNavigation.Instance.PopAsync(true);
        }

        void ThisMonthFilter(object sender, EventArgs e) => Select("By This Month");
        void LastMonthFilter(object sender, EventArgs e) => Select("By Last Month");
        void ThisYearFilter(object sender, EventArgs e) => Select("By This Year");
        void LastYearFilter(object sender, EventArgs e) => Select("By Last Year");
    }
}
