using System;
using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// An overtime request as the overtime request and approval lists and pages read it.
    /// </summary>
    public class OvertimeRequest
    {
        public string AttendanceRequestIDval { get; set; }
        public DateTime? OtFromDate { get; set; }
        public DateTime? AttendanceFromDate { get; set; }
        public string RequestDate { get; set; }
        public string RequestFrom { get; set; }
        public string RequestTo { get; set; }
        public string ApproveFromTime { get; set; }
        public string ApproveToTime { get; set; }
        public string ApproveFrom { get; set; }
        public string ApproveTo { get; set; }
        public DateTime? CheckinTime { get; set; }
        public DateTime? CheckoutTime { get; set; }
        public string CheckInTimestr { get; set; }
        public string CheckOutTimestr { get; set; }
        public string OvertimeType { get; set; }
        public int OTRelievingType { get; set; }
        public string OtLabelID { get; set; }
        public string OtLabelName { get; set; }
        public string LabelName { get; set; }
        public string Reason { get; set; }
        public string ApproveReason { get; set; }
        public int ApproveType { get; set; }
        public int AttendanceType { get; set; }
        public string Status { get; set; }
        public string StatusDisplayColor { get; set; }
        public string StatusDisplayText { get; set; }
        public bool LeaderApprove { get; set; }
        public string LeaderApproveColor { get; set; }
        public string ApproverStatus { get; set; }
        public string val { get; set; }
        public string EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string EnrollNumber { get; set; }
        public string RequesterId { get; set; }
        public string subsituteEmployee { get; set; }
        public bool IsMultilevel { get; set; }
        public string IsDisable { get; set; }
        public string Approver { get; set; }
        public bool showButton { get; set; }
        public bool showButtonGPS { get; set; }
        /// <summary>The row's check-in / check-out panel, its two buttons, the dash between
        /// the check-in and check-out times, and the time-range / type lines, as the list binds them.</summary>
        public bool btnInOut { get; set; }
        public bool btnIn { get; set; }
        public bool btnOut { get; set; }
        public bool start { get; set; }
        public bool OTSetting_0 { get; set; }
        public bool OTSetting_1 { get; set; }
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
