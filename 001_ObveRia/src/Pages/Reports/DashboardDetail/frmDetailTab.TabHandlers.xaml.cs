/*
 * Keeps rows in seven attendance-report lists (attendance, absent, leave, late, early-out, off-day
 * and pending) from staying selected, and sets the page title from the icon of the page that
 * raised a page change. Each tap handler works only on its own named list, and none of the
 * handlers shares state with another. The title handler does not use the tap handlers.
 */
using ObveRia;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDetailTab : TabbedPage
    {
        /// <summary>
        /// Every tap adds one more lambda to ListAttendance.ItemSelected instead of replacing an
        /// earlier one. That lambda sets SelectedItem back to null, so a tapped row does not stay
        /// highlighted. The tapped item and the tap arguments are ignored.
        /// </summary>
        private void TapAttendance(object sender1, Xamarin.Forms.ItemTappedEventArgs e1)
        {
            ListAttendance.ItemSelected += (sender, e) => {
                var myListView = sender as ListView;
                myListView.SelectedItem = null;
            };
        }
        private void TapAbsent(object sender1, Xamarin.Forms.ItemTappedEventArgs e1)
        {
            ListAbsent.ItemSelected += (sender, e) => {
                var myListView = sender as ListView;
                myListView.SelectedItem = null;
            };
        }
        /// <summary>
        /// TapLeave, TapLate, TapEarlyout, TapOffday and TapPending repeat the pattern of
        /// TapAttendance and TapAbsent, each on its own list.
        /// </summary>
        private void TapLeave(object sender1, Xamarin.Forms.ItemTappedEventArgs e1)
        {
            ListLeave.ItemSelected += (sender, e) => {
                var myListView = sender as ListView;
                myListView.SelectedItem = null;
            };
        }
        private void TapLate(object sender1, Xamarin.Forms.ItemTappedEventArgs e1)
        {
            ListLate.ItemSelected += (sender, e) => {
                var myListView = sender as ListView;
                myListView.SelectedItem = null;
            };
        }
        private void TapEarlyout(object sender1, Xamarin.Forms.ItemTappedEventArgs e1)
        {
            ListEarlyout.ItemSelected += (sender, e) => {
                var myListView = sender as ListView;
                myListView.SelectedItem = null;
            };
        }
        private void TapOffday(object sender1, Xamarin.Forms.ItemTappedEventArgs e1)
        {
            ListOffday.ItemSelected += (sender, e) => {
                var myListView = sender as ListView;
                myListView.SelectedItem = null;
            };
        }
        private void TapPending(object sender1, Xamarin.Forms.ItemTappedEventArgs e1)
        {
            ListPending.ItemSelected += (sender, e) => {
                var myListView = sender as ListView;
                myListView.SelectedItem = null;
            };
        }
        private void CurrentPageHasChanged(object sender, System.EventArgs e)
        {
            // The sender is cast to ContentPage and its Icon to string. That string is checked
            // against six file names in order, and the first match sets Title.
            if ((string)((ContentPage)sender).Icon == "newAtt.png")
            {
                Title = "My Attendance";
            }
            else if ((string)((ContentPage)sender).Icon == "newAbsent.png")
            {
                Title = "My Absent";
            }
            else if ((string)((ContentPage)sender).Icon == "newApprov.png")
            {
                Title = "My Leave";
            }
            else if ((string)((ContentPage)sender).Icon == "newLate.png")
            {
                Title = "My Late";
            }
            else if ((string)((ContentPage)sender).Icon == "newEarly.png")
            {
                Title = "My EarlyOut";
            }
            else if ((string)((ContentPage)sender).Icon == "newPending.png")
            {
                Title = "My Pending";
            }
            else
            {
                // Any other icon ends here; for example, "newLate.png" stops earlier and gives "My
                // Late".
                Title = "My OffDay";
            }
        }
        private void TabChildrenPage_OnAppearing(object sender, System.EventArgs e)
        {
        }
    }
}
