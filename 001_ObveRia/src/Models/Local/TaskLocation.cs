namespace ObveRia.Models.Local
{
    /// <summary>
    /// A task location (schedule).
    /// </summary>
    public class TaskLocation
    {
        public string ScheduleId { get; set; }
        public string Name { get; set; }
    }
}
