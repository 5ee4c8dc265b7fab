namespace ObveRia.Models.Local
{
    /// <summary>
    /// A team a task can be assigned to.
    /// </summary>
    public class TaskAssignTeamModel
    {
        public string TeamID { get; set; }
        public string TeamName { get; set; }
    }
}
