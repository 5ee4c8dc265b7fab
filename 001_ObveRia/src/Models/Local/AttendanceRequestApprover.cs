/*
 * Holds one approver's status, remarks and string-typed date range for an attendance request, and
 * has no behaviour.
 */
namespace ObveRia.Models.Local
{
    public class AttendanceRequestApprover
    {
        /// <summary>
        /// Nullable, unlike ApproverID, so it may be left unset.
        /// </summary>
        public long? AttendanceRequestID { get; set; }

        public long ApproverID { get; set; }

        public string Status { get; set; }

        public string ApproveFrom { get; set; }

        public string ApproveTo { get; set; }

        public string Remark { get; set; }

        public string Approver { get; set; }

        public int? EnrollNumber { get; set; }

        public bool ismultilevelapprover { get; set; }
    }
}
