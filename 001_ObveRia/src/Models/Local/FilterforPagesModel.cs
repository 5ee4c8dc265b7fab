/*
 * Carries one department and one designation, each as a name and id pair.
 */
namespace ObveRia.Models.Local
{
	public class FilterforPagesModel
	{
		public string DepartmentName { get; set; }
		public int DepartmentID { get; set; }
		public string DesignationName { get; set; }
		public int DesignationID { get; set; }
	}


}
