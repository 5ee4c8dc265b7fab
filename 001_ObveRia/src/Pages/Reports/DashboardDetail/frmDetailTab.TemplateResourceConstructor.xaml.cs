/*
 * Builds a XAML-compiled tabbed page whose constructor does nothing but load its markup.
 */
using Acr.UserDialogs;
using ObveRia.Statics;
using ObveRia.ViewModels.Summary;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDetailTab: TabbedPage
	{
		public frmDetailTab()
		{
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
            
		}
	}
}
