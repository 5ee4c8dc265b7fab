/*
 * Builds a notification page from its XAML and, in this part of the partial class, handles a tap
 * on the person icon by navigating to the "employeeinformation" Shell route.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;
using ObveRia.Services.Rest;
using ObveRia.Services.Interface;
using XF.Material.Forms.UI.Dialogs;
using ObveRia.Models.Local;
using ObveRia.Class;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using Xamarin.CommunityToolkit.UI.Views;
using ObveRia.Pages.Maintenance;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.ViewModels.DutySwapViewModel;
using Color = Xamarin.Forms.Color;
using Telerik.XamarinForms.Common;

namespace ObveRia.Pages.Notification
{
    public partial class frmNotification : ContentPage
    {
        #region "Decleration"
        List<Notifications> objNotification = new List<Notifications>();
        #endregion

        public frmNotification()
        {
            InitializeComponent();

        }

        #region [Event]
        /// <summary>
        /// The icon stays disabled while GoToAsync runs, so repeated taps cannot queue extra
        /// navigations; it is re-enabled after success or on any exception.
        /// </summary>
        async void Person_Navigation_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                personImg.IsEnabled = false;
                await Xamarin.Forms.Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception ex){ personImg.IsEnabled = true; }
        }
        #endregion
    }
}
