/*
 * Builds a control template whose content is a frame with no padding, holding a centered label
 * with the translated text "Select Relationship"; the label's text color and the frame's
 * background and border colors all come from dynamic resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.DataVisualization;
using System.IO;
using CrossFAB.Controls;
using ImageCircle.Forms.Plugin.Abstractions;
using Telerik.XamarinForms.DataControls;
using ObveRia.Util;
using Xamarin.Forms.Internals;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Path = System.IO.Path;
using Plugin.LatestVersion.Abstractions;
using Microsoft.AppCenter.Crashes;

namespace ObveRia.Pages.EmployeeProfile
{
	public partial class frmFamilyEdit : ContentPage
	{
		private ControlTemplate RelationshipPlaceholderTemplate()
		{
			// The factory lambda runs each time the template is applied, so every use gets its own
			// label and frame.
			return new ControlTemplate(() =>
			{
				var label = new Xamarin.Forms.Label
				{
					FontSize = 16,
					HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
					Text = (string)new TranslateExtension { Text = "Select Relationship" }.ProvideValue(null),
					VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center
				};
				// A dynamic resource, unlike a one-time lookup, lets the color follow later
				// changes to the resource dictionary.
				label.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "LabelTextWhiteColor");

				var frame = new Xamarin.Forms.Frame
				{
					Padding = new Thickness(0),
					Content = label
				};
				// The frame's background and border colors follow their resource keys in the same
				// way as the label's text color.
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
				frame.SetDynamicResource(Xamarin.Forms.Frame.BorderColorProperty, "BorderColor");
				return frame;
			});
		}
	}
}
