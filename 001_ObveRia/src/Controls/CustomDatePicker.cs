using Xamarin.Forms;

namespace ObveRia.Controls
{
    /// <summary>
    /// The app's date picker (drawn by the platform renderer).
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
        public bool clickFlag { get; set; }
    }
}
