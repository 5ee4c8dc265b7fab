using Acr.UserDialogs;
using ObveRia.ViewModels;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.LocalNotification.AndroidOption;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms.Xaml.Internals;
using XF.Material.Forms.UI.Dialogs;
namespace ObveRia.Pages.DutyRosterPage;

public partial class frmMyRosterContentView : ContentView
{
}
