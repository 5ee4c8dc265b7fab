/*
 * When the scroll type changes, removes earlier pages from the navigation stack unless titled
 * "Dashboard" or sharing this page's title.
 */
using CrossFAB;
using CrossFAB.Controls;
using ObveRia.ExtendedForm;
using ObveRia.Services;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmLeave : ContentPage
    {
        private async void OnScrollTypeUpdated(object sender, ScrollTypeUpdatedEventArgs e)
        {
            try
            {
                // Copying into a list lets the loop remove pages from the live stack without
                // changing what it iterates.
                var ListWorker = Navigation.NavigationStack.ToList();
                // Drops the top page so it is never removed; an empty stack throws here, and the
                // empty catch ignores it.
                ListWorker.RemoveAt(ListWorker.Count - 1);

                foreach (var Item in ListWorker)
                {
                    if (Item.Title != "Dashboard" && Item.Title != Title)
                    {
                        Navigation.RemovePage(Item);
                    }
                }
            }
            catch (Exception exc)
            {
            }
        }
    }
}
