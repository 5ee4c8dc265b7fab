/*
 * Holds one GPS check-in or check-out log entry as plain settable properties, with no logic of its
 * own.
 */
using System;
using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// One GPS check-in/out log entry.
    /// </summary>
    public class GpsLog
    {
        public DateTime CheckInDate { get; set; }
        public string CheckInTime { get; set; }
        public string InOutType { get; set; }
        public string Type { get; set; }
        public string TypeColor { get; set; }
        public string TimeZone { get; set; }
        public string InOutImage { get; set; }
        /// <summary>
        /// The photo is held as an ImageSource rather than as text, so an Image can show it
        /// directly.
        /// </summary>
        public ImageSource EmployeeLogImage { get; set; }
    }
}
