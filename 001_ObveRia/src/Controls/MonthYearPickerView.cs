using Xamarin.Forms;

namespace ObveRia.Controls
{
    /// <summary>
    /// A date picker that shows and picks a month of a year; Date is a day of that month.
    /// </summary>
    public class MonthYearPickerView : DatePicker
    {
        public MonthYearPickerView()
        {
            Format = "MMMM yyyy";
        }
    }
}
