namespace ObveRia.Models.Local
{
    /// <summary>
    /// A task group.
    /// </summary>
    public class TaskGroups
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
    }
}
