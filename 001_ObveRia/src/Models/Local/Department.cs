/*
 * Models a department read from JSON, where Company, DepartmentID and EDesc map to companyname,
 * departmentid and departmentname, plus a selection flag that drives its button colours. The
 * colour getters consult the application resources on each call, so they need a running
 * application with those resources loaded.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
	public class Department : BaseViewModel
	{
		/// <summary>
		/// Holds the company as text, not as a numeric company id.
		/// </summary>
		[JsonProperty("Company")]
		public string companyname { get; set; }

		[JsonProperty("DepartmentID")]
		public int departmentid { get; set; }

		[JsonProperty("EDesc")]
		public string departmentname { get; set; }

		public bool _isDepartmentSelected;
		public bool isDepartmentSelected
		{
			get
			{
				return _isDepartmentSelected;
			}
			set
			{
				_isDepartmentSelected = value;
				OnPropertyChanged("isDepartmentSelected");
			}
		}

		public Color _Backgroundcolor;
		/// <summary>
		/// The getter overwrites _Backgroundcolor before returning it, so after the setter's notice
		/// a binding reads the recomputed colour, not the value it set.
		/// </summary>
		public Color Backgroundcolor
		{
			get
			{
				if (isDepartmentSelected)
				{
					_Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
				}
				else
				{
					_Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
				}
				return _Backgroundcolor;
			}
			set
			{
				_Backgroundcolor = value;
				OnPropertyChanged("Backgroundcolor");

			}
		}

		public Color _TextColor;
		public Color TextColor
		{
			get
			{
				if (isDepartmentSelected)
				{
					_TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
				}
				else
				{
					_TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
				}
				return _TextColor;
			}
			set
			{
				_TextColor = value;
				OnPropertyChanged("TextColor");

			}
		}
	}
}
