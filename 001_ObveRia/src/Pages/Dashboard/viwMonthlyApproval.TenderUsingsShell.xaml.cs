using FFImageLoading.Forms;
using ObveRia.Helpers.Database;
using ObveRia.Helpers.Global;
using ObveRia.Helpers.Synchronization;
using ObveRia.Helpers.Utilities;
using ObveRia.Helpers.WebServices;
using ObveRia.Pages.Tender;
using ObveRia.UIComponents.ListItems;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viwMonthlyApproval : ContentView
    {
    }
}
