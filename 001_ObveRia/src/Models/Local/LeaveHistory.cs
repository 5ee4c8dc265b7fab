/*
 * A balance summary for one leave type, with fractional counts.
 */
namespace ObveRia.Models.Local
{
    public class LeaveHistory
    {
        public int LeaveID { get; set; }
        public string LeaveName { get; set; }
        public float Available { get; set; }
        public float Balance { get; set; }
        public float Pending { get; set; }
        public float Approved { get; set; }
        /// <summary>
        /// Always returns Approved, and any value assigned to it is discarded.
        /// </summary>
        public float Taken { get { return Approved; } set { } }
    }
}
