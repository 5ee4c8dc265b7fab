/*
 * Represents a company that can be picked from a list. Newtonsoft attributes fill companyname and
 * companyid from the JSON keys Name and CompanyId, and the selection flag decides which theme
 * colours the item shows.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
	public class Company : BaseViewModel
	{
		[JsonProperty("Name")]
		public string companyname { get; set; }
		[JsonProperty("CompanyId")]
		public int companyid { get; set; }

		/// <summary>
		/// Public backing field; writing it directly skips the change notice that isCompanySelected
		/// raises.
		/// </summary>
		public bool _isCompanySelected;
		public bool isCompanySelected
		{
			get
			{
				return _isCompanySelected;
			}
			set
			{
				_isCompanySelected = value;
				OnPropertyChanged("isCompanySelected");
			}
		}

		public Color _Backgroundcolor;
		/// <summary>
		/// Example: with isCompanySelected true the getter returns the SelectButtonBackgroundColor
		/// resource, and with false it returns PrimaryButtonBackgroundColor.
		/// </summary>
		public Color Backgroundcolor
		{
			get
			{
				if (isCompanySelected)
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
				if (isCompanySelected)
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
