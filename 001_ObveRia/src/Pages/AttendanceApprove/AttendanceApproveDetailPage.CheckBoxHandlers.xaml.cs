/*
 * Keeps the attendance-approval detail page's request-time label and its day-type checkboxes
 * consistent. The time-picker handler formats the picked time per the app's time-format setting,
 * and hides the from-time row when the time is exactly 00:00:01. The off-day and WHP-day boxes
 * each clear every other request box when checked. The small EventArgs wrappers forward plain
 * events to the typed checkbox handlers.
 */
using System;
using Xamarin.Forms;

namespace ObveRia.Pages.AttendanceApprove
{
    public partial class AttendanceApproveDetailPage : ContentPage
    {		
        /// <summary>
        /// Runs on every property change of tpRequestFrom, so the format and label are refreshed
        /// whenever the picked time changes.
        /// </summary>
        private void TpRequestFrom_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if(App.TimeFormat == "HH:mm")
                {
                    tpRequestFrom.Format = "HH:mm";
                }
                else
                {
                    tpRequestFrom.Format = "hh:mm a";
                }
            }
            catch (Exception ex)
            {
                
            }
            try
            {
                // Only the date part of a fresh DatePicker is used as a base, so that the picker's
                // TimeSpan can be formatted as a clock time.
                DateTime dateTime = new DatePicker().Date;
                dateTime = dateTime.Add(tpRequestFrom.Time);
                // The row is hidden only when the time is exactly 0 h 0 m 1 s, and any other time
                // shows it. For example, 00:00:00 differs in seconds, so it is shown.
                if (tpRequestFrom.Time.Hours != 00 || tpRequestFrom.Time.Minutes != 00 || tpRequestFrom.Time.Seconds != 01)
                {
                    if (App.TimeFormat=="HH:mm")
                    {
                        // The format strings keep a leading space, so 14:05 renders as " 14:05"
                        // here and as " 2:05" with AMorPM " PM" in the 12-hour branch.
                        SelectTime.Text = string.Format("{0: HH:mm}", dateTime);
                        AMorPM.Text = string.Format("{0: tt}", dateTime);
                    }
                    else
                    {
                        SelectTime.Text = string.Format("{0: h:mm}", dateTime);
                        AMorPM.Text = string.Format("{0: tt}", dateTime);
                    }

                    // The label colour follows App.isDarkMode: white on dark, black otherwise.
                    Color color = Color.Black;
                    if (App.isDarkMode)
                    {
                        color = Color.White;
                    }

                    SelectTime.TextColor = color;
                    SelectTime.FontSize = 20;
                    SelectTime.Margin = 0;
                }
                else
                {
                    stkAttendanceFromTime.IsVisible = false;
                }
            }
            catch
            {

            }

        }

        private void checkIntime(object sender, EventArgs e)
        {
            // The `as` cast yields null when e is not the Telerik event type, so the target
            // handler must tolerate a null argument.
            checkboxInTime_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            // Clears this flag each time the page leaves the screen.
            isPress_ShiftSelect = false;
        }

        private void checkboxOffDayRequest(object sender, EventArgs e)
        {
            checkboxOffDay_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        private void checkboxOffDay_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            // Only checking reacts. Unchecking leaves the other boxes and the location panel
            // unchanged.
            if (checkboxOffDay.IsChecked == true)
            {
                checkboxInTime.IsChecked = false;
                checkboxOutTime.IsChecked = false;
                checkboxFerryLate.IsChecked = false;
                checkboxTravelRequest.IsChecked = false;
                checkboxOnDuty.IsChecked = false;
                checkboxWHPDay.IsChecked = false;
                // Hides the location panel, since neither off-day nor WHP-day keeps any of the
                // cleared request types.
                StkLocation.IsVisible = false;
            }
        }

        private void checkboxWHPDay_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            // Mirrors the off-day handler. Each of the two boxes clears the other, so at most one
            // of them stays checked.
            if (checkboxWHPDay.IsChecked == true)
            {
                checkboxInTime.IsChecked = false;
                checkboxOutTime.IsChecked = false;
                checkboxFerryLate.IsChecked = false;
                checkboxTravelRequest.IsChecked = false;
                checkboxOnDuty.IsChecked = false;
                checkboxOffDay.IsChecked = false;
                StkLocation.IsVisible = false;
            }
        }
        private void checkboxWHPDayRequest(object sender, EventArgs e)
        {
            checkboxWHPDay_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        private void checkOuttime(object sender, EventArgs e)
        {
            checkboxOutTime_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        private void checkferrylate(object sender, EventArgs e)
        {
            stackCheckBoxFerryLate_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        private void checkOnDury(object sender, EventArgs e)
        {
            checkboxOnDuty_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        private void checkTravelRequest(object sender, EventArgs e)
        {
            checkboxTravelRequest_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }
    }
}
