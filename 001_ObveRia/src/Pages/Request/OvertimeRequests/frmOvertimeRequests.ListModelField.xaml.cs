/*
 * Gives the overtime requests page its OvertimeRequests_VM view model.
 */
using System;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.ViewModels;
using ObveRia.Views;
using Microsoft.AppCenter.Analytics;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace ObveRia.Pages.Request.OvertimeRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeRequests : ContentPage
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so this is set, once per page
        /// instance, before any page code can read it.
        /// </summary>
        OvertimeRequests_VM overtimerequest_list = new OvertimeRequests_VM();
    }
}
