using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// Attendance counts of a supervisor's employees for one day, and one employee row of
    /// its lists.
    /// </summary>
    public class DailyAttendanceSupervisor
    {
        public double EmpCount { get; set; }
        public double AttendanceCount { get; set; }
        public double AbsentCount { get; set; }
        public double LeaveCount { get; set; }
        public double OffCount { get; set; }
        public double LateCount { get; set; }
        public double EarlyOutCount { get; set; }
        public double AttendancePendingCount { get; set; }
        public string val { get; set; }
        public string EmployeeName { get; set; }
        public string Designation { get; set; }
        public string Department { get; set; }
        public string Phone { get; set; }
        public bool HavePhoneNumber { get; set; }
        public string StatusDisplayColor { get; set; }
        public bool InOutStatus { get; set; }
        public string ActualIn { get; set; }
        public string ActualOut { get; set; }
        public string InMachineName { get; set; }
        public string OutMachineName { get; set; }
        public bool DetailStatus { get; set; }
        public string ActualInDetail { get; set; }
        public string ActualOutDetail { get; set; }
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
