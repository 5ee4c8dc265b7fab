/*
 * Fills the leave list from DA_Leave when the page is built. When Select returns no rows, the
 * no-data icon is shown instead of the labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.VModel;
using ObveRia.Dependencies;
using ObveRia.Statics;
using Xamarin.Essentials;
using Plugin.LatestVersion;
using Acr.UserDialogs;
using CrossFAB.Controls;
using ObveRia.Services;
using ObveRia.DataAccess;
using ObveRia.DAL;
using ObveRia.Helpers;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeave : ContentPage
    {
        public frmLeave()
        {
            DA_Leave oLeaveData = new DA_Leave();
            InitializeComponent();
            ListLeave.ItemsSource = oLeaveData.Select();

            // Select is called again for the count and, when rows exist, a third time to reset the
            // source. The layout's opacity becomes 1 either way.
            if (oLeaveData.Select().Count < 1)
            {
                lblleave.IsVisible = false;
                lblleaveinfo.IsVisible = false;
                Nodataicon.IsVisible = true;
            }
            else
            {
                ListLeave.ItemsSource = oLeaveData.Select();
            }

            mainlayout.Opacity = 1;
        }
    }
}
