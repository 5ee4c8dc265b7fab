using ObveRia.CustomControls;
using ObveRiaRSAppServices.Odata;
using Microsoft.AppCenter.Crashes;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viwMonthlyApproval : ContentView
    {
    }
}
