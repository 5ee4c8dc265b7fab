/*
 * Pairs an optional calculation date with a pending attendance amount.
 */
using System;

namespace ObveRia.Models.Local
{
    public class PendingListModel
    {
        public DateTime? CalculatedDate { get; set; }
        public decimal AttendancePending { get; set; }
    }
}
