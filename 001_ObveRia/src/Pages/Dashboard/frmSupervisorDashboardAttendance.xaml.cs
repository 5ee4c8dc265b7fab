/*
 * Shows a supervisor dashboard that, each time the page appears, selects the monthly approval item
 * over the daily attendance one and reloads both attendance views.
 */
using System;
using Telerik.XamarinForms.PdfViewer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmSupervisorDashboardAttendance : ContentPage
    {
        public frmSupervisorDashboardAttendance()
        {
            InitializeComponent();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            MonthlyApproval.IsSelected = true;
            DailyAttendance.IsSelected = false;
            // Both views reload on every appearance, not only the first, so returning to this page
            // refreshes their data.
            viwMonthlyAtt.LoadSupervisorDashboard();
            viwDailyAtt.LoadDailyattendanceSupervisor();

        }
    }
}
