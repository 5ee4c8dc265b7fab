namespace ObveRia.Models.Local
{
    /// <summary>
    /// An estimated-time choice of a task.
    /// </summary>
    public class Estimate
    {
        public int id { get; set; }
        public string timepre { get; set; }
    }
}
