/*
 * Wraps a date picker between two arrow buttons that move it to the first day of the previous or
 * next month. DateSelecting reads and writes the picker's date, and the picker's date-selected
 * notifications are re-raised as CustomDateChangeEvent.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDatePickerView : ContentView
    {

        public DateTime DateSelecting
        {
            get
            {
                // The assignment runs the setter, writing the picker's date back to itself before
                // the same value is returned.
                return DateSelecting = dpDatePicker.Date;
            }
            set
            {
                dpDatePicker.Date = value;
            }
        }

        public event EventHandler<DateChangedEventArgs> CustomDateChangeEvent;


        public CustomDatePickerView()
        {
            InitializeComponent();
            var DatePickerWide = App._SCREEN_WIDTH;
            // Each arrow gets a tenth of the screen width, e.g. 400 gives 40.
            leftbtn.WidthRequest = DatePickerWide / 10;
            rightbtn.WidthRequest = DatePickerWide / 10;
            dpDatePicker.Date = dpDatePicker.Date;
        }

        void ClickLeftArrow(System.Object sender, System.EventArgs e)
        {
            try
            {
                // In January, month 0 makes the DateTime constructor throw, so the catch goes to
                // December 1 of the prior year.
                dpDatePicker.Date = new DateTime(dpDatePicker.Date.Year, dpDatePicker.Date.Month - 1, 1);
                DateSelecting = dpDatePicker.Date;
            }
            catch (Exception)
            {

                dpDatePicker.Date = new DateTime(dpDatePicker.Date.Year - 1, 12, 1);
            }

        }

        void ClickRightArrow(System.Object sender, System.EventArgs e)
        {

            try
            {
                // In December, month 13 throws, and the catch goes to January 1 of the next year.
                dpDatePicker.Date = new DateTime(dpDatePicker.Date.Year, dpDatePicker.Date.Month + 1, 1);
            }
            catch (Exception)
            {

                dpDatePicker.Date = new DateTime(dpDatePicker.Date.Year + 1, 1, 1);
            }
        }

        private void dpDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Passes on the picker's own sender and arguments unchanged.
            CustomDateChangeEvent?.Invoke(sender, e);
        }
    }
}
