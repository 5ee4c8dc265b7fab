/*
 * Holds one dependent of an employee as plain properties with no behaviour, joining the
 * dependent's details with ids, a gender display pair and combo fields.
 */
using System;
namespace ObveRia.Models.Local
{
	public class FamilyModel
	{

		public string EmployeeDependentID { get; set; }

		public int EmployeeID { get; set; }

		public string DependentName { get; set; }

		/// <summary>
		/// Nullable, so a dependent may have no date of birth, while the non-nullable
		/// LastModifiedDate always holds some value.
		/// </summary>
		public DateTime? DOB { get; set; }

		public bool Gender { get; set; }

		public string Status { get; set; }

		public string Relation { get; set; }

		public string NRC { get; set; }

		public string Remark { get; set; }

		public int Count { get; set; }

		public int CustomerID { get; set; }

		public DateTime LastModifiedDate { get; set; }

		public string isGender { get; set; }

		public string GenderImage { get; set; }

		public int TempEmployeeDependentID { get; set; }

		public int TempProfileID { get; set; }

		public int ComboID { get; set; }
		public string ComboType { get; set; }
		public string ComboValue { get; set; }


	}
}
