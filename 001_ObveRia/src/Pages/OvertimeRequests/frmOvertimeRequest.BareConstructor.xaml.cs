/*
 * Part of a Xamarin.Forms page class; its parameterless constructor builds the XAML-declared
 * layout, and its appearing handler only calls the base behaviour.
 */
using Acr.UserDialogs;
using ObveRia.APIs;
using ObveRia.APIs.Employees;
using ObveRia.APIs.InternetConnections;
using ObveRia.APIs.Login;
using ObveRia.APIs.OvertimeRequests;
using ObveRia.BLL;
using ObveRia.BLL.AmendmentRequests;
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Models.TeamAttendance;
using Plugin.LatestVersion;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeRequest : Xamarin.Forms.ContentPage
    {
        public frmOvertimeRequest()
        {
            // Loads the compiled XAML, so named page elements exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page is shown, not just once.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
