/*
 * Describes one claim request type as a bindable choice whose button colours are worked out from
 * isRequestTypeSelected on every read.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
	public class ClaimRequestType : BaseViewModel
	{
		public string RequestTypeId { get; set; }
		public string RequestTypeName { get; set; }

		public bool isdefault { get; set; }

		public bool _isRequestTypeSelected;
		public bool isRequestTypeSelected
		{
			get
			{
				return _isRequestTypeSelected;
			}
			set
			{
				_isRequestTypeSelected = value;
				OnPropertyChanged("isRequestTypeSelected");
			}
		}

		public Color _Backgroundcolor;
		/// <summary>
		/// Each read looks up the selected or primary background key in
		/// Application.Current.Resources and stores it in the field, so a value given to the setter
		/// lasts only until the next read.
		/// </summary>
		public Color Backgroundcolor
		{
			get
			{
				if (isRequestTypeSelected)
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
		/// Same scheme for text: selected gives SelectButtonTextColor, otherwise
		/// PrimaryButtonTextColor, and the cast throws if the resource is not a Color.
		/// </summary>
		public Color TextColor
		{
			get
			{
				if (isRequestTypeSelected)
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
