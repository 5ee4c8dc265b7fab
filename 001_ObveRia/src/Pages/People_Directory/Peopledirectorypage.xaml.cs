/*
 * Shows a people directory backed by PeopleDirectoryViewModel and lets the user narrow it through
 * a filter popup. Tapping the filter opens frmFilterforPages and then subscribes this page to the
 * popup's "Filters" message for the current platform. When that message arrives, its fields are
 * copied onto the view model, paging is reset, and LoadPeopleDirectory reloads the list. The view
 * model is the state shared between the handler and the page's bindings.
 */
using ObveRia.Pages.FilterforPages;
using ObveRia.Statics;
using ObveRia.ViewModels.PeopleDirectoryViewModel;
using Newtonsoft.Json;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory
{
    public partial class Peopledirectorypage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also set as BindingContext, so filter values written
        /// here are the ones the bindings and LoadPeopleDirectory see.
        /// </summary>
        PeopleDirectoryViewModel PeopledirectoryViewModel;
        System.Collections.Generic.List<Models.Local.Notifications> objNotification = new System.Collections.Generic.List<Models.Local.Notifications>();
        System.Resources.ResourceManager resmgr = new System.Resources.ResourceManager("ObveRia.Resources.AppResources", typeof(Helpers.TranslateExtension).Assembly);
        System.Threading.CancellationTokenSource throttleCts = new System.Threading.CancellationTokenSource();
        // What the filter popup sends back (its "Filters" message carries an object).
        dynamic filters;
        /// <summary>
        /// Guard for peopledirectoryfilter: while it is true, further taps return at once without
        /// opening another popup.
        /// </summary>
        bool LoadStatus;
        bool fromPhCall;
        /// <summary>
        /// Starts true, so the default sort order is ascending.
        /// </summary>
        bool sortassending = true;
        bool employeenameselect, enrollnumberselect, employeecodeselect, nrcselect, phoenumberselect;

        public Peopledirectorypage()
        {
            InitializeComponent();
            // Assigning both in one expression keeps the field and BindingContext pointing at the
            // same instance.
            BindingContext = PeopledirectoryViewModel = new PeopleDirectoryViewModel();
        }

        async void peopledirectoryfilter(System.Object sender, System.EventArgs e)
        {
            if (LoadStatus == true)
            {
                return;
            }
            // Set before the await, so a second tap that arrives while the popup is still being
            // pushed is rejected by the check above.
            LoadStatus = true;
            await PopupNavigation.Instance.PushAsync(new frmFilterforPages(""));
            if (Device.RuntimePlatform == "Android")
            {
                // MessagingCenter delivers only "Filters" messages whose sender is a
                // FilterforpagesAndroidcontent, so the Android and iOS branches differ only in the
                // sender type they listen for.
                MessagingCenter.Subscribe<FilterforpagesAndroidcontent, object>(this, "Filters", (objSender, arg) =>
                {
                    // Paging is reset before the reload: newlist is raised and currentRow goes
                    // back to 0, so the load that follows begins from the first row.
                    PeopledirectoryViewModel.newlist = true;
                    PeopledirectoryViewModel.currentRow = 0;
                    // filters is dynamic, so each member read below is bound at runtime, and a
                    // payload without one of these members throws RuntimeBinderException on that
                    // line.
                    filters = arg;
                    PeopledirectoryViewModel.designation = filters.designation;
                    PeopledirectoryViewModel.company = filters.company;
                    PeopledirectoryViewModel.department = filters.department;
                    PeopledirectoryViewModel.gender = filters.gender;
                    PeopledirectoryViewModel.location = filters.location;
                    PeopledirectoryViewModel.shift = filters.shift;
                    PeopledirectoryViewModel.fromdoe = filters.fromdoe;
                    PeopledirectoryViewModel.todoe = filters.todoe;
                    PeopledirectoryViewModel.fromdor = filters.fromdor;
                    PeopledirectoryViewModel.todor = filters.todor;
                    PeopledirectoryViewModel.includeresign = filters.includeresign;
                    PeopledirectoryViewModel.includeresignthismonth = filters.includeresignthismonth;
                    PeopledirectoryViewModel.includeactive = filters.includeactive;
                    PeopledirectoryViewModel.includeinactive = filters.includeinactive;
                    PeopledirectoryViewModel.serviceMonth = filters.serviceMonth;
                    PeopledirectoryViewModel.serviceMstatus = filters.serviceMstatus;
                    // Runs only after every filter field has been copied, so the reload uses the
                    // complete new filter set.
                    this.LoadPeopleDirectory();
                });
            }
            else if(Device.RuntimePlatform == "iOS")
            {
                // Does the same copy as the Android branch. A platform other than Android or iOS
                // subscribes to nothing and never receives the filter results.
                MessagingCenter.Subscribe<FilterforPagesIOScontent, object>(this, "Filters", (objSender, arg) =>
                {
                    PeopledirectoryViewModel.newlist = true;
                    PeopledirectoryViewModel.currentRow = 0;
                    filters = arg;
                    PeopledirectoryViewModel.designation = filters.designation;
                    PeopledirectoryViewModel.company = filters.company;
                    PeopledirectoryViewModel.department = filters.department;
                    PeopledirectoryViewModel.gender = filters.gender;
                    PeopledirectoryViewModel.location = filters.location;
                    PeopledirectoryViewModel.shift = filters.shift;
                    PeopledirectoryViewModel.fromdoe = filters.fromdoe;
                    PeopledirectoryViewModel.todoe = filters.todoe;
                    PeopledirectoryViewModel.fromdor = filters.fromdor;
                    PeopledirectoryViewModel.todor = filters.todor;
                    PeopledirectoryViewModel.includeresign = filters.includeresign;
                    PeopledirectoryViewModel.includeresignthismonth = filters.includeresignthismonth;
                    PeopledirectoryViewModel.includeactive = filters.includeactive;
                    PeopledirectoryViewModel.includeinactive = filters.includeinactive;
                    PeopledirectoryViewModel.serviceMonth = filters.serviceMonth;
                    PeopledirectoryViewModel.serviceMstatus = filters.serviceMstatus;
                    this.LoadPeopleDirectory();
                });
            }
            

        }

    }
}
