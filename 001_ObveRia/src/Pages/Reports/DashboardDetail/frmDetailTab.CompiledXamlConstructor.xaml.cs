/*
 * A tabbed page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDetailTab : TabbedPage
    {
        public frmDetailTab()
        {
            // Loads the content declared in XAML; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
