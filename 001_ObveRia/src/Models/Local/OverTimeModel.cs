/*
 * Holds one overtime request for display: the employee, the requested period, the status, and the
 * approved start and end moments. ApproveFromTime and ApproveToTime give those moments as 12-hour
 * clock text, or Ongoing when they are absent. DurationTime subtracts the two moments into
 * TimeSpan text. OvertimeDuration parses that text again to give hours and minutes.
 */
namespace ObveRia.Models.Local
{
    using System;

    public class OverTimeModel
    {
        public int RequestType { get; set; }

        public int EmployeeID { get; set; }

        public string EmployeeName { get; set; }
        public string EnrollNumber { get; set; }


        public DateTime? AttendanceFromDate { get; set; }
        public string Type { get; set; }

        public int Month { get; set; }

        public int Year { get; set; }

        public DateTime? AttendanceToDate { get; set; }
        public string Status { get; set; }
        public string RequestFrom { get; set; }
        public string RequestTo { get; set; }
        public DateTime? ApproveFrom { get; set; }
        public DateTime? ApproveTo { get; set; }
        public string ApproveFromTime
        {
            get
            {
                // An approved start of 14:05 formats as 02:05 PM. A missing value shows Ongoing
                // instead of an empty string.
                if (ApproveFrom != null) 
                    return string.Format("{0:hh:mm tt}", ApproveFrom);
                else
                    return "Ongoing";
            } 
        }
        public string ApproveToTime
        {
            get {
                if (ApproveTo != null)
                    return string.Format("{0:hh:mm tt}", ApproveTo);
                else
                    return "Ongoing";
            }
        }

        private TimeSpan T1;
        private TimeSpan T2;
        private TimeSpan T3;
        public string DurationTime
        {
            get {

                try
                {
                    // A nullable with no value returns an empty string from ToString, so this test
                    // passes only when both moments are present.
                    if ((ApproveFrom!= null || ApproveFrom.ToString()!="") && ((ApproveTo != null || ApproveTo.ToString() != "")))
                    {
                        DateTime dt0 = Convert.ToDateTime(ApproveFrom.ToString());
                        DateTime dt1 = Convert.ToDateTime(ApproveTo.ToString());

                        // Only the times of day are compared. If the end time is earlier than the
                        // start, the end moves a day forward, so 23:00 to 01:30 yields 02:30:00.
                        if (dt0.TimeOfDay > dt1.TimeOfDay)
                        {
                            dt1 = dt1.AddDays(1);
                            TimeSpan ts10 = dt1.Subtract(dt0);
                            return ts10.ToString();
                        }
                        else
                        {
                            return dt1.Subtract(dt0).ToString();
                        }
                    }
                    else
                    {
                        return "0";
                    }
                }
                catch (Exception ex)
                {
                    // A failed conversion gives "0", the same as missing moments.
                    return "0";
                }
            }
        }


        public string OvertimeDuration
        {
            get
            {
                // The "0" fallback parses as a zero span, so a missing or failed duration displays
                // 0:00.
                TimeSpan Span = TimeSpan.Parse(DurationTime);
                // Whole days are folded into the hours and minutes are zero-padded, so 2 hours 5 minutes
                // shows as 2:05.
                return Convert.ToString((int)Span.TotalHours) + ":" + Span.Minutes.ToString("00");
            }
        }

    }
}
