/*
 * Carries a division's id, name and default flag as mapped from JSON, with no selection or colour
 * logic.
 */
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
	public class Division
	{
		[JsonProperty("DivisionID")]
		public int divisionid { get; set; }

		[JsonProperty("DivisionName")]
		public string divisionname { get; set; }
		[JsonProperty("isdefault")]
		public bool isdefault { get; set; }
	}
}
