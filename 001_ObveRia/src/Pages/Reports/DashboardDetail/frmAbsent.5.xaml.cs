using Acr.UserDialogs;
using ObveRia.Services;
using mobile.Services;
using Newtonsoft.Json;
using ObveRia.Effect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmAbsent : ContentPage
	{
	}
}
