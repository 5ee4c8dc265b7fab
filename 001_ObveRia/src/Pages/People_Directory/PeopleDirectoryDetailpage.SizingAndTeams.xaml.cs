/*
 * Lays out the people-directory detail page and switches it to its teams tab. OnSizeAllocated1
 * sizes the frames from the device dimensions, hides the update-teams control and sets tab header
 * widths from the stored language. Teams highlights the teams header, hides every other tab's view
 * and underline box, and loads a teams view built from encryID into teamview. That teams view can
 * then show or hide the update-teams control by sending an "updateVisible" message.
 */
using ObveRia.Util;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory
{
    public partial class PeopleDirectoryDetailpage : ContentPage
    {
        async void OnSizeAllocated1(object sender, EventArgs args)
        {
            try
            {
                TransactionFrame.HeightRequest = deviceheight;
                MainFrame.WidthRequest = devicewidth;
                // Convert.ToInt32 rounds half to even, so 120.5 becomes 120 and 121.5 becomes 122.
                Height1 = Convert.ToInt32(UpperFrame.HeightRequest);
                // Gives nine tenths of the device height: 800 yields 320 plus 400, so 720.
                MainFrame.HeightRequest = deviceheight / 2.5 + deviceheight / 2;

                updateteams.IsVisible = false;
                string Updatelanguage = GlobalFunctions.PreferencesGetLanguage();
                SelectedLang = Updatelanguage;
                // Any language other than these two leaves the header widths as they were.
                if (Updatelanguage == "Myanmar")
                {
                    profile.WidthRequest = 150;
                    organization.WidthRequest = 100;
                    attendance.WidthRequest = 100;
                    approveassign.WidthRequest = 180;
                    additional.WidthRequest = 180;
                }
                else if (Updatelanguage == "English")
                {
                    profile.WidthRequest = 100;
                    organization.WidthRequest = 130;
                    attendance.WidthRequest = 120;
                    approveassign.WidthRequest = 150;
                    additional.WidthRequest = 100;
                }
            }
            catch (Exception ex) { }
        }

        private async Task Teams(object sender, EventArgs e)
        {
            try
            {
                productsTap = new EmployeePeopleDirectoryTeams();
                teams.TextColor = Color.FromHex("#07A3F2");
                teambox.IsVisible = true;
                organization.TextColor = Color.FromHex("#8B8B8B");
                organizationbox.IsVisible = false;
                attendance.TextColor = Color.FromHex("#8B8B8B");
                attendancebox.IsVisible = false;
                approveassign.TextColor = Color.FromHex("#8B8B8B");
                approveassignbox.IsVisible = false;
                profile.TextColor = Color.FromHex("#8B8B8B");
                profilebox.IsVisible = false;
                additional.TextColor = Color.FromHex("#8B8B8B");
                additionalbox.IsVisible = false;
                updateteams.IsVisible = true;
                profileview.IsVisible = false;
                organizationalview.IsVisible = false;
                attendanceview.IsVisible = false;
                approverassignview.IsVisible = false;
                additionalview.IsVisible = false;
                teamview.IsVisible = true;
                content = new EmployeePeopleDirectoryTeams(encryID);
                // Clearing first means a repeated tap replaces the teams view rather than stacking
                // a second copy.
                teamview.Children.Clear();
                teamview.Children.Add(content);

                // The teams view sends a bool on "updateVisible", and that value becomes the
                // update-teams control's visibility.
                MessagingCenter.Subscribe<EmployeePeopleDirectoryTeams, bool>(this, "updateVisible", (objSender, arg) =>
                {
                    updateteams.IsVisible = arg;
                });
            }
            catch
            {

            }
        }
    }
}
