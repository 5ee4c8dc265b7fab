namespace ObveRia.Models.Local
{
    /// <summary>
    /// A task type of a task group.
    /// </summary>
    public class TaskTypes
    {
        public string TaskTypeId { get; set; }
        public string TaskType { get; set; }
    }
}
