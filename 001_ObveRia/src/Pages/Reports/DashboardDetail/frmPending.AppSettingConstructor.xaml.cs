/*
 * Sets up the pending-items report page: the constructor shows or hides its fifth-row menu from an
 * app setting, and the back handler trims the navigation stack beneath this page.
 */
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Services;
using System;
using Xamarin.Forms;
using System.Linq;
using Plugin.LocalNotification;
using System.Collections.Generic;
using System.Timers;
using Xamarin.Essentials;
using SaveListType = System.Collections.Generic.List<string>;
using CrossFAB.Controls;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmPending : ContentPage
    {
        public frmPending()
        {
            InitializeComponent();

            // ToUpper makes the check case-insensitive, so "y" or "Y" shows all seven items.
            if (App.AppSetting.ViewOption4.ToUpper() == "Y")
            {
                MenuNewAttendance5.IsVisible = true;
                MenuNewOff5.IsVisible = true;
                MenuNewEarly5.IsVisible = true;
                MenuNewOverTime5.IsVisible = true;
                MenuNewLate5.IsVisible = true;
                MenuNewAbsent5.IsVisible = true;
                MenuNewApprove5.IsVisible = true;
            }
            else
            {
                // Otherwise the menu button is hidden and the cover shrinks to height 30.
                MenuButton5.IsVisible = false;
                Cover5.HeightRequest = 30;
            }
        }

        private async void BackClicked(object sender, EventArgs e)
        {
            try
            {
                var PagesPopStack = Navigation.NavigationStack.ToList();
                // Dropping the top entry from the copy keeps the current page out of the removal
                // loop.
                PagesPopStack.RemoveAt(PagesPopStack.Count - 1);
                foreach (Page childPage in PagesPopStack)
                {
                    // For example, a stack of Dashboard, A and this page becomes Dashboard and
                    // this page.
                    if (childPage.Title != "Dashboard" && childPage.Title != Title)
                    {
                        Navigation.RemovePage(childPage);
                    }
                }
            }
            catch (Exception ex) { }
        }
    }
}
