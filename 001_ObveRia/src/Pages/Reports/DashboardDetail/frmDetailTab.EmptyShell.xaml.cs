using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail {
    public partial class frmDetailTab : TabbedPage {
    }
}
