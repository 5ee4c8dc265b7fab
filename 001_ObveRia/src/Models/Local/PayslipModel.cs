/*
 * Describes one payslip and derives display labels from its dates. It builds a month-year label,
 * adding a day range when payment dates exist, plus a full month-name label and a last-modified
 * date label.
 */
using System;
namespace ObveRia.Models.Local
{
    public class PayslipModel
    {
        public int PayslipID { get; set; }
        public string PayslipName { get; set; }
        public DateTime PayslipDate { get; set; }
        public string PayslipFile { get; set; }
        public bool IsActive { get; set; }

        public DateTime PaymonthDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public DateTime? paymentfrom { get; set; }
        public DateTime? paymentto { get; set; }

        /// <summary>
        /// True when at least one payment date is set. It is false only when both are null.
        /// </summary>
        public bool showdate
        {
            get
            {
                if (paymentfrom == null && paymentto == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public string DateFormat
        {
            get
            {
                if (showdate)
                {
                    string fromday;
                    string today;
                    // If only one date is set, showdate is still true, so both days stay null and
                    // the label keeps empty brackets, e.g. "Mar-2024 (  -  )".
                    if (paymentfrom != null && paymentto != null)
                    {
                        // The %d format gives the day unpadded while dd pads it to two digits, so
                        // the 5th to the 9th reads "5 - 09".
                        fromday = String.Format("{0:%d}", paymentfrom);
                        today = String.Format("{0:dd}", paymentto);
                    }
                    else
                    {
                        fromday = null;
                        today = null;
                    }
                    return PaymonthDate.ToString("MMM-yyyy") + " ( " + fromday + " - " + today + " )";
                }

                return PaymonthDate.ToString("MMM-yyyy");
            }
        }

        public string PDFDateFormat
        {
            get
            {
                return PaymonthDate.ToString("MMMM yyyy");
            }
        }
        public string Date
        {
            get
            {
                return LastModifiedDate.ToString("dd-MMM-yyyy");
            }
        }
    }

}
