/*
 * Holds one claim label as a selectable, bindable item whose colours follow its selection. Both
 * colour getters read isLabelSelected and look up a theme colour in the application resources each
 * time they run, so Application.Current and its four colour keys must be in place before any
 * binding reads them.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
	public class ClaimLabel : BaseViewModel
	{
		public string LabelId { get; set; }
		public string LabelName { get; set; }
		public bool isdefault { get; set; }

		public bool _isLabelSelected;
		/// <summary>
		/// The setter raises a change notice for this name alone, so that notice does not by itself
		/// make bindings re-read the colour properties.
		/// </summary>
		public bool isLabelSelected
		{
			get
			{
				return _isLabelSelected;
			}
			set
			{
				_isLabelSelected = value;
				OnPropertyChanged("isLabelSelected");
			}
		}

		public Color _Backgroundcolor;
		public Color Backgroundcolor
		{
			get
			{
				if (isLabelSelected)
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
				if (isLabelSelected)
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
