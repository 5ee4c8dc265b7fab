/*
 * Defines a Xamarin.Forms tabbed page, compiled from XAML, that keeps a Newtonsoft JSON object
 * field and passes its appearing event on to the base TabbedPage.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.IO.IsolatedStorage;
using System.Net.Mime;
using Xamarin.Forms.Xaml;
using ObveRia;
using Plugin.Connectivity;
using System.Runtime.ConstrainedExecution;
using Xamarin.Essentials;
using XF.Material.Forms.UI.Dialogs;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDetailTab : TabbedPage
    {
        private JObject att_json;
        protected override void OnAppearing()
        {
            var d = "";
            // Calling the base keeps the appearing handling that TabbedPage and its ancestors
            // define.
            base.OnAppearing();
        }
    }
}
