/*
 * Builds the alarm page's time-picker header template, a centered label whose background comes
 * from page resources, falling back to application resources.
 */
using Xamarin.Forms;

namespace ObveRia.Pages.Alarm
{
    public partial class AlarmPage : ContentPage
    {
    	private DataTemplate CreateTimePickerHeaderTemplate()
    	{
    		return new DataTemplate(() =>
    		{
    			object background;
    			if (!this.Resources.TryGetValue("RadTimePickerheaderBgColor", out background))
    				background = Application.Current.Resources["RadTimePickerheaderBgColor"];

    			var label = new Label
    			{
    				BackgroundColor = (Color)background,
    				HorizontalTextAlignment = TextAlignment.Center,
    				Text = "Select Time",
    				VerticalTextAlignment = TextAlignment.Center
    			};
    			// Unlike the background, which is read once per created label, a dynamic resource
    			// keeps the text color in step with later resource changes.
    			label.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
    			return label;
    		});
    	}
	}
}
