/*
 * Builds the attendance page: loads its XAML, then applies the shared secondary background colour
 * and hands App.Background to Control.statusbarcolor.
 */
using CrossFAB.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.Stactics;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAttendance : ContentPage
    {
        public frmAttendance()
        {
            InitializeComponent();
            // Set after InitializeComponent so it overrides any background given in the XAML.
            this.BackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"];
            Control.statusbarcolor(App.Background);
        }
    }
}
