/*
 * Builds the two templates for a status picker: a framed header with the translated "Select
 * Status" prompt, and an item label bound to each item's ComboValue. Colors use dynamic resources,
 * so they follow resource changes at runtime.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using ObveRia.ViewModels;
using XF.Material.Forms.UI.Dialogs;
using ObveRia.Util;

namespace ObveRia.Pages.EmployeeProfile
{
	public partial class frmFamilyEdit : ContentPage
	{
		private static DataTemplate CreateStatusHeaderTemplate()
		{
			// The factory runs each time the template is realized, so every header gets its own
			// Frame and Label.
			return new DataTemplate(() =>
			{
				var headerFrame = new Frame
				{
					Padding = new Thickness(0)
				};
				headerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
				headerFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

				var headerLabel = new Label
				{
					FontSize = 16,
					HorizontalTextAlignment = TextAlignment.Center,
					Text = (string)new TranslateExtension { Text = "Select Status" }.ProvideValue(null)
				};
				headerLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
				headerLabel.VerticalTextAlignment = TextAlignment.Center;

				headerFrame.Content = headerLabel;
				return headerFrame;
			});
		}

		private static DataTemplate CreateComboItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var itemLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.Center
				};
				// The binding path is resolved against each item's BindingContext.
				itemLabel.SetBinding(Label.TextProperty, "ComboValue");
				itemLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextBlackColor");
				itemLabel.VerticalTextAlignment = TextAlignment.Center;
				return itemLabel;
			});
		}
	}
}
