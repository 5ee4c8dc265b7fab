/*
 * Wraps a designation parsed from the JSON keys DesignationName and DesignationID, with a bindable
 * selection flag and two colours computed from it.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
	public class Designation : BaseViewModel
	{
		[JsonProperty("DesignationName")]
		public string designationname { get; set; }
		[JsonProperty("DesignationID")]
		public int designationid { get; set; }
		public bool _isDesignationSelected;
		/// <summary>
		/// Assigning the same value again still raises a notice, because the setter does not
		/// compare the old and new values.
		/// </summary>
		public bool isDesignationSelected
		{
			get
			{
				return _isDesignationSelected;
			}
			set
			{
				_isDesignationSelected = value;
				OnPropertyChanged("isDesignationSelected");
			}
		}

		public Color _Backgroundcolor;
		public Color Backgroundcolor
		{
			get
			{
				if (isDesignationSelected)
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
		/// <summary>
		/// Reads the text colour from resources on every call: true yields SelectButtonTextColor
		/// and false yields PrimaryButtonTextColor; a resource that is not a Color makes the cast
		/// throw.
		/// </summary>
		public Color TextColor
		{
			get
			{
				if (isDesignationSelected)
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
