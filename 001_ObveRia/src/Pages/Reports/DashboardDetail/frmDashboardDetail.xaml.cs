/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; construction only
 * loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDashboardDetail : ContentPage
    {
        #region Constructors
        public frmDashboardDetail()
        {
            InitializeComponent();
        }
        #endregion
    }
}
