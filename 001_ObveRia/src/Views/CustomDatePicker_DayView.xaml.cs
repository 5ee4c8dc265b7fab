/*
 * A date picker with left and right arrow buttons that step the selected date back or forward by
 * one day, rolling over month and year ends. Each arrow handler first tries the plain day change
 * and, when that date does not exist, falls back to the neighbouring month's boundary day. The
 * inner picker's date-selected notification is passed on unchanged through CustomDateChangeEvent.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDatePicker_DayView : ContentView
    {

        #region Public properties

        /// <summary>
        /// Reads and writes the inner picker's date directly, so setting it moves the picker.
        /// </summary>
        public DateTime DateSelecting
        {
            get { return dpDatePicker.Date; }
            set { dpDatePicker.Date = value; }
        }

        #endregion

        #region Constructor

        public CustomDatePicker_DayView()
        {
            InitializeComponent();
            var width = App._SCREEN_WIDTH;
            // Each arrow takes a tenth of the screen width, e.g. 40 units on a 400-unit screen.
            leftbtn.WidthRequest = width / 10;
            rightbtn.WidthRequest = width / 10;
            dpDatePicker.Date = dpDatePicker.Date;

        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from dpDatePicker_DateSelected with the picker's own sender and event arguments.
        /// </summary>
        public event EventHandler<DateChangedEventArgs> CustomDateChangeEvent;

        #endregion

        #region Private methods

        private void ClickLeftArrow(object sender, EventArgs e)
        {
            try
            {
                // Day 0 makes the DateTime constructor throw, so stepping back from the 1st goes
                // to the catch.
                dpDatePicker.Date = new DateTime(dpDatePicker.Date.Year, dpDatePicker.Date.Month, dpDatePicker.Date.Day-1);
                DateSelecting = dpDatePicker.Date;
            }
            catch (Exception)
            {
                if (dpDatePicker.Date.Month == 1)
                {
                    var date = new DateTime(dpDatePicker.Date.Year - 1, 12, 1);
                    // First of the previous month plus one month minus one day gives its last day,
                    // e.g. 1 March 2024 becomes 29 February 2024.
                    DateTime lastDayOfMonth = date.AddMonths(1).AddDays(-1);

                    dpDatePicker.Date = lastDayOfMonth;
                }
                else
                {
                    var date = new DateTime(dpDatePicker.Date.Year , dpDatePicker.Date.Month-1, 1);
                    DateTime lastDayOfMonth = date.AddMonths(1).AddDays(-1);


                    dpDatePicker.Date = lastDayOfMonth;
                }
                
            }
            
        }

        private void ClickRightArrow(object sender, EventArgs e)
        {
            try
            {
                // A day past the month's end throws, e.g. 31 January goes to the catch and becomes
                // 1 February.
                dpDatePicker.Date = new DateTime(dpDatePicker.Date.Year, dpDatePicker.Date.Month, dpDatePicker.Date.Day+1);
            }
            catch (Exception)
            {
                if (dpDatePicker.Date.Month == 12)
                {
                    // On 31 December this moves to 1 January of the next year.
                    var date = new DateTime(dpDatePicker.Date.Year + 1, 1, 1);
                    dpDatePicker.Date = date;
                }
                else
                {
                    var date = new DateTime(dpDatePicker.Date.Year, dpDatePicker.Date.Month + 1, 1);
                    dpDatePicker.Date = date;
                }
            }
        }

        private void dpDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            CustomDateChangeEvent?.Invoke(sender, e);
        }

        #endregion
    }
}
