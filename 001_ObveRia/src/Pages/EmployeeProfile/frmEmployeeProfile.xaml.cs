/*
 * Code-behind for a tabbed page, with its XAML compiled ahead of time, whose constructor only
 * builds the layout declared in XAML.
 */
using ObveRia.Statics;
using TabbedPage = Xamarin.Forms.TabbedPage;
using Xamarin.CommunityToolkit.UI.Views;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ObveRia.Pages.EmployeeProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEmployeeProfile : TabbedPage
    {
        public frmEmployeeProfile()
        {
            // Builds the tabs and named elements from the XAML; those elements do not exist until
            // this call.
            InitializeComponent();
        }
    }
}
