/*
 * Builds in code the approve/reject side-button panel that serves as an item template on the
 * attendance approval page. LoadDataTemplate stacks an approve column, a thin divider and a reject
 * column in a three-column grid, wraps the grid in a rounded frame inside an outer stack, and
 * returns that outer stack. Taps in the approve column go to root.SaveApproveEvent and taps in the
 * reject column go to root.RejectEvent, each carrying the item bound to the template. The frame's
 * enabled state and visibility follow the item's LeaderApprove and showButton properties.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;

namespace ObveRia.Pages.AttendanceApprove
{
	/// <summary>
	/// frmAttendanceApprove.xaml 的程式碼後置檔
	/// </summary>
	public partial class frmAttendanceApprove : ContentPage
	{
		private sealed partial class SideButtonTemplate
		{
			/// <summary>
			/// Builds a new view tree on every call, so each templated item gets its own elements
			/// and gesture recognizers.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// Creates a new single-tap recognizer on each call, so the image, label and stack
				// of a column each get their own instance.
				TapGestureRecognizer CreateTap(EventHandler handler)
				{
					var tap = new TapGestureRecognizer
					{
						NumberOfTapsRequired = 1
					};
					// The "." path binds the parameter to the whole binding context, so the
					// handler receives the templated item itself.
					tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
					tap.Tapped += handler;
					return tap;
				}

				var approveImage = new Image
				{
					StyleId = "ImgApprove",
					Margin = new Thickness(0),
					HeightRequest = 28,
					HorizontalOptions = LayoutOptions.Center,
					Source = "approve.png",
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 24
				};
				approveImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
				// The image, its label and the surrounding stack all get a recognizer, so a tap
				// anywhere in the column reaches SaveApproveEvent.
				approveImage.GestureRecognizers.Add(CreateTap(root.SaveApproveEvent));

				var approveLabel = new Label
				{
					FontSize = (double) Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					Text = (string)new TranslateExtension { Text = "Approve" }.ProvideValue(null)
				};
				approveLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGreenColor");
				approveLabel.GestureRecognizers.Add(CreateTap(root.SaveApproveEvent));

				var approveLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.Center,
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.Center,
					Children =
					{
						approveImage,
						approveLabel
					}
				};
				// Sits in the first grid column. The divider goes in column 1 and reject in column
				// 2.
				Grid.SetRow(approveLayout, 0);
				Grid.SetColumn(approveLayout, 0);
				approveLayout.GestureRecognizers.Add(CreateTap(root.SaveApproveEvent));

				// An empty 1-wide, 80-high stack whose BackgroundGrayColor fill draws the vertical
				// line between the two actions.
				var divider = new StackLayout
				{
					HeightRequest = 80,
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 1
				};
				Grid.SetRow(divider, 0);
				Grid.SetColumn(divider, 1);
				divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundGrayColor");

				var rejectImage = new Image
				{
					StyleId = "ImgReject",
					Margin = new Thickness(0),
					HeightRequest = 28,
					HorizontalOptions = LayoutOptions.Center,
					Source = "reject.png",
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 24
				};
				rejectImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
				rejectImage.GestureRecognizers.Add(CreateTap(root.RejectEvent));

				var rejectLabel = new Label
				{
					FontSize = (double) Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					Text = (string)new TranslateExtension { Text = "Reject" }.ProvideValue(null)
				};
				rejectLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextLightRedColor");
				rejectLabel.GestureRecognizers.Add(CreateTap(root.RejectEvent));

				var rejectLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.Center,
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.Center,
					Children =
					{
						rejectImage,
						rejectLabel
					}
				};
				Grid.SetRow(rejectLayout, 0);
				Grid.SetColumn(rejectLayout, 2);
				rejectLayout.GestureRecognizers.Add(CreateTap(root.RejectEvent));

				// The star widths 4.48, 0.1 and 4.42 add up to 9. Of the 200 requested width,
				// approve gets about 99.6, the divider about 2.2 and reject about 98.2.
				var buttonGrid = new Grid
				{
					HeightRequest = 80,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 200,
					RowDefinitions =
					{
						new RowDefinition{Height = new GridLength(10,GridUnitType.Star) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition{ Width = new GridLength(4.48, GridUnitType.Star) },
						new ColumnDefinition{ Width = new GridLength(0.1, GridUnitType.Star) },
						new ColumnDefinition{ Width = new GridLength(4.42, GridUnitType.Star) }
					},
					Children =
					{
						approveLayout,
						divider,
						rejectLayout
					}
				};
				buttonGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

				var sideButtonLayout = new StackLayout
				{
					StyleId = "SideButtonLayout",
					HorizontalOptions = LayoutOptions.End,
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Children =
					{
						buttonGrid
					}
				};
				sideButtonLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

				// The -50 right margin pushes the frame's right end, rounded by the 40 corner
				// radius, past the parent's right edge. The 55 right padding keeps the buttons
				// inside the part that stays visible.
				var frame = new Frame
				{
					Margin = new Thickness(0, 0, -50, 0),
					Padding = new Thickness(0, 0, 55, 0),
					CornerRadius = 40,
					HasShadow = false,
					HeightRequest = 80,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					WidthRequest = 220,
					Content = sideButtonLayout
				};
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SwipeButtonsBackgroundColor");
				// Both paths resolve against the templated item. A disabled frame stops taps from
				// reaching the recognizers inside it.
				frame.SetBinding(VisualElement.IsEnabledProperty, new Binding("LeaderApprove"));
				frame.SetBinding(VisualElement.IsVisibleProperty, new Binding("showButton"));

				var container = new StackLayout
				{
					VerticalOptions = LayoutOptions.Center,
					Children =
					{
						frame
					}
				};
				container.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

				// A fresh name scope on the returned container lets FindByName find these three
				// elements under the same names as their StyleId values.
				INameScope nameScope = new NameScope();
				NameScope.SetNameScope(container, nameScope);
				nameScope.RegisterName("SideButtonLayout", sideButtonLayout);
				nameScope.RegisterName("ImgApprove", approveImage);
				nameScope.RegisterName("ImgReject", rejectImage);

				return container;
			}
		}
	}
}
