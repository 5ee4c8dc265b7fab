/*
 * Flat record combining one leave request's details, the employee it belongs to, and message
 * fields, and it only stores values.
 */
using System;

namespace ObveRia.Models.Local
{
    public class Check_LeaveRequest_Holiday
    {
        public string LeaveRequestIdval { get; set; }

        public int CustomerID { get; set; }

        public int LeaveID { get; set; }

        public string LeaveName { get; set; }

        public int LeaveType { get; set; }

        public string Leave_Type { get; set; }

        public string LeaveTypeName { get; set; }

        /// <summary>
        /// LeaveDate and the FromDate and ToDate range are each nullable, so any of them may be
        /// left unset.
        /// </summary>
        public DateTime? LeaveDate { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public string AttachFileName { get; set; }

        public string Color { get; set; }

        public string Remark { get; set; }

        public string Status { get; set; }

        public string ApproveRemark { get; set; }

        /// <summary>
        /// A nullable bool has three states: null, true or false.
        /// </summary>
        public bool? DisApprove { get; set; }

        public long EnrollNumber { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }

        public int EmployeeID { get; set; }

        public long rownumber { get; set; }

        public string IsDisable { get; set; }

        public string val { get; set; }

        public string returnMsg { get; set; }

        /// <summary>
        /// This int differs from the string Color only by case, and C# treats the two as separate
        /// members.
        /// </summary>
        public int color { get; set; }

        public bool IsMultiLeave { get; set; }

        public int NeedAttFile { get; set; }
    }
}
