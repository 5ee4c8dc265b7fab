using Acr.UserDialogs;
using ObveRia.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
	public partial class frmAbsent : ContentPage
	{
	}
}
