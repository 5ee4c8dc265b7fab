/*
 * A leave type record: its id, display name, short code and attachment settings, all held as plain
 * numbers.
 */
namespace ObveRia.Models.Local
{
    public class Leave
    {
        public int LeaveId { get; set; }
        public string LeaveName { get; set; }
        public int NeedAttachFile { get; set; }
        public string ShortCode { get; set; }
        public short AttachStartCount { get; set; }
    }
}
