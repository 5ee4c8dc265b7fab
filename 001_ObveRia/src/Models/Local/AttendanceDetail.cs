/*
 * One employee's attendance for a day, with day fractions stored as decimals and duty times as
 * strings. The computed properties turn these into labels and minute counts for display.
 */
using System;

namespace ObveRia.Models.Local {
    public class AttendanceDetail {
        public decimal AttendanceDay { get; set; }
        public int Holidays { get; set; }
        public decimal OffDay { get; set; }
        /// <summary>
        /// Checks the full-day case first, so OffDay 1 or Holidays 1 gives "Full Day"; OffDay 0.5
        /// gives "Half Day"; every other value gives an empty string.
        /// </summary>
        public string OffDaystring {
            get {
                if(OffDay == 1 || Holidays == 1) {
                    return "Full Day";
                } else if(double.Parse(OffDay.ToString()) == 0.5 || Holidays == 0.5) {
                    return "Half Day";
                } else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Whole minutes from DutyIn to ActualIn, truncated and floored at zero: duty at 09:00 and
        /// arrival at 09:17:40 gives 17, and an early arrival gives 0. A missing side also gives 0,
        /// and an unparseable DutyIn throws.
        /// </summary>
        public int Latemin {
            get {
                if(DutyIn == null || ActualIn == null) return 0;
                return Math.Max(0, (int)(ActualIn.Value - DateTime.Parse(this.DutyIn)).TotalMinutes);
            }
        }
        /// <summary>
        /// Mirror of Latemin, counting the minutes ActualOut falls before DutyOut, so leaving at
        /// 17:48 for an 18:00 duty end gives 12.
        /// </summary>
        public int Earlymin {
            get {
                if (DutyOut == null || ActualOut == null) return 0;
                return Math.Max(0, (int)(DateTime.Parse(this.DutyOut) - this.ActualOut.Value).TotalMinutes);
            }
        }
        public decimal Absent { get; set; }
        /// <summary>
        /// 0 shows a single space and 1 shows "Full Day"; any other value, such as 0.5, shows "Half
        /// Day".
        /// </summary>
        public string Absentstring
        {
            get {
                var value = this.Absent;
                switch (value) {
                    case 0:
                        return " ";
                    case 1:
                        return "Full Day";
                    default:
                        return "Half Day";
                }
            }
        }
        public decimal LeaveDay { get; set; }
        /// <summary>
        /// Same mapping as Absentstring, applied to LeaveDay.
        /// </summary>
        public string Leavestring
        {
            get {
                var value = this.LeaveDay;
                switch (value) {
                    case 0:
                        return " ";
                    case 1:
                        return "Full Day";
                    default:
                        return "Half Day";
                }
            }
        }
        public int OnDuty { get; set; }
        public DateTime? AttDate { get; set; }
        public string InTime { get; set; }
        public string OutTime { get; set; }
        public string LeaveStatus { get; set; }
        public int OffDay_OT { get; set; }
        public decimal HOT_OT { get; set; }
        public int ForgetPress { get; set; }
        public string ShiftName { get; set; }
        public string Gazette { get; set; }
        public int EmployeeID { get; set; }
        public DateTime? CalculatedDate { get; set; }
        public decimal Late { get; set; }
        public decimal AttendancePending { get; set; }
        public decimal EarlyOut { get; set; }
        public decimal OffDayOT { get; set; }
        public decimal HolidayOT { get; set; }
        public decimal MOT { get; set; }
        public decimal EOT { get; set; }
        public decimal OTRequest { get; set; }
        public int? DepartmentId { get; set; }
        public string DutyIn { get; set; }
        public string DutyOut { get; set; }
        public DateTime? ActualIn { get; set; }
        public DateTime? ActualOut { get; set; }
        public decimal Hot_Day { get; set; }
        public DateTime? LateStartTime { get; set; }
    }
}
