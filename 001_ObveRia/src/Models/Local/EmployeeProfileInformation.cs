using System.Collections.Generic;

namespace ObveRia.Models.Local
{
    /// <summary>
    /// The signed-in employee's personal information; the profile fields it shares with
    /// EmployeeProfileInfo come from there.
    /// </summary>
    class EmployeeProfileInformation : EmployeeProfileInfo
    {
        public string NRC { get; set; }
        public List<ApproverPolicy> ApproverList { get; set; }
    }
}
