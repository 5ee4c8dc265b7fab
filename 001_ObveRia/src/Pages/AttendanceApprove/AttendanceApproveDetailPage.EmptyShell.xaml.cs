using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.BluetoothLE;
using Telerik.XamarinForms.Input;
using Xamarin.CommunityToolkit.Core;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.Controls.Dialogs;
using ObveRia.Resources;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace ObveRia.Pages.AttendanceApprove
{
    public partial class AttendanceApproveDetailPage : ContentPage
    {
    }
}
