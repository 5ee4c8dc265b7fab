/*
 * Trims the navigation stack so that, apart from the page on top, only pages titled "Dashboard" or
 * sharing this page's title remain.
 */
using Xamarin.Forms;
using System;
using ObveRia.DAL;
using ObveRia.MainView;
using ObveRia.Services;
using ObveRia.ViewModels;
using static ObveRia.Helpers.Settings;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Extensions;
using ObveRia.UserDialog;
using static ObveRia.DAL.AppEnum;
using System.Linq;
using Acr.UserDialogs;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmOffDay : ContentPage
    {
        private async void RemoveOldPages()
        {
            try
            {
                // Iterates a copy so RemovePage can change the live stack during the loop.
                var pages = Navigation.NavigationStack.ToList();
                // Drops the top entry so the visible page is never removed; on an empty stack this
                // throws into the catch.
                pages.RemoveAt(pages.Count - 1);
                foreach (var page in pages)
                {
                    // The title match is exact and case-sensitive.
                    if (page.Title != "Dashboard" && page.Title != Title)
                    {
                        Navigation.RemovePage(page);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
