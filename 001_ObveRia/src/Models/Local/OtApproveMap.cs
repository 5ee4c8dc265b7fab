namespace ObveRia.Models.Local
{
    /// <summary>
    /// An overtime check-in or check-out place and photo.
    /// </summary>
    public class OtApproveMap
    {
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string EmployeeDefaultImage { get; set; }
    }
}
