/*
 * Displays an employee's organizational details by copying nine string values from an
 * EmployeeProfileInfo into properties that raise change notifications, on a view that is its own
 * binding context. The constructor builds the XAML-defined content, points binding at this
 * instance, then assigns each property once. Later assignments through the public setters raise
 * notifications the same way.
 */
using ObveRia.Models;
using ObveRia.Models.Local;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeInfoOrganizational : ContentView
    {
        /// <summary>
        /// Every property follows one pattern: a backing field plus a setter that raises
        /// PropertyChanged with the property name as a literal string. Renaming a property without
        /// changing that string would stop bindings to it from refreshing.
        /// </summary>
        private string companyname = string.Empty;
        public string CompanyName {
            get { return companyname; }
            set { companyname = value;
                OnPropertyChanged("CompanyName"); }
        }
        private string department = string.Empty;
        public string Department
        {
            get { return department; }
            set
            {
                department = value;
                OnPropertyChanged("Department");
            }
        }

        private string designation = string.Empty;
        public string Designation
        {
            get { return designation; }
            set
            {
                designation = value;
                OnPropertyChanged("Designation");
            }
        }

        /// <summary>
        /// Unlike the other backing fields, grade has no initializer, so Grade reads null rather
        /// than an empty string until the constructor assigns it.
        /// </summary>
        private string grade;
        public string Grade
        {
            get { return grade; }
            set
            {
                grade = value;
                OnPropertyChanged("Grade");
            }
        }
        private string division = string.Empty;
        public string Division
        {
            get { return division; }
            set
            {
                division = value;
                OnPropertyChanged("Division");
            }
        }

        private string section = string.Empty;
        public string Section
        {
            get { return section; }
            set
            {
                section = value;
                OnPropertyChanged("Section");
            }
        }

        private string costcenter = string.Empty;
        public string CostCenter
        {
            get { return costcenter; }
            set
            {
                costcenter = value;
                OnPropertyChanged("CostCenter");
            }
        }

        private string location = string.Empty;
        public string Location
        {
            get { return location; }
            set
            {
                location = value;
                OnPropertyChanged("Location");
            }
        }

        private string group = string.Empty;
        public string Group
        {
            get { return group; }
            set
            {
                group = value;
                OnPropertyChanged("Group");
            }
        }

        public EmployeeInfoOrganizational(EmployeeProfileInfo info)
        {
            InitializeComponent();
            // BindingContext is set to the view itself before the assignments below, so each
            // setter's notification reaches bindings already attached to these properties.
            BindingContext = this;
            // info must not be null, because reading CName from it would throw
            // NullReferenceException. Values are copied as they are, so a null member replaces the
            // empty-string default.
            CompanyName = info.CName;
            // Department is filled from EDesc, not from a member named after departments.
            Department = info.EDesc;
            Designation = info.DesignationName;
            Grade = info.Grade;
            Division = info.DivisionName;
            Section = info.SectionName;
            CostCenter = info.CostCenterName;
            Location = info.LocationName;
            Group = info.GroupName;
        }
    }
}
