/*
 * Shows a date-picker popup; the filter tap broadcasts the picked date through MessagingCenter and
 * closes it, while the close tap closes it without sending anything.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceSummary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceSummaryFilterPopUpPage : PopupPage
    {
        public AttendanceSummaryFilterPopUpPage()
        {
            InitializeComponent();
            // Presets the picker to today at midnight.
            pickdate.Date = DateTime.Now.Date;
        }

        async void Close_TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void Filter_TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            DateTime send_Date = pickdate.Date;
            // Subscribers only receive this if they register with this page type, this exact key
            // and a DateTime argument.
            MessagingCenter.Send<AttendanceSummaryFilterPopUpPage, DateTime>(this, "Filter_Date_Object", send_Date);

            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
