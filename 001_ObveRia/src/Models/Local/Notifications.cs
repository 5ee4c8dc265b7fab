/*
 * Describes one notification entry and turns its raw strings into display values. The status
 * getters keep only the text before the first dash, and each matching bool getter reports whether
 * that part is non-empty. NotiTypeColor and NotiTypeColor1 map Type, the attendance status
 * prefixes and NotiStatus to hex color strings. NotiSeenColor combines Isoff with the static
 * App.isDarkMode flag. Only NotiSeenColor raises a change notification through the BaseViewModel
 * helper; the other computed values reflect their backing strings whenever they are read.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MvvmHelpers;
using Xamarin.Forms;

namespace ObveRia.Models.Local
{
    public class Notifications : BaseViewModel
    {
        /// <summary>
        /// Written by the NotiSeenColor setter, while the NotiSeenColor getter computes its result
        /// from Isoff and dark mode instead of returning this field.
        /// </summary>
        public string _NotiSeenColor;
        public int ID { get; set; }
        public string IDVal { get; set; }
        public int rownumber { get; set; }
        public DateTime NotiDate { get; set; }
        public string Type { get; set; }
        public string NotiName { get; set; }
        public int FPvalue { get; set; }
        public string EmployeeName { get; set; }


        /// <summary>
        /// True for any non-null EmployeeName, so an empty string still counts as present.
        /// </summary>
        public bool EmployeeNameBool
        {
            get
            {
                bool abc = false;
                if (EmployeeName != null)
                {
                    abc = true;
                }
                else
                {
                    abc = false;
                }

                return abc;
            }

        }
        public string LeaveStatus { get; set; } 
        /// <summary>
        /// Takes the text before the first dash, so "Approved-By HR" gives "Approved". Without a
        /// dash the whole string comes back, and LeaveStatus must be non-null or Split throws.
        /// </summary>
        public string LeaveStatus1
        {
            get
            {
                return LeaveStatus.Split(new char[] { '-' })[0];
            }

            
        }
        /// <summary>
        /// False only when the part before the first dash is empty, as for "" or "-Pending". It
        /// reads LeaveStatus1, so the same non-null rule applies.
        /// </summary>
        public bool leavestatusbool
         {
            get
            {
                bool abc = false;
                if (LeaveStatus1!="")
                {
                    abc = true;
                }
                else
                {
                    abc = false;
                }

                return abc;
            }

        }
        public string AttStatus { get; set; }
        /// <summary>
        /// Same dash split as LeaveStatus1, applied to AttStatus.
        /// </summary>
        public string AttStatus1
        {
            get
            {
                return AttStatus.Split(new char[] { '-' })[0];
            }


        }
        public bool AttStatusbool
        {
            get
            {
                bool abc = false;
                if (AttStatus1 != "")
                {
                    abc = true;
                }
                else
                {
                    abc = false;
                }

                return abc;
            }

        }
        public string LeaveStatusForApprove { get; set; }
        /// <summary>
        /// Same dash split, applied to LeaveStatusForApprove, which must be non-null.
        /// </summary>
        public string LeaveStatusForApprove1
        {
            get
            {
                return LeaveStatusForApprove.Split(new char[] { '-' })[0];
            }


        }
        public bool leaveapprovalbool
        {
            get
            {
                bool abc = false;
                if (LeaveStatusForApprove1 != "")
                {
                    abc = true;
                }
                else
                {
                    abc = false;
                }

                return abc;
            }

        }
        public string AttStatusForApprove { get; set; }
        public string AttStatusForApprove1
        {
            get
            {
                return AttStatusForApprove.Split(new char[] { '-' })[0];
            }


        }
        public bool attstatusapprovalbool
        {
            get
            {
                bool abc = false;
                if (AttStatusForApprove1 != "")
                {
                    abc = true;
                }
                else
                {
                    abc = false;
                }

                return abc;
            }

        }
        public int NotificationCount { get; set; }
        public string NotiType { get; set; }
        public string NotiStatus { get; set; }


        /// <summary>
        /// The checks run in order and are case-sensitive. A NotiStatus containing both "Approved"
        /// and "Pending" gets the first color, and a lower-case "rejected" falls through to
        /// "White". NotiStatus must be non-null.
        /// </summary>
        public string NotiTypeColor1
        {
            get
            {
                if (NotiStatus.Contains("Approved"))
                    return "#35E4AE";
                else if (NotiStatus.Contains("Pending"))
                    return "#FFBD71";
                else if (NotiStatus.Contains("Reject"))
                    return "#F96094";
                else
                    return "White";
            }
        }

        public string NotiTypeColor
        {
            get
            {
                // Lowercasing makes the match ignore case, so "LeaveRequest" and "leaverequest"
                // take the same branch. Type must be non-null.
                switch (Type.ToLower().ToString())
                {
                    case "leaverequest":
                        return "#ffffe0"; //Light Yellow
                    case "leaverequestforapprove":
                        return "#ffffe0"; //Light Yellow

                    case "attendancerequest":
                        // Only the start of the raw AttStatus is tested, and the test is
                        // case-sensitive, so "approved" takes the else branch.
                        if (AttStatus.StartsWith("A"))
                            return "#FEDAF8"; //Light Pink
                        else
                            return "#AEFEDC"; //Light Green
                    case "attendancerequestforapprove":
                        if (AttStatusForApprove.StartsWith("A"))
                            return "#FEDAF8";//Light Pink
                        else
                            return "#AEFEDC";//Light Green

                    default:
                        return "White";
                }
            }
        }

        public string Message { get; set; }
        /// <summary>
        /// The inverse of ShowMessage, so it is true when Message is null or empty.
        /// </summary>
        public bool MessageStatus
        {
            get { return !ShowMessage; }
        }
        public bool ShowMessage
        {
            get
            {
                if (string.IsNullOrEmpty(Message))
                {
                    return false;
                }
                return true;
            }
        }

        public bool Isoff { get; set; }
        public string NotiSeenColor
        {
            get
            {
                // Isoff picks one of two color pairs and App.isDarkMode picks within that pair,
                // giving four possible results.
                if (Isoff) 
                {
                    if (App.isDarkMode)
                        return "#151a30";
                    else
                        return "#FFFFFF";
                    
                }
                    
                else 
                {
                    if (App.isDarkMode)
                        return "#30385D";
                    else
                        return "#204183c4";
                }
                
            }
            // Raising the change makes bindings re-read the getter, which recomputes the color
            // from Isoff and dark mode.
            set
            {
                _NotiSeenColor = value;
                OnPropertyChanged(nameof(NotiSeenColor));
            }
        }



    }
}
