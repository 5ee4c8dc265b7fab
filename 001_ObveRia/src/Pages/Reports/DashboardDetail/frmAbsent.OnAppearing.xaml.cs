/*
 * When the page appears it prunes the navigation stack, keeping beneath it only pages titled
 * "Dashboard" or sharing this page's title.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmAbsent : ContentPage
    {
        public frmAbsent()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
        [Obsolete]
        protected override async void OnAppearing()
        {
            try
            {
                // Copying the stack lets pages be removed during the loop.
                var tmpnavstack = Navigation.NavigationStack.ToList();
                // Drops the top entry, normally this page, so it is never removed; an empty stack
                // throws here and lands in the catch.
                tmpnavstack.RemoveAt(tmpnavstack.Count - 1);
                foreach (var page in tmpnavstack)
                {
                    if (page.Title != "Dashboard" && page.Title != this.Title)
                    {
                        Navigation.RemovePage(page);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
