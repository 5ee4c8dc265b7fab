#pragma warning disable XF0002

using ObveRia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmDetailTab : TabbedPage
    {
    }
}
