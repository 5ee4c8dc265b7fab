/*
 * Nests the filter choices: Filters holds a list of FilterList entries, and each entry gathers
 * lists of companies, departments, designations, divisions, locations and shifts.
 */
using System.Collections.Generic;

namespace ObveRia.Models.Local
{
	public class FilterList
	{
		public List<Company> company { get; set; }
		public List<Department> department { get; set; }
		public List<Designation> designation { get; set; }
		public List<Division> division { get; set; }
		public List<Location> location { get; set; }
		public List<ShiftName> shift { get; set; }


	}
	public class Filters
	{

		public List<FilterList> data { get; set; }

	}
	public class DataforFilter
	{
		public string designation { get; set; }
	}
}
