/*
 * Builds the dashboard page's visual tree from its XAML at runtime and connects the named elements
 * to the page's fields, then handles a tap on the profile area by opening a popup.
 * __InitComponentRuntime has to run before any code reads these fields, because each one is filled
 * only by its lookup here. The fields cover several kinds of element: the refresh view, supervisor
 * tabs for daily and monthly attendance, rule lists, the daily task view, and the custom
 * navigation bar with its profile, notification and page-switch buttons. ProfileTap_Tapped needs
 * the popup field that this loader sets.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using ObveRia.Community.TimeAttendance.Models;
using ObveRia.Community.TimeAttendance.Repository;
using ObveRia.Pages.Dashboard.Template;
using ObveRia.Services;
using ObveRia.Services.Plugins.VersionCheck;
using ObveRia.Util;
using ObveRia.Util.Tokens;
using ObveRia.Validation;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ObveRia.Util.DeviceInformationHelper;
using ObveRia.ViewModel;
using ObveRia.DataController;
using ObveRia.Controllers;
using ObveRia.Pages.MyRecord;
using ObveRia.Controls;
using ObveRia.Pages.VisitCheckInOut;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Does at runtime what generated InitializeComponent code would do: it loads the XAML,
        /// then assigns each x:Name element to its field, one lookup per field.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // Loading must come first. Parsing the XAML creates the elements and registers their
            // x:Name values in this page's name scope, so no lookup below can find anything until
            // this call has run.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(DashboardPage));
            // Each lookup needs the string to match the x:Name in the XAML exactly and the generic
            // type to match the element. If no element has that name, the field stays null.
            OverallStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "OverallStack");
            refresh = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RefreshView>(this, "refresh");
            Transactionframe = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Transactionframe");
            MainOrHolidayStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "MainOrHolidayStack");
            holidayOffday = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "holidayOffday");
            stkDailyAttendanceList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stkDailyAttendanceList");
            superV = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "superV");
            // The supervisor area is built from Telerik primitives: a RadTabView whose TabViewItem
            // and TabViewHeaderItem pairs hold the daily and monthly content views.
            supervisorTabView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Primitives.RadTabView>(this, "supervisorTabView");
            DailyAttendance = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Primitives.TabViewItem>(this, "DailyAttendance");
            Daily = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Primitives.TabViewHeaderItem>(this, "Daily");
            // viwDailyAttendanceSupervisor and viwMonthlyApproval are written without a namespace,
            // so they resolve through this file's using directives.
            viwDailyAtt = global::Xamarin.Forms.NameScopeExtensions.FindByName<viwDailyAttendanceSupervisor>(this, "viwDailyAtt");
            MonthlyApproval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Primitives.TabViewItem>(this, "MonthlyApproval");
            Monthly = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Primitives.TabViewHeaderItem>(this, "Monthly");
            viwMonthlyAtt = global::Xamarin.Forms.NameScopeExtensions.FindByName<viwMonthlyApproval>(this, "viwMonthlyAtt");
            GridData = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "GridData");
            abs = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "abs");
            fframe = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "fframe");
            absstackmain = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "absstackmain");
            absLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "absLayout");
            // imgUp and imgDown are SVG images from FFImageLoading. They are looked up separately,
            // so each can be shown or hidden on its own.
            imgUp = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::FFImageLoading.Svg.Forms.SvgCachedImage>(this, "imgUp");
            popup = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Primitives.RadPopup>(this, "popup");

            ruleList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.DataControls.RadListView>(this, "ruleList");
            // The lookup uses the app's own IScrollViewControl type, not a stock ScrollView, so
            // the XAML element has to be that control.
            ItemScroll = global::Xamarin.Forms.NameScopeExtensions.FindByName<ObveRia.Controls.IScrollViewControl>(this, "ItemScroll");
            ItemsListView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView>(this, "ItemsListView");

            rulecollection = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.DataControls.RadListView>(this, "rulecollection");
            imgDown = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::FFImageLoading.Svg.Forms.SvgCachedImage>(this, "imgDown");
            // This field has the same name as its type, so the type is fully qualified to keep the
            // lookup unambiguous.
            DailyTaskView = global::Xamarin.Forms.NameScopeExtensions.FindByName<ObveRia.Pages.VisitCheckInOut.DailyTaskView>(this, "DailyTaskView");
            TopLayer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "TopLayer");
            FakeNavigationBar = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "FakeNavigationBar");
            ProfileTap = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "ProfileTap");
            // The user photo is a CircleImage from the ImageCircle plugin, and the notification
            // badge is the app's own BadgeView.
            imgLoginUserPhoto = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ImageCircle.Forms.Plugin.Abstractions.CircleImage>(this, "imgLoginUserPhoto");
            lblUserName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblUserName");
            welcomeandbirthday = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "welcomeandbirthday");
            FilterStk = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "FilterStk");
            notiImg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "notiImg");
            notiCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ObveRia.Views.BadgeView>(this, "notiCount");
            PageChangeButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "PageChangeButton");
            monthlyButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "monthlyButton");
            supervisorButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "supervisorButton");
            dailyTaskButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "dailyTaskButton");
        }
         /// <summary>
         /// Shows the Telerik popup when the profile area is tapped. It depends on
         /// __InitComponentRuntime having already assigned the popup field.
         /// </summary>
         private async void ProfileTap_Tapped(object sender, EventArgs e)
        {
            // The try block keeps an exception inside this event handler from propagating out of
            // it.
            try
            {
                // Setting IsOpen to true opens the RadPopup. If the lookup for "popup" found
                // nothing, this line throws, and the catch below handles it.
                popup.IsOpen = true;
            }
            catch (Exception er)
            {
                // Any exception here, including one from a null popup field, goes to
                // GlobalFunctions.SendToAppCenter. Nothing is rethrown, so the tap ends quietly
                // with no popup shown.
                GlobalFunctions.SendToAppCenter(er);
            }
            
            
        }
    }
}
