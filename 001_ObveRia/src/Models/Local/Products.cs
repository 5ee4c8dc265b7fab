namespace ObveRia.Models.Local
{
    /// <summary>
    /// A product of a task team.
    /// </summary>
    public class Products
    {
        public string ProductID { get; set; }
        public string ProductName { get; set; }
    }
}
