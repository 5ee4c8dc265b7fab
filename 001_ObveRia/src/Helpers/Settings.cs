using System;
using System.Globalization;
using Xamarin.Essentials;

namespace ObveRia.Helpers
{
    /// <summary>
    /// Settings kept on the device.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The date kept as "TaTravelDate" in Preferences (round-trip format); today when none is
        /// kept.
        /// </summary>
        public static DateTime TaTravelDate
        {
            get
            {
                return DateTime.TryParse(Preferences.Get("TaTravelDate", ""), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime date) ? date : DateTime.Now.Date;
            }
        }
    }
}
