/*
 * Bindable row for an attendance summary: a rule name, its display label and count, a checkbox
 * state and an icon.
 */
using Xamarin.Forms;

namespace ObveRia.Models.Local {
    public class AttendanceData {
        public string RuleName { get; set; }
        public bool IsChecked { get; set; }
        public string ShowName { get; set; }
        public double ShowCount { get; set; }
        public ImageSource image { get; set; }
    }
}
