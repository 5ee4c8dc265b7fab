/*
 * Prunes the navigation stack so that, apart from the current page, only pages titled "Dashboard"
 * or sharing this page's title remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOverTime : ContentPage
    {
        private async void RemovePreviousPages()
        {
            try
            {
                // Iterate over a copy, because pages are removed from the live stack inside the
                // loop.
                List<Page> pages = Navigation.NavigationStack.ToList();
                // The last entry is the top of the stack, the page being shown, so it is never
                // removed.
                pages.RemoveAt(pages.Count - 1);
                foreach (Page page in pages)
                {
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
