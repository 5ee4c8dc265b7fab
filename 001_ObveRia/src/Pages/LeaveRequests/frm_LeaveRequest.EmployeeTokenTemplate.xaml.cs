/*
 * Builds in code the visual tree for one employee token: a rounded frame holding a horizontal row
 * with the employee's name and a small delete icon. The name is bound to EmployeeName on the
 * token's binding context. Colours come from dynamic resources, so a change to those resource keys
 * restyles tokens already shown. Tapping the icon raises the page's
 * RemoveTokenTapGestureRecognizer_Tapped handler.
 */
using PCLStorage;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System.IO;
using Telerik.XamarinForms.Input.AutoCompleteView;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using File = PCLStorage.File;

namespace ObveRia.Pages.LeaveRequests
{
    public partial class frm_LeaveRequest : ContentPage
	{
		private sealed partial class EmployeeTokenTemplateLoader
		{
			internal object LoadDataTemplate()
			{
				Frame frame = new Frame
				{
					Margin = new Thickness(1.0, 0.0, 0.0, 1.5),
					Padding = new Thickness(8.0)
				};
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
				frame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
				frame.CornerRadius = 20f;

				StackLayout stackLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal
				};

				Label label = new Label
				{
					HorizontalOptions = LayoutOptions.Center
				};
				label.SetBinding(Label.TextProperty, "EmployeeName");
				label.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
				label.VerticalOptions = LayoutOptions.Center;
				stackLayout.Children.Add(label);

				// Corner radius 10 is half the 20 by 20 size, which gives a round frame.
				// EndAndExpand pushes the icon to the right end of the row.
				Frame frame2 = new Frame
				{
					Padding = new Thickness(0.0),
					BackgroundColor = Color.Transparent,
					CornerRadius = 10f,
					HeightRequest = 20.0,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 20.0
				};

				Image image = new Image
				{
					Aspect = Aspect.AspectFit,
					Source = ImageSource.FromFile("icondelete.png")
				};

				TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer
				{
					NumberOfTapsRequired = 1
				};
				// Every built token subscribes to this same handler, and the sender it receives is
				// the tapped image.
				tapGestureRecognizer.Tapped += root.RemoveTokenTapGestureRecognizer_Tapped;
				image.GestureRecognizers.Add(tapGestureRecognizer);

				frame2.Content = image;
				stackLayout.Children.Add(frame2);
				frame.Content = stackLayout;
				return frame;
			}
		}

		private sealed partial class EmployeeTokenTemplateContext
		{
			internal object[] parentValues;

			/// <summary>
			/// Page instance that owns the token.
			/// </summary>
			internal frm_LeaveRequest root;
		}
	}
}
