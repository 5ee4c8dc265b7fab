/*
 * A Xamarin.Forms view that shows one employee's attendance setup: the main shift, a shift name,
 * color and time for each weekday, the employment date, the probation mode and length, the
 * permanent date and the group policy. The constructor builds the XAML, makes the view its own
 * binding context, and copies the profile fields into bindable properties. It then scans the shift
 * list once and fills each weekday from the shift whose ID matches that day's ID. Every property
 * setter raises change notification, so bound controls show each value as it is assigned.
 */
using ObveRia.Models.Local;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeInfoAttendance : ContentView
    {

        /// <summary>
        /// Description of the shift whose ID equals the profile's ShiftID; stays "Off Day" when no
        /// shift matches. Every setter in this class stores the value and then raises
        /// OnPropertyChanged with the property name as a literal string; renaming a property
        /// without changing that literal leaves its XAML binding stale.
        /// </summary>
        public string MainShift
        {
            get => mainshift;
            set
            {
                mainshift = value;
                OnPropertyChanged("MainShift");
            }
        }

        /// <summary>
        /// Each weekday, from Monday to Sunday, has three properties (name, color, time), and the
        /// constructor fills all of them from one pass over the shift list.
        /// </summary>
        public string MondayShift
        {
            get => mondayshift;
            set
            {
                mondayshift = value;
                OnPropertyChanged("MondayShift");
            }
        }
        /// <summary>
        /// Color string taken unchanged from the matched shift; it keeps the field default when no
        /// shift matches that day.
        /// </summary>
        public string MondayShiftColor
        {
            get => mondayshiftcolor;
            set
            {
                mondayshiftcolor = value;
                OnPropertyChanged("MondayShiftColor");
            }
        }
        /// <summary>
        /// Text built as DutyIn, a dash, then DutyOut; it stays null when no shift matches that
        /// day.
        /// </summary>
        public string MondayShiftTime
        {
            get => mondayshifttime;
            set
            {
                mondayshifttime = value;
                OnPropertyChanged("MondayShiftTime");
            }
        }
        public string TueShift
        {
            get => tueshift;
            set
            {
                tueshift = value;
                OnPropertyChanged("TueShift");
            }
        }
        public string TueShiftColor
        {
            get => tueshiftcolor;
            set
            {
                tueshiftcolor = value;
                OnPropertyChanged("TueShiftColor");
            }
        }
        public string TueShiftTime
        {
            get => tueshifttime;
            set
            {
                tueshifttime = value;
                OnPropertyChanged("TueShiftTime");
            }
        }
        public string WedShift
        {
            get => wedshift;
            set
            {
                wedshift = value;
                OnPropertyChanged("WedShift");
            }
        }
        public string WedShiftColor
        {
            get => wedshiftcolor;
            set
            {
                wedshiftcolor = value;
                OnPropertyChanged("WedShiftColor");
            }
        }
        public string WedShiftTime
        {
            get => wedshifttime;
            set
            {
                wedshifttime = value;
                OnPropertyChanged("WedShiftTime");
            }
        }
        public string ThuShift
        {
            get => thushift;
            set
            {
                thushift = value;
                OnPropertyChanged("ThuShift");
            }
        }
        public string ThuShiftColor
        {
            get => thushiftcolor;
            set
            {
                thushiftcolor = value;
                OnPropertyChanged("ThuShiftColor");
            }
        }
        public string ThuShiftTime
        {
            get => thushifttime;
            set
            {
                thushifttime = value;
                OnPropertyChanged("ThuShiftTime");
            }
        }
        public string FriShift
        {
            get => frishift;
            set
            {
                frishift = value;
                OnPropertyChanged("FriShift");
            }
        }
        public string FriShiftColor
        {
            get => frishiftcolor;
            set
            {
                frishiftcolor = value;
                OnPropertyChanged("FriShiftColor");
            }
        }
        public string FriShiftTime
        {
            get => frishifttime;
            set
            {
                frishifttime = value;
                OnPropertyChanged("FriShiftTime");
            }
        }
        public string SatShift
        {
            get => satshift;
            set
            {
                satshift = value;
                OnPropertyChanged("SatShift");
            }
        }
        public string SatShiftColor
        {
            get => satshiftcolor;
            set
            {
                satshiftcolor = value;
                OnPropertyChanged("SatShiftColor");
            }
        }
        public string SatShiftTime
        {
            get => satshifttime;
            set
            {
                satshifttime = value;
                OnPropertyChanged("SatShiftTime");
            }
        }
        public string SunShift
        {
            get => sunshift;
            set
            {
                sunshift = value;
                OnPropertyChanged("SunShift");
            }
        }
        public string SunShiftColor
        {
            get => sunshiftcolor;
            set
            {
                sunshiftcolor = value;
                OnPropertyChanged("SunShiftColor");
            }
        }
        public string SunShiftTime
        {
            get => sunshifttime;
            set
            {
                sunshifttime = value;
                OnPropertyChanged("SunShiftTime");
            }
        }
        /// <summary>
        /// Copied unchanged from the profile's DOE.
        /// </summary>
        public string DOE
        {
            get => doe;
            set
            {
                doe = value;
                OnPropertyChanged("DOE");
            }
        }
        /// <summary>
        /// "By Month" when the profile's Probation is 0, "By Days" for any other value.
        /// </summary>
        public string Probation
        {
            get => probation;
            set
            {
                probation = value;
                OnPropertyChanged("Probation");
            }
        }
        /// <summary>
        /// Probation length as a number, read as months or days depending on Probation. The setter
        /// raises "Probationtext", so a binding to Probationtext is
        /// told when this value changes.
        /// </summary>
        public int Probationtext
        {
            get => probationtext;
            set
            {
                probationtext = value;
                OnPropertyChanged("Probationtext");
            }
        }
        /// <summary>
        /// Permanent date as text, produced by the constructor from the profile value.
        /// </summary>
        public string Permanent
        {
            get => permanent;
            set
            {
                permanent = value;
                OnPropertyChanged("Permanent");
            }
        }
        /// <summary>
        /// Group policy name copied from the profile.
        /// </summary>
        public string GroupBy

        {
            get => groupby;
            set
            {
                groupby = value;
                OnPropertyChanged("GroupBy");
            }
        }


        /// <summary>
        /// Days whose ID matches no shift keep these defaults: the name "Off Day" and the same
        /// fixed color string for every day. The time fields have no default and remain null.
        /// </summary>
        string mainshift = "Off Day";

        string mondayshift = "Off Day";
        string mondayshifttime;
        string mondayshiftcolor = "#8053FF";
        string tueshift = "Off Day";
        string tueshifttime;
        string tueshiftcolor = "#8053FF";
        string wedshift = "Off Day";
        string wedshifttime;
        string wedshiftcolor = "#8053FF";
        string thushift = "Off Day";
        string thushifttime;
        string thushiftcolor = "#8053FF";
        string frishift = "Off Day";
        string frishifttime;
        string frishiftcolor = "#8053FF";
        string satshift = "Off Day";
        string satshifttime;
        string satshiftcolor = "#8053FF";
        string sunshift = "Off Day";
        string sunshifttime;
        string sunshiftcolor = "#8053FF";
        /// <summary>
        /// ShiftID copied from the profile and read only by the constructor's shift loop.
        /// </summary>
        int shiftid;
        string doe;
        string probation;
        int probationtext;
        string permanent;
        string groupby;


        /// <summary>
        /// Order matters here: InitializeComponent creates the XAML controls and their bindings,
        /// and BindingContext points those bindings at this instance. Each assignment that follows
        /// then goes through a setter that notifies them.
        /// </summary>
        public EmployeeInfoAttendance(EmployeeProfileInfo info, List<Shift> Shifts)
        {
            InitializeComponent();

            BindingContext = this; 
            shiftid = info.ShiftID;
            GroupBy = info.GroupPolicyName;
            DOE = info.DOE;
            // The test is only for 0, so any other value, negative ones included, selects "By
            // Days".
            if (info.Probation==0)
            {
                Probation = "By Month";
            } else
            {
                Probation = "By Days";
            }
            // The length is copied as is, with no check against the mode chosen above.
            Probationtext = info.Probitiontext;
            // .Date drops the time of day, but DateTime.ToString() with no format string still
            // prints a time part (midnight) in the current culture's layout.
            var originalDate1 = Convert.ToDateTime(info.Permanent).Date;
            Permanent = originalDate1.ToString();

            // Each shift is tested on its own against the main shift ID and against all seven
            // weekday IDs, so one shift can fill several days. When two shifts in the list share
            // an ID, the later one overwrites the earlier. A day whose ID matches nothing keeps
            // its defaults.
            foreach (var shift in Shifts)
            {
                if (shift.ShiftID == shiftid)
                {
                    MainShift = shift.Description;
                }
                if (shift.ShiftID == info.Monday)
                {
                    MondayShift = shift.Description;
                    MondayShiftColor = shift.ShiftColor;
                    // If DutyIn reads 08:00 and DutyOut 17:00, the time text becomes
                    // "08:00-17:00"; the same concatenation is used for every day below.
                    MondayShiftTime = shift.DutyIn + "-" + shift.DutyOut;
                }
                if (shift.ShiftID == info.Tuesday)
                {
                    TueShift = shift.Description;
                    TueShiftColor = shift.ShiftColor;
                    TueShiftTime = shift.DutyIn + "-" + shift.DutyOut;
                }
                if (shift.ShiftID == info.Wednesday)
                {
                    WedShift = shift.Description;
                    WedShiftColor = shift.ShiftColor;
                    WedShiftTime = shift.DutyIn + "-" + shift.DutyOut;
                }
                if (shift.ShiftID == info.Thursday)
                {
                    ThuShift = shift.Description;
                    ThuShiftColor = shift.ShiftColor;
                    ThuShiftTime = shift.DutyIn + "-" + shift.DutyOut;
                }
                if (shift.ShiftID == info.Friday)
                {
                    FriShift = shift.Description;
                    FriShiftColor = shift.ShiftColor;
                    FriShiftTime = shift.DutyIn + "-" + shift.DutyOut;
                }
                if (shift.ShiftID == info.Saturday)
                {
                    SatShift = shift.Description;
                    SatShiftColor = shift.ShiftColor;
                    SatShiftTime = shift.DutyIn + "-" + shift.DutyOut;
                }
                if (shift.ShiftID == info.Sunday)
                {
                    SunShift = shift.Description;
                    SunShiftColor = shift.ShiftColor;
                    // Sunday is the last check. After the loop, any day left at "Off Day" had no
                    // shift with a matching ID in the list.
                    SunShiftTime = shift.DutyIn + "-" + shift.DutyOut;
                }
            }
        }
    }
}
