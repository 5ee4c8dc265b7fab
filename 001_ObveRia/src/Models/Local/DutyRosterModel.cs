using System;
using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// One day of a duty roster, as the roster pages read it.
    /// </summary>
    public class DutyRosterModel
    {
        public string val { get; set; }
        public string EmployeeName { get; set; }
        public string SelectEmpName { get; set; }
        public int EnrollNumber { get; set; }
        public string designation { get; set; }
        public DateTime AttDate { get; set; }
        public string AttDay { get; set; }
        public string AttMonth { get; set; }
        public string ShiftName { get; set; }
        public string ShiftColor { get; set; }
        public string DutyInTime { get; set; }
        public string DutyOutTime { get; set; }
        public string secondaryshift { get; set; }
        public string secondaryshiftcolor { get; set; }
        public string twoOnOff { get; set; }
        public int OnDuty { get; set; }
        public int OffDay { get; set; }
        public int Holidays { get; set; }
        public int LeaveDay { get; set; }
        public int Travel { get; set; }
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
