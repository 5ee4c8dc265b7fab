using System.Net.Http.Headers;

using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.UI;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material;
using XF.Material.Forms.UI.Dialogs;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Plugin.Messaging;

using Plugin.Media;
using Plugin.Media.Abstractions;

using FFImageLoading;
using FFImageLoading.Forms;

using ObveRia.Models;
using ObveRia.Services;




using Plugin.Multilingual;

using Plugin.Connectivity;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;



namespace ObveRia.Pages.ClaimApprove
{
    public partial class frmClaimApprove : ContentPage
    {
        
    }
}
