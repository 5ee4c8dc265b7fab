using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObveRia.Services;

using MvvmHelpers;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmDetailTab : TabbedPage
    {

    }
}
