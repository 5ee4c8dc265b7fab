/*
 * Shift data shapes: AttendanceShift combines a JSON result flag and a list of today's shifts with
 * one shift's own fields, and AttendanceShiftData holds those fields without the wrapper or
 * EarliestInTime.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
    public class AttendanceShift
    {
        [JsonProperty("result")]
        public bool result { get; set; }
        [JsonProperty("objTodayShift")]
        public ObservableCollection<objTodayShift> objTodayShift { get; set; }

        public string ShiftID { get; set; }
        public int dutyInShift { get; set; }
        public string Description { get; set; }
        public string ShortCode { get; set; }
        public string ShiftColor { get; set; }
        public string DutyIn { get; set; }
        public string WorkingHour { get; set; }
        public string DutyOut { get; set; }
        public string EarliestInTime { get; set; }
    }

    public class objTodayShift
    {
        /// <summary>
        /// This is a string here, though the same name is an int on the shift classes.
        /// </summary>
        public string dutyInShift { get; set; }
    }

    public class AttendanceShiftData
    {
        public string ShiftID { get; set; }
        public int dutyInShift { get; set; }
        public string Description { get; set; }
        public string ShortCode { get; set; }
        public string ShiftColor { get; set; }
        public string DutyIn { get; set; }
        public string WorkingHour { get; set; }
        public string DutyOut { get; set; }
    }
}
