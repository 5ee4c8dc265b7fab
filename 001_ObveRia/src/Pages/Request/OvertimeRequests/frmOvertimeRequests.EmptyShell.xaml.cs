using System.Net.Http;
using ObveRia.BusinessLogic;
using ObveRia.Widgets;
using ObveRia.Pages.Core;
using ObveRia.DataAccess;
using ObveRia.DataObject;
using ObveRia.Services;
using ObveRia.ServicesHandler.Requests;
using ObveRia.Validators;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Request.OvertimeRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeRequests : ContentPage
    {
    }
}
