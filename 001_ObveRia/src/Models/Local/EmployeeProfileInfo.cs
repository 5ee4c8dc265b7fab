/*
 * Carries one employee's profile as plain settable properties, plus a few read-only properties
 * that turn stored flags and codes into display text or color strings on each read, so a view can
 * bind to them directly. EmployeeProfileInfo holds identity, personal, organizational, schedule
 * and approval data and a list of Approver entries. Approver carries only a name read from the
 * JSON key EmployeeName. Nothing here validates or fills in the values.
 */
using System;
using System.Collections.Generic;

namespace ObveRia.Models.Local
{
    public class EmployeeProfileInfo
    {
        public int EnrollNumber { get; set; }
        public string EmployeeCode { get; set; }
        public string CardID { get; set; }
        public string UserLevel { get; set; }
        public bool InactiveEmployee { get; set; }
        
        /// <summary>
        /// Derived from InactiveEmployee on each read: false gives #35E4AE and true gives #F96094.
        /// It has no setter, so change InactiveEmployee to change it.
        /// </summary>
        public string InactiveEmployeeColor
        {
            get
            {
                if (!InactiveEmployee)
                {
                    return "#35E4AE";
                }
                else
                {
                    return "#F96094";
                }
            } 
        }

        public bool InactiveCard { get; set; }
        
        /// <summary>
        /// Uses the same two colors as InactiveEmployeeColor, chosen by InactiveCard: false gives
        /// #35E4AE and true gives #F96094.
        /// </summary>
        public string InactiveCardColor
        {
            get
            {
                if (!InactiveCard)
                {
                    return "#35E4AE";
                }
                else
                {
                    return "#F96094";
                }
            } 
        }
        
        public bool Gender { get; set; }
        
        /// <summary>
        /// Text form of the Gender flag: false reads as Male and true as Female, so a
        /// default-initialized object shows Male.
        /// </summary>
        public string gender
        {
            get
            {
                if (!Gender)
                {
                    return "Male";
                }
                else
                {
                    return "Female";
                }
            }   
        }
        
        /// <summary>
        /// DOB is a DateTime, while DOE, DOR and LastModifiedDate below are kept as strings and are
        /// not parsed here.
        /// </summary>
        public DateTime DOB { get; set; }
        public string nrc { get; set; }
        public string Nationality { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string ContactAddress { get; set; }
        public string Phone { get; set; }
        public string Permanent { get; set; }
        
        public int EmployementType { get; set; }
        /// <summary>
        /// Only the value 0 maps to Permanent; every other number, including negative or unknown
        /// codes, reads as Contract.
        /// </summary>
        public string employmentype
        {
            get
            {
                if (EmployementType == 0)
                {
                    return "Permanent";
                }
                else
                {
                    return "Contract";
                }
            }
        }
        
        public string EmployeeName { get; set; }
        public string MyanmarName { get; set; }
        public string CName { get; set; }
        public string EDesc { get; set; }
        public string DesignationName { get; set; }
        public string DivisionName { get; set; }
        public string SectionName { get; set; }
        public string CostCenterName { get; set; }
        public string LocationName { get; set; }
        public string GroupName { get; set; }
        public string GroupPolicyName { get; set; }
        public string DOE { get; set; }
        public string DOR { get; set; }
        public string LastModifiedDate { get; set; }
        public int Monday { get; set; }
        public int Tuesday { get; set; }
        public int Wednesday { get; set; }
        public int Thursday { get; set; }
        public int Friday { get; set; }
        public int Saturday { get; set; }
        public int Sunday { get; set; }
        public string Photo { get; set; }
        public string Privilege { get; set; }
        public int Probation { get; set; }
        public int Probitiontext { get; set; }
        public string ResignStatus { get; set; }
        public int ShiftID { get; set; }
        public string Specialization { get; set; }
        public string Grade { get; set; }
        /// <summary>
        /// Stays null until assigned, because no empty list is created here.
        /// </summary>
        public List<Approver> Approver { get; set; }
        public bool ApprovingAttendance { get; set; }
        public bool ApprovingClaim { get; set; }
        public bool ApprovingDutySwap { get; set; }
        public bool ApprovingLeave { get; set; }
        public bool ApprovingOverTime { get; set; }
        
    }

    /// <summary>
    /// Minimal approver entry holding only the name, read from the JSON key EmployeeName.
    /// </summary>
    public class Approver
    {
        [Newtonsoft.Json.JsonProperty("EmployeeName")]
        public string EmployeeName { get; set; }

    }
}
