using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// One employee of the task approval employee list.
    /// </summary>
    public class EmpModel
    {
        public string val { get; set; }
        public string EmployeeName { get; set; }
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
