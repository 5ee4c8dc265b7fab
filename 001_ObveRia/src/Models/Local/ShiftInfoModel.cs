/*
 * Holds one dated shift assignment and derives display values from it. It gives a color with a
 * fallback, a name and a time range that switch to off-duty text when IsOff is 1, and the duty-in
 * time as a TimeSpan. Every derived property is recomputed from the stored fields on each read.
 */
using System;

namespace ObveRia.Models.Local
{
    public class ShiftInfoModel
    {
        public int ShiftID { get; set; }
        public string ShiftIDval { get; set; }
        public string Description { get; set; }
        public string DutyIn { get; set; }
        public string DutyOut { get; set; }
        public DateTime ShiftDate { get; set; }
        public string Color { get; set; }
        public int IsOff { get; set; }

        /// <summary>
        /// A null or empty Color falls back to #53D0ff; any other string is returned unchanged.
        /// </summary>
        public string MyShiftColor
        {
            get
            {
                if(Color == null || Color == "")
                {
                    return "#53D0ff";
                }
                else
                {
                    return Color;
                }
            }
        }
        public string MyShiftName
        {
            get
            {
                // Only IsOff equal to 1 counts as off duty, which blanks the name; any other value
                // shows Description.
                if(IsOff == 1)
                {
                    return "";
                }
                else
                {
                    return Description;
                }
            }
        }
        public string MyShiftTime
        {

            get
            {
                if (IsOff == 1)
                {
                     return "Duty Off";
                }
                else
                {
                    // For example, DutyIn 09:00 and DutyOut 17:00 give 09:00 - 17:00.
                    return DutyIn + " - " + DutyOut;
                }
            }
        }

        /// <summary>
        /// Parses DutyIn as a date-time, keeps only its 24-hour clock part and parses that as a
        /// TimeSpan, so 1:30 PM becomes 13:30:00. Text that is not a time throws FormatException.
        /// </summary>
        public TimeSpan DutyIn_24hr
        {
            get
            {
                return TimeSpan.Parse(Convert.ToDateTime(DutyIn).ToString("HH:mm:ss"));
            }
        }
    }
}
