/*
 * Plain data record for one approver on a leave request, holding that approver's status, remark
 * and whether they are the final approver.
 */
namespace ObveRia.Models.Local
{
	internal class LeaveRequestApprover
	{
		public long? LeaveReqeustID { get; set; }
		public long ApproverID { get; set; }
		public string Status { get; set; }
		public string LeaveName { get; set; }
		public string LeaveType { get; set; }
		public string Remark { get; set; }
		public string Approver { get; set; }
		public int? EnrollNumber { get; set; }
		public bool IsFinalApprover { get; set; }
	}
}
