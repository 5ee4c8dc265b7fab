using ObveRia.Pages.ChatPage.Model;
using ObveRia.Pages.DutyRosterPage.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.DutyRosterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmTeamRosterContentView : ContentView
    {
        // XamlFilePath: Pages\DutyRosterPage\frmTeamRosterContentView.xaml
    }
}
