/*
 * Trims this page's navigation history so that only the top page and pages titled "Dashboard" or
 * sharing this page's title remain.
 */
using System;
using System.Linq;
using ObveRia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http.Headers;
using ObveRia.Services;
using System.Net.Http;
using System.Reactive;
using MvvmHelpers;
using Telerik.XamarinForms.DataControls.ListView;
using Rg.Plugins.Popup.Events;
using PopupNavigation = Rg.Plugins.Popup.Services.PopupNavigation;
using XF.Material.Forms.Controls;
using CrossFAB.Controls;
using Plugin.LocalNotification;
using Xamarin.Essentials;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmAttendance : ContentPage
    {
        private async void CloseAllPages()
        {
            // Any exception ends the pruning without being reported, and pages already removed
            // stay removed.
            try
            {
                // Iterates over a copy so that removing pages does not change the collection being
                // enumerated.
                var pages = Navigation.NavigationStack.ToList();
                // Leaves the top page off the list so it is never removed. On an empty stack this
                // index is -1, which throws and is caught below.
                pages.RemoveAt(pages.Count - 1);

                foreach (var page in pages)
                {
                    // For a stack of Dashboard, Summary, this page and Detail, only Summary is
                    // removed.
                    if (page.Title != "Dashboard" && page.Title != this.Title)
                        Navigation.RemovePage(page);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
