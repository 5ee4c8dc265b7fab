using System.Collections.Generic;
using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// A leave request as the leave lists, the approval pages and CheckDeductOn read it;
    /// the request fields it shares with Check_LeaveRequest_Holiday come from there.
    /// </summary>
    public class LeaveRequest : Check_LeaveRequest_Holiday
    {
        public ImageSource EmployeeImage { get; set; }
        public string OffDay { get; set; }
        public List<LeaveRequest> LeaveDateList { get; set; }
        public string StatusDisplayColor { get; set; }
        public string StatusDisplayText { get; set; }
        public bool LeaderApprove { get; set; }
        public string LeaderApproveColor { get; set; }
        public string LeaveLabelID { get; set; }
        public string LeaveLabelName { get; set; }
        public bool isMultiLevel { get; set; }
        public bool showButton { get; set; }
        public string Approver { get; set; }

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
