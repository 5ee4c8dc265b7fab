using System;
using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// A claim (or leave-from-overtime) request as the claim lists and pages read it.
    /// </summary>
    public class ClaimRequest
    {
        public string ClaimRequestID { get; set; }
        public string ClaimRequestIDval { get; set; }
        public int RequestType { get; set; }
        public string RequestTypeName { get; set; }
        public int ClaimType { get; set; }
        public DateTime ClaimDate { get; set; }
        public double ClaimValue { get; set; }
        public string LabelIDval { get; set; }
        public string LabelName { get; set; }
        public string DisplayLabelName { get; set; }
        public string Reason { get; set; }
        public string Remark { get; set; }
        public string ApproverRemark { get; set; }
        public string ApproveReason { get; set; }
        public string Status { get; set; }
        public string StatusDisplayColor { get; set; }
        public bool LeaderApprove { get; set; }
        public string LeaderApproveColor { get; set; }
        public string val { get; set; }
        public string EmployeeName { get; set; }
        public string EnrollNumber { get; set; }
        public string ApproverId { get; set; }
        public string Approver { get; set; }
        public bool IsFinalApprover { get; set; }
        public string IsDisable { get; set; }
        public bool isMultiLevel { get; set; }
        public bool showButton { get; set; }
        public ImageSource EmployeeImage { get; set; }

        private ImageSource employeeDefaultImage;

        /// <summary>
        /// The picture shown for the employee: the photo once loaded into EmployeeImage, else the
        /// one set here. Both are nulled before the item is sent back to the server.
        /// </summary>
        public ImageSource EmployeeDefaultImage
        {
            get { return EmployeeImage ?? employeeDefaultImage; }
            set { employeeDefaultImage = value; }
        }
    }
}
