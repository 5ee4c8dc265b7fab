using System;
using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// An attendance request as the request and approval lists and pages read it.
    /// </summary>
    public class AttendanceRequest
    {
        public string AttendanceRequestIDval { get; set; }
        public DateTime? AttendanceFromDate { get; set; }
        public int AttendanceType { get; set; }
        public string AttendanceTypeDisplay { get; set; }
        public string Type { get; set; }
        public string RequestFrom { get; set; }
        public string ApproveFromTime { get; set; }
        public string Reason { get; set; }
        public string Location { get; set; }
        public string ShiftID { get; set; }
        public string Status { get; set; }
        public string StatusDisplayColor { get; set; }
        public string StatusDisplayText { get; set; }
        public bool LeaderApprove { get; set; }
        public string LeaderApproveColor { get; set; }
        public string LabelIDVal { get; set; }
        public string LabelName { get; set; }
        public string val { get; set; }
        public string EmployeeName { get; set; }
        public string EnrollNumber { get; set; }
        public string RequesterId { get; set; }
        public string subsituteEmployee { get; set; }
        public bool IsMultilevel { get; set; }
        public int IsDisable { get; set; }
        public string Approver { get; set; }
        public string ApproveReason { get; set; }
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
