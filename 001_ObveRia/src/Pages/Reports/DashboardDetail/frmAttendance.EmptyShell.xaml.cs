using Telerik.XamarinForms.DataVisualization.Palettes;
using ObveRia.ViewModels;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmAttendance : ContentPage
    {
        #region Properties   

        #endregion
    }
}
