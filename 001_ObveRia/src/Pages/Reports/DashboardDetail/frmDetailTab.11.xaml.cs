#pragma warning disable XF0002

using ObveRia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;
using ObveRia.DAO.Tables.Repoting_SQL;
using ObveRia.Languages;
using ObveRia.Controls.DBSubmit;
using ObveRia.Pages.Repoting_SQL;
using ObveRia.DAO.Repoting_SQL;
using ObveRia.Pages.POS;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDetailTab : TabbedPage
    {
    }
}
