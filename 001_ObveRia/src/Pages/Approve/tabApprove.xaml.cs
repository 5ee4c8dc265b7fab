/*
 * Builds an approval screen whose tabs depend on the user's menu entries, and keeps a notification
 * badge up to date. Each time the page appears, onAppearing refreshes the badge from
 * App._NOTI_DATA. On the first appearance only, it also adds attendance, leave and overtime
 * approval tabs, one for each matching entry FindMenuName finds in App.APPLICATION_MENU. The
 * ischecked flag is set once the tabs exist, so later appearances do not add duplicate tabs. Two
 * tap handlers navigate by Shell route and disable the tapped image while navigation runs.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.AttendanceApprove;
using ObveRia.Pages.LeaveApprove;
using ObveRia.Pages.OvertimeApprove;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Approve
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabApprove : TabbedPage
    {
        List<ObveRia.Models.Local.Notifications> objNotification = new List<ObveRia.Models.Local.Notifications>();
        /// <summary>
        /// Stays false until tabbedapproveforappearing has run; it is public, so outside code can
        /// also set it to stop the tabs being built.
        /// </summary>
        public bool ischecked;
        /// <summary>
        /// Passed to every child page constructor and is true throughout this class.
        /// </summary>
        bool isTab = true;
        public tabApprove()
        {
            ResourceManager _resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var culture = CrossMultilingual.Current.CurrentCultureInfo;

            InitializeComponent();
        }
        private void onAppearing(object sender, EventArgs e)
        {
            LoadNotification();
            // Without this guard, every return to the page would append another set of tabs.
            if (ischecked == false)
            {
                tabbedapproveforappearing();
            }

        }
        public void tabbedapproveforappearing()
        {

            ResourceManager _resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var culture = CrossMultilingual.Current.CurrentCultureInfo;
            // On Android the titles come from the localized resources keys "Attendance", "Leave"
            // and "Overtime" in the current culture; other platforms use fixed English titles plus
            // tab icons.
            if (Device.RuntimePlatform == "Android")
            {
                if (FindMenuName(new string[] { "Attendance Approve" }))
                {
                    // Each child page receives the current date and time as it is created, not
                    // when it is shown.
                    Children.Add(new frmAttendanceApprove(DateTime.Now, isTab) { Title = _resmgr.GetString("Attendance", culture), Padding = new Thickness(0, 10, 0, 10) });
                }

                if (FindMenuName(new string[] { "Leave Approve" }))
                {
                    Children.Add(new frmLeaveApprove(DateTime.Now, isTab) { Title = _resmgr.GetString("Leave", culture), Padding = new Thickness(0, 10, 0, 10) });
                }

                if (FindMenuName(new string[] { "OT Approve" }))
                {
                    Children.Add(new frmOvertimeApprove(DateTime.Now, isTab) { Title = _resmgr.GetString("Overtime", culture), Padding = new Thickness(0, 10, 0, 10) });
                }
            }
            else
            {
                if (FindMenuName(new string[] { "Attendance Approve" }))
                {
                    Children.Add(new frmAttendanceApprove(DateTime.Now, isTab) { IconImageSource = "attendance_tab.png", Title = "Attendance", Padding = new Thickness(0, 10, 0, 10) });
                }

                if (FindMenuName(new string[] { "Leave Approve" }))
                {
                    Children.Add(new frmLeaveApprove(DateTime.Now, isTab) { IconImageSource = "leave_tab.png", Title = "Leave", Padding = new Thickness(0, 10, 0, 10) });
                }

                if (FindMenuName(new string[] { "OT Approve" }))
                {
                    Children.Add(new frmOvertimeApprove(DateTime.Now, isTab) { IconImageSource = "overtime_tab.png", Title = "Overtime", Padding = new Thickness(0, 10, 0, 10) });
                }
            }
            // Set only after all tabs are added, so the next onAppearing skips this method.
            ischecked = true;
        }
        public async void LoadNotification()
        {
            // The badge labels are changed on the main thread. Any exception while reading or
            // deserializing the data is swallowed, which leaves the badge as it was.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (App._NOTI_DATA["data"].Count() > 0)
                    {
                        this.objNotification = JsonConvert.DeserializeObject<List<ObveRia.Models.Local.Notifications>>(App._NOTI_DATA["data"].ToString());
                        // The badge shows the number of deserialized notifications; for example,
                        // three entries under "data" display "3".
                        notiCount.Text = Convert.ToString(this.objNotification.Count);
                        notiCount.IsVisible = true;
                    }
                    else
                    {
                        notiCount.IsVisible = false;
                    }
                }
                catch (Exception)
                {

                }
            });
        }
        private async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            try
            {
                // Disabling the image blocks repeated taps from starting several navigations; it
                // is re-enabled after the await completes or fails.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception)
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
            catch (Exception)
            {
                personImg.IsEnabled = true;
            }
        }
        /// <summary>
        /// Returns true if any given name exactly matches a MenuName, with case counting; an empty
        /// array returns false. For example, {"OT Approve"} returns true only when some menu entry
        /// has exactly that name. The loop keeps scanning after a match, which does not change the
        /// result.
        /// </summary>
        public bool FindMenuName(string[] menuName)
        {
            bool result = false;

            for (var i = 0; i < menuName.Length; i++)
            {
                if (App.APPLICATION_MENU.FindIndex(x => x.MenuName == menuName[i]) != -1)
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
