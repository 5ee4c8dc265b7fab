/*
 * Drives the overtime report page and its floating menu of links to other dashboard report pages.
 * The constructor builds the XAML and sets a translated title, and GetOvertime wraps the overtime
 * report request in the shared Loading indicator. Show_or_Hide_Menu_Animation is the single place
 * that opens or closes the menu, and every click handler calls it with false before doing anything
 * else. Six handlers then push a new report page only when the global NowPage.Number does not
 * already match that page, so choosing the current page just closes the menu.
 */
using ObveRia.DAL;
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Objects;
using ObveRia.Statics;

using CrossFAB.Controls;

using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOverTime : ContentPage
    {
        /// <summary>
        /// InitializeComponent must run first so the XAML-named menu controls exist before any
        /// handler touches them; the title comes from I18n.Translate with the key "Overtime".
        /// </summary>
        public frmOverTime()
        {
            InitializeComponent();
            Title = I18n.Translate("Overtime");
        }

        private async Task GetOvertime()
        {
            Loading.IsLoading = true;
            // The shared Loading indicator is raised just before this request and cleared only
            // after the await completes.
            string result = await API.RequestReport(Properties.Apis.apiUrlReportOvertime);
            Loading.IsLoading = false;
        }

        #region Menu

        /// <summary>
        /// ActionType false hides every menu item at once. True reveals them in a cascade:
        /// Attendance after 0.15 s, then Absent, Approve, Late, OverTime, Early, Off and Pending,
        /// each 0.05 s after the one before, so Pending appears at about 0.15 + 7 × 0.05 = 0.50 s.
        /// </summary>
        private void Show_or_Hide_Menu_Animation(Boolean ActionType)
        {
            if (ActionType == false)
            {
                // Hiding clears both IsVisible and IsAnimation on each item and stops the main
                // button's animation; the show branch sets only IsVisible on the items.
                MenuButton5.IsAnimation = false;

                MenuNewOverTime5.IsVisible = false;
                MenuNewOverTime5.IsAnimation = false;

                MenuNewEarly5.IsVisible = false;
                MenuNewEarly5.IsAnimation = false;

                MenuNewOff5.IsVisible = false;
                MenuNewOff5.IsAnimation = false;

                MenuNewPending5.IsVisible = false;
                MenuNewPending5.IsAnimation = false;

                MenuNewApprove5.IsVisible = false;
                MenuNewApprove5.IsAnimation = false;

                MenuNewLate5.IsVisible = false;
                MenuNewLate5.IsAnimation = false;

                MenuNewAbsent5.IsVisible = false;
                MenuNewAbsent5.IsAnimation = false;

                MenuNewAttendance5.IsVisible = false;
                MenuNewAttendance5.IsAnimation = false;
            }
            else
            {
                MenuButton5.IsAnimation = true;
                // Each timer is started from inside the previous one's callback, so every 0.05 s
                // delay counts from when the previous item appeared rather than from this call.
                Device.StartTimer(TimeSpan.FromSeconds(0.15), () =>
                {
                    MenuNewAttendance5.IsVisible = true;
                    Device.StartTimer(TimeSpan.FromSeconds(0.05), () =>
                    {
                        MenuNewAbsent5.IsVisible = true;
                        Device.StartTimer(TimeSpan.FromSeconds(0.05), () =>
                        {
                            MenuNewApprove5.IsVisible = true;
                            Device.StartTimer(TimeSpan.FromSeconds(0.05), () =>
                            {
                                MenuNewLate5.IsVisible = true;
                                Device.StartTimer(TimeSpan.FromSeconds(0.05), () =>
                                {
                                    MenuNewOverTime5.IsVisible = true;
                                    Device.StartTimer(TimeSpan.FromSeconds(0.05), () =>
                                    {
                                        MenuNewEarly5.IsVisible = true;
                                        Device.StartTimer(TimeSpan.FromSeconds(0.05), () =>
                                        {
                                            MenuNewOff5.IsVisible = true;
                                            Device.StartTimer(TimeSpan.FromSeconds(0.05), () =>
                                            {
                                                MenuNewPending5.IsVisible = true;
                                                // Returning false makes each timer fire once;
                                                // returning true would rerun its callback on every
                                                // interval.
                                                return false;
                                            });
                                            return false;
                                        });
                                        return false;
                                    });
                                    return false;
                                });
                                return false;
                            });
                            return false;
                        });
                        return false;
                    });
                    return false;
                });
            }
        }

        private async void MenuNewAttendanceClicked(object sender, EventArgs e)
        {
            Show_or_Hide_Menu_Animation(false);
            if (NowPage.Number != (int)MyStatics.MenuPages.Attendance)
            {
                // Pushes through Application.Current.MainPage's Navigation rather than this page's
                // own, with animation turned off.
                await Application.Current.MainPage.Navigation.PushAsync(new Pages.Reports.DashboardDetail.frmAttendance(), false);
            }
        }

        private async void MenuNewAbsentClicked(object sender, EventArgs e)
        {
            Show_or_Hide_Menu_Animation(false);
            // The Absent, Approve and Late handlers compare against
            // MenuPages.attendance_matris_24_18, attendance_matris_15_12 and attendance_matris_20
            // respectively.
            if (NowPage.Number != (int)MyStatics.MenuPages.attendance_matris_24_18)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Pages.Reports.DashboardDetail.frmAbsent(), false);
            }
        }

        private async void MenuNewApproveClicked(object sender, EventArgs e)
        {
            Show_or_Hide_Menu_Animation(false);
            if (NowPage.Number != (int)MyStatics.MenuPages.attendance_matris_15_12)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Pages.Reports.DashboardDetail.frmApprove(), false);
            }
        }

        private async void MenuNewLateClicked(object sender, EventArgs e)
        {
            Show_or_Hide_Menu_Animation(false);
            if (NowPage.Number != (int)MyStatics.MenuPages.attendance_matris_20)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Pages.Reports.DashboardDetail.frmLate(), false);
            }
        }

        private async void MenuNewOverTimeClicked(object sender, EventArgs e)
        {
            Show_or_Hide_Menu_Animation(false);
            if (NowPage.Number != (int)MyStatics.MenuPages.Overtime)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Pages.Reports.DashboardDetail.frmOverTime(), false);
            }
        }

        private async void MenuNewEarlyClicked(object sender, EventArgs e)
        {
            Show_or_Hide_Menu_Animation(false);
            if (NowPage.Number != (int)MyStatics.MenuPages.Earlyout)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Pages.Reports.DashboardDetail.frmEarlyout(), false);
            }
        }

        /// <summary>
        /// Off and Pending only close the menu; they navigate nowhere.
        /// </summary>
        private void MenuNewOffClicked(object sender, EventArgs e)
        {
            Show_or_Hide_Menu_Animation(false);
        }

        private void MenuNewPendingClicked(object sender, EventArgs e)
        {
            Show_or_Hide_Menu_Animation(false);
        }

        #endregion Menu
    }
}
