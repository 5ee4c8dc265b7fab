/*
 * Holds one shift definition as plain settable values: an id, a dutyInShift number, text and
 * color, and the duty-in, working-hour, duty-out and earliest-in times kept as strings.
 */
namespace ObveRia.Models.Local
{
    public class Shift
    {
        public int ShiftID { get; set; }
        public int dutyInShift { get; set; }
        public string Description { get; set; }
        public string ShortCode { get; set; }
        public string ShiftColor { get; set; }
        public string DutyIn { get; set; }
        public string WorkingHour { get; set; }
        public string DutyOut { get; set; }
        public string EarliestInTime { get; set; }
    }
}
