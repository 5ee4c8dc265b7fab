/*
 * Holds one overtime history row and turns its stored date and time spans into display strings.
 * Each read-only property computes its text from the settable values when it is read. No state is
 * kept between calls. Spans are turned into clock text by parsing or adding them as times of day.
 */
using System;

namespace ObveRia.Models.Local
{
    public class OtHistory
    {
        public DateTime Date { get; set; }
        public TimeSpan Balance { get; set; }
        public int isActive { get; set; }
        public TimeSpan ApproveFrom { get; set; }
        public TimeSpan ApproveTo { get; set; }
        public string BalanceDuration
        {
            get
            {
                // Balance is formatted as text and re-parsed as a time of day, so a balance of
                // 02:30:00 prints as 2:30.
                DateTime dt = DateTime.Parse(Balance.ToString());
                return dt.ToString("H:mm");
            }
        }
        public string OvertimeDuration
        {
            get
            {
                var duration = new TimeSpan();
                var dat = ApproveTo.Subtract(ApproveFrom);
                // A negative difference means the approved period crosses midnight. For example,
                // 22:00 to 02:00 gives -20:00, and adding 24 hours makes it 4:00.
                if (dat.ToString().StartsWith("-"))
                {
                    duration = new TimeSpan(0, 24, 0, 0).Add(dat);
                }
                else
                {
                    duration = dat;
                }

                DateTime dt = DateTime.Parse(duration.ToString());
                return dt.ToString("H:mm");
            }
        }

        public string OtTime
        {
            get
            {
                DateTime approveTimeFrom = DateTime.Today.Add(ApproveFrom);
                // With AM/PM designators, a period from 9:00 to 17:30 renders as 9:00AM-5:30PM.
                string appFromTime = approveTimeFrom.ToString("h:mmtt");
                DateTime approveTimeTo = DateTime.Today.Add(ApproveTo);
                string appToTime = approveTimeTo.ToString("h:mmtt");
                return appFromTime + "-" + appToTime;      
            }
        }


        public string DateFormat
        {
            get
            {
                return Date.ToString("dd-MMM-yyyy");
            }

        }
    }
}
