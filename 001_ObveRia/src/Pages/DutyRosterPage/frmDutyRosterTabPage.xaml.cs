/*
 * Shows a duty roster page whose tab view is rebuilt each time the page appears, based on the
 * permissions of the "Duty Roster" entry in App.APPLICATION_MENU. A "My Roster" permission adds a
 * tab hosting frmMyRosterContentView, and a "Team Roster" permission adds one hosting
 * frmTeamRosterContentView. Two tap handlers navigate through Shell routes to employee information
 * and notifications, disabling the tapped image while navigation is awaited.
 */
using ObveRia.Controls;
using ObveRia.Models;
using ObveRia.Models.Local;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.DutyRosterPage
{
    #region Constructor

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDutyRosterTabPage : Xamarin.Forms.ContentPage
    {
        public frmDutyRosterTabPage()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Click

        /// <summary>
        /// Disabling personImg before awaiting the Shell navigation blocks repeated taps from
        /// starting a second push. The image is enabled again whether navigation completes or
        /// throws.
        /// </summary>
        private async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                this.personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                this.personImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                this.personImg.IsEnabled = true;
            }
        }

        /// <summary>
        /// Uses the same disable, navigate, re-enable pattern as the person handler, on notiImg and
        /// the "notification" route.
        /// </summary>
        private async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                notiImg.IsEnabled = true;
            }
        }

        #endregion Click

        #region Page Loading

        /// <summary>
        /// Runs on every appearance, not just the first.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Clearing first keeps tabs from being added again each time the page reappears.
                this.dutyrostertabView.Items.Clear();


                bool myroster = false;
                bool teamroster = false;

                // The menu entry must be named exactly "Duty Roster", and its Permission value
                // decides which tabs are built.
                var quantity = App.APPLICATION_MENU.Where(x => x.MenuName == "Duty Roster").FirstOrDefault();

                if (quantity.Permission.Contains("My Roster"))
                {
                    myroster = true;

                }
                if (quantity.Permission.Contains("Team Roster"))
                {
                    teamroster = true;
                }

               


                // Tabs appear in the order these blocks run, so when both permissions are present
                // My Roster is first and Team Roster second.
                if (myroster == true)
                {
                    // Both blocks set the same header position and height, so the result is
                    // identical whichever tabs are added.
                    var tabposition2 = dutyrostertabView.HeaderPosition = Telerik.XamarinForms.Primitives.TabViewHeaderPosition.Top;
                    var tabheight2 = this.dutyrostertabView.HeightRequest = 60;
                    this.dutyrostertabView.Items.Add(new Telerik.XamarinForms.Primitives.TabViewItem
                    {
                        Content = new frmMyRosterContentView(),
                        Header = new Telerik.XamarinForms.Primitives.TabViewHeaderItem
                        {
                            ControlTemplate = new ControlTemplate(typeof(TabViewControlTemplate)),

                            Text = "MY ROSTER".ToUpper()

                        }
                    });
                    this.Content = dutyrostertabView;
                }

                // When neither permission is present, the tab view is left with no items.
                if (teamroster == true)
                {

                    var tabposition1 = dutyrostertabView.HeaderPosition = Telerik.XamarinForms.Primitives.TabViewHeaderPosition.Top;
                    var tabheight1 = this.dutyrostertabView.HeightRequest = 60;
                    this.dutyrostertabView.Items.Add(new Telerik.XamarinForms.Primitives.TabViewItem
                    {
                        Content = new frmTeamRosterContentView(),
                        Header = new Telerik.XamarinForms.Primitives.TabViewHeaderItem
                        {
                            ControlTemplate = new ControlTemplate(typeof(TabViewControlTemplate)),
                            Text = "TEAM ROSTER".ToUpper()
                        }
                    });
                    this.Content = dutyrostertabView;



                }


            }
            catch (Exception ex)
            {

            }
        }
        #endregion Page Loading
    }
}
