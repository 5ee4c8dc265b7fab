/*
 * Plain data holder for one approver's entry on an overtime request. The approval range and the
 * status are kept as strings.
 */
using System;

namespace ObveRia.Models.Local
{
    class OvertimeRequestApprover
    {
        public Nullable<int> EnrollNumber { get; set; }
        public Nullable<long> AttendanceRequestID { get; set; }
        public long ApproverID { get; set; }
        public string Status { get; set; }
        public string ApproveFrom { get; set; }
        public string ApproveTo { get; set; }
        public string Remark { get; set; }
        public string Approver { get; set; }

    }
}
