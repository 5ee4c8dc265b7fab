/*
 * Builds two label templates for the page's search hints: a "+N more" count bound to its item, and
 * a centered translated message for when there is no employee, both colored by the
 * PrimaryTextColor dynamic resource.
 */
using ObveRia.Helpers;
using Xamarin.Forms;

namespace ObveRia.Pages.OvertimeRequests
{
	public partial class frmOvertimeRequest : ContentPage
	{
		private static DataTemplate CreateShowMoreTemplate()
		{
			return new DataTemplate(() =>
			{
				Label label = new Label();
				// Path "." binds the whole item, so an item of 3 shows "+3 more".
				label.SetBinding(Label.TextProperty, new Binding(".", stringFormat: "+{0} more"));
				label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
				label.VerticalTextAlignment = TextAlignment.Center;
				return label;
			});
		}

		private static DataTemplate CreateNoEmployeeTemplate()
		{
			return new DataTemplate(() =>
			{
				Label label = new Label();
				label.HorizontalOptions = LayoutOptions.Center;
				// Translated text is resolved each time the template creates a label.
				label.Text = (string)new TranslateExtension { Text = "NoEmployee" }.ProvideValue(null);
				label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
				label.VerticalOptions = LayoutOptions.Center;
				return label;
			});
		}
	}
}
