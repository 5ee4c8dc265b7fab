/*
 * Represents a shift parsed from JSON, mapping Description to shiftname and ShiftId to shiftid,
 * with a selection flag that picks the selected or primary theme colours.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{ 
	public class ShiftName : BaseViewModel
	{
		[JsonProperty("Description")]
		public string shiftname { get; set; }

		[JsonProperty("ShiftId")]
		public int shiftid { get; set; }

		public bool _isShiftSelected;
		public bool isShiftSelected
		{
			get
			{
				return _isShiftSelected;
			}
			set
			{
				_isShiftSelected = value;
				OnPropertyChanged("isShiftSelected");
			}
		}

		public Color _Backgroundcolor;
		/// <summary>
		/// Recomputed from isShiftSelected whenever it is read, so the field only mirrors the last
		/// read, and Application.Current must be set when a binding reads it.
		/// </summary>
		public Color Backgroundcolor
		{
			get
			{
				if (isShiftSelected)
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
		/// Text colour follows the same rule, using the SelectButtonTextColor and
		/// PrimaryButtonTextColor keys.
		/// </summary>
		public Color TextColor
		{
			get
			{
				if (isShiftSelected)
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
