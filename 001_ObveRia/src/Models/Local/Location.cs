/*
 * Models a location from the JSON keys LocationID, LocationName and isdefault as a selectable item
 * whose colours come from its selection flag. Its selection setter also announces Backgroundcolor
 * and TextColor, so bound views run the colour getters again and restyle as soon as the selection
 * changes.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
	public class Location : BaseViewModel
	{
		[JsonProperty("LocationID")]
		public int locationid { get; set; }
		[JsonProperty("LocationName")]
		public string locationname { get; set; }
		[JsonProperty("isdefault")]
		public bool isdefault { get; set; }
		/// <summary>
		/// Writing this public field directly bypasses all three notices raised by
		/// isLocationSelected.
		/// </summary>
		public bool _isLocationSelected;
		public bool isLocationSelected
		{
			get
			{
				return _isLocationSelected;
			}
			set
			{
				_isLocationSelected = value;
				// The selection change is announced together with the colour properties.
				OnPropertyChanged("isLocationSelected");
				OnPropertyChanged("Backgroundcolor");
				OnPropertyChanged("TextColor");
			}
		}

		public Color _Backgroundcolor;
		/// <summary>
		/// Example: once isLocationSelected becomes true, its notice makes a binding read this
		/// getter, which then returns SelectButtonBackgroundColor.
		/// </summary>
		public Color Backgroundcolor
		{
			get
			{
				if (isLocationSelected)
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
				if (isLocationSelected)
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
