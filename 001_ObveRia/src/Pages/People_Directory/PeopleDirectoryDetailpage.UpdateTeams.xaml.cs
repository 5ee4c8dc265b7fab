/*
 * Asks the user to confirm a team update for the shown employee, then calls UpdateTeams on
 * productsTap only if they accept. The dialog text comes from the resource manager for the current
 * culture and is kept in page fields.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.ViewModels;
using ObveRia.Services;
using System.Resources;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls.ListView;
using Newtonsoft.Json;
using ObveRia.Resources;

namespace ObveRia.Pages.People_Directory
{
    public partial class PeopleDirectoryDetailpage : ContentPage
    {
        private async void updateTeams_Tapped(object sender, EventArgs e)
        {
            try
            {
                ConfirmTitle = resmgr.GetString(
                              "Confirmation", ci);
                Yes = resmgr.GetString(
                               "Update", ci);
                No = resmgr.GetString(
                               "Cancel", ci);

                // The employee name goes first for Myanmar; English puts it after the phrase and
                // adds a question mark. Any other language leaves ConfirmMessage unchanged.
                if (SelectedLang == "Myanmar")
                {
                    ConfirmMessage = empName + resmgr.GetString(
                               "Are you sure you want to update team for", ci);
                }
                else if (SelectedLang == "English")
                {
                    ConfirmMessage = resmgr.GetString(
                               "Are you sure you want to update team for", ci)
                               + " " + empName + "?";

                }

                // True means the Update button was chosen; Cancel gives false.
                if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No) == true)
                {
                    productsTap.UpdateTeams();
                }
            }
            catch (Exception)
            {
            }

        }

    }
}
