using ObveRia.Pages.Main_Menu;
using GlobalMobileApp.Pages.Loginpages;
using ObveRia.Classes;
using ObveRia.Pages.Approvals;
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
        /// Opens the filter popup, then listens for the chosen criteria and reloads the directory
        /// with them.
        /// </summary>
        async void peopledirectoryfilter(System.Object sender, System.EventArgs e)
        {
            // Guards against a second tap while a popup or load is in progress. Nothing in this
            // method sets LoadStatus back to false.
            if (LoadStatus == true)
            {
                return;
            }
            // The flag is set before the await, so a tap that arrives while the popup is opening
            // is also ignored.
            LoadStatus = true;
            await PopupNavigation.Instance.PushAsync(new frmFilterforPages(""));
            // The popup's content class differs per platform, and MessagingCenter matches on the
            // sender type. The subscription must therefore name the class that actually sends
            // "Filters". On any platform other than Android or iOS, no subscription is made.
            if (Device.RuntimePlatform == "Android")
            {
                MessagingCenter.Subscribe<FilterforpagesAndroidcontent, object>(this, "Filters", (objSender, arg) =>
                {
                    // These reset the paging state so the next load starts a fresh list from row 0
                    // instead of appending to the current rows.
                    PeopledirectoryViewModel.newlist = true;
                    PeopledirectoryViewModel.currentRow = 0;
                    // The argument is typed object, and its members are read without casts.
                    filters = arg;
                    PeopledirectoryViewModel.designation = filters.designation;
                    PeopledirectoryViewModel.company = filters.company;
                    PeopledirectoryViewModel.department = filters.department;
                    PeopledirectoryViewModel.gender = filters.gender;
                    PeopledirectoryViewModel.location = filters.location;
                    PeopledirectoryViewModel.shift = filters.shift;
                    PeopledirectoryViewModel.fromdoe = filters.fromdoe;
                    PeopledirectoryViewModel.todoe = filters.todoe;
                    PeopledirectoryViewModel.fromdor = filters.fromdoe;
                    PeopledirectoryViewModel.todor = filters.todoe;
                    PeopledirectoryViewModel.includeresign = filters.includeresign;
                    PeopledirectoryViewModel.includeresignthismonth = filters.includeresignthismonth;
                    PeopledirectoryViewModel.includeactive = filters.includeactive;
                    PeopledirectoryViewModel.includeinactive = filters.includeinactive;
                    PeopledirectoryViewModel.serviceMonth = filters.serviceMonth;
                    PeopledirectoryViewModel.serviceMstatus = filters.serviceMstatus;
                    // This runs only after every filter value has been copied, so the load sees
                    // the complete criteria.
                    this.LoadPeopleDirectory();
                });
            }
            else if(Device.RuntimePlatform == "iOS")
            {
                // This must mirror the Android branch; any change to one handler has to be made in
                // both.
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
                    PeopledirectoryViewModel.fromdor = filters.fromdoe;
                    PeopledirectoryViewModel.todor = filters.todoe;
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
