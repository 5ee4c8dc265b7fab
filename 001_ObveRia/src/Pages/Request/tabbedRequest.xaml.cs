/*
 * Builds a tabbed page of request forms whose tabs depend on the menu names in
 * App.APPLICATION_MENU, plus a notification badge and two icons that navigate by Shell route. Each
 * time the page appears, it refreshes the badge from App._NOTI_DATA. Only on the first appearance,
 * while ischecked is false, does it add the attendance, leave and overtime tabs through
 * FindMenuName. Android tabs get titles from the resource file in the current culture; other
 * platforms get fixed English titles with tab icons.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.Request.AttendanceRequests;
using ObveRia.Pages.Request.LeaveRequest;
using ObveRia.Pages.Request.OvertimeRequests;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Request
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabbedRequest : TabbedPage
    {
        /// <summary>
        /// Keeps tabs from being added again on later appearances; tabbedrequestforappearing sets
        /// it once the tabs are in place.
        /// </summary>
        public bool ischecked = false;

        public tabbedRequest()
        {
            ResourceManager resourcemanager = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            InitializeComponent();
        }   

        public void tabbedrequestforappearing()
        {
            ResourceManager resourcemanager = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // On Android the titles come from the resource file, such as the "Attendance" key in
            // the culture ci; other platforms use literal titles and icon files instead.
            if (Device.RuntimePlatform == Device.Android)
            {
                // Each tab is added only when its exact, case-sensitive menu name is listed. Tab
                // order is Attendance, Leave, Overtime, skipping absent ones, so a list holding
                // only "Leave Request" and "OT Request" yields two tabs: Leave, then Overtime.
                if (FindMenuName(new string[] { "Attendance Request" }))
                {
                    this.Children.Add(new frmAttendanceRequests() { Title = resourcemanager.GetString("Attendance", ci), Padding = new Thickness(0, 10, 0, 10) });
                }

                if (FindMenuName(new string[] { "Leave Request" }))
                {
                    this.Children.Add(new frmLeaveRequests() { Title = resourcemanager.GetString("Leave", ci), Padding = new Thickness(0, 10, 0, 10) });
                }

                if (FindMenuName(new string[] { "OT Request" }))
                {
                    this.Children.Add(new frmOvertimeRequests() { Title = resourcemanager.GetString("Overtime", ci), Padding = new Thickness(0, 10, 0, 10) });
                }
            }
            else
            {
                if (FindMenuName(new string[] { "Attendance Request" }))
                {
                    this.Children.Add(new frmAttendanceRequests() { IconImageSource = "attendance_tab.png", Title = "Attendance", Padding = new Thickness(0, 10, 0, 10) });
                }

                if (FindMenuName(new string[] { "Leave Request" }))
                {
                    this.Children.Add(new frmLeaveRequests() { IconImageSource = "leave_tab.png", Title = "Leave", Padding = new Thickness(0, 10, 0, 10) });
                }

                if (FindMenuName(new string[] { "OT Request" }))
                {
                    this.Children.Add(new frmOvertimeRequests() { IconImageSource = "overtime_tab.png", Title = "Overtime", Padding = new Thickness(0, 10, 0, 10) });
                }
            }

            // Set after the tabs are added so onAppearing skips this method next time; calling it
            // directly again would still duplicate the tabs.
            ischecked = true;
        }

        private void onAppearing(object sender, EventArgs e)
        {
            // The badge refresh runs on every appearance, before the one-time tab setup.
            LoadNotification();

            if(ischecked == false)
            {
                tabbedrequestforappearing();
            }
        }

        List<Notifications> objNotification = new List<Notifications>();

        public async void LoadNotification()
        {
                // The update is posted to the main thread because it changes notiCount, so this
                // method returns before the badge changes.
                Device.BeginInvokeOnMainThread(async () =>
                 {

                     try
                     {
                        // A non-empty "data" entry shows its deserialized item count on the badge,
                        // for example three entries give "3"; an empty one hides the badge. Any
                        // exception, such as a missing key, is swallowed and leaves the badge as
                        // it was.
                        if (App._NOTI_DATA["data"].Count() > 0)
                         {
                             objNotification = JsonConvert.DeserializeObject<List<Notifications>>((App._NOTI_DATA["data"]).ToString());

                             notiCount.Text = Convert.ToString(objNotification.Count);

                             notiCount.IsVisible = true;
                         }
                         else
                         {
                             notiCount.IsVisible = false;
                         }
                     }
                     catch (Exception e)
                     {

                     }
                 });
        }

        private async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {

            try
            {
                // The icon stays disabled while navigation is awaited, so repeated taps can't push
                // the route twice; it is re-enabled on success or failure.
                notiImg.IsEnabled = false;

                await Shell.Current.GoToAsync("notification");

                notiImg.IsEnabled = true;
            }
            catch (Exception e)
            {
                notiImg.IsEnabled = true;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                personImg.IsEnabled = false;

                await Shell.Current.GoToAsync("employeeinformation");
                        
                personImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                personImg.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns true if any given name matches a MenuName in App.APPLICATION_MENU, and false for
        /// an empty array. The loop keeps going after a match without changing the result.
        /// </summary>
        public bool FindMenuName(string[] menuName)
        {
            bool bRet = false;

            for (int i = 0; i < menuName.Length; i++)
            {
                if (App.APPLICATION_MENU.FindIndex(x => x.MenuName == menuName[i]) != -1)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        public void tabChangeEvent(object sender, EventArgs e)
        {
        }

    }
}
