/*
 * Builds, in code, one list row for an early-out report: a ViewCell showing a round marker with
 * the weekday, the date, the early-out minutes with a translated unit, and the actual in and out
 * times. Labels bind to properties of the row's item and take their colors from dynamic resources,
 * so a resource change recolors rows already shown. The labels are nested in stack layouts that
 * sit in three grid columns. The named labels are registered in a name scope attached to the cell.
 */
using System.Collections.Generic;
using ObveRia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.Reports.DashboardDetail
{
	public partial class frmEarlyout : ContentPage
	{
		private sealed partial class EarlyOutItemTemplateLoader
		{
			internal frmEarlyout root;
			internal object[] parentValues;
			/// <summary>
			/// Creates new elements on each call, so every row gets its own controls. The bindings
			/// set no source, so they resolve against the cell's BindingContext, which is the row's
			/// item. The finished ViewCell is returned as object.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var nameScope = new NameScope();

				var lblDayofWeek = new Label
				{
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					VerticalOptions = LayoutOptions.CenterAndExpand,
					FontFamily = RobotoCondensedFont()
				};
				// The "dddd" format gives the full weekday name in the current culture.
				lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));
				lblDayofWeek.SetDynamicResource(Label.TextColorProperty, "LabelTextOrangeColor");

				var lblAttendanceDay = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 17d,
					HorizontalOptions = LayoutOptions.Start,
					WidthRequest = 110d,
					FontFamily = RobotoCondensedFont()
				};
				// Renders the day without a leading zero, the abbreviated month name and a
				// four-digit year, joined by hyphens.
				lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:d-MMM-yyyy}"));
				lblAttendanceDay.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

				var lblearlymin = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 15d,
					FontFamily = RobotoCondensedFont()
				};
				// No format is given, so the value's own string form is shown, with the unit label
				// beside it.
				lblearlymin.SetBinding(Label.TextProperty, new Binding("EarlyOut"));
				lblearlymin.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

				var lblMinutes = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 15d,
					Text = (string)new TranslateExtension { Text = "min(s)" }.ProvideValue(null),
					FontFamily = RobotoCondensedFont()
				};
				lblMinutes.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

				var lblInTime = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 15d,
					FontFamily = RobotoCondensedFont()
				};
				// Uses a 12-hour clock without a leading zero plus the AM/PM designator, so a
				// quarter past nine in the morning shows as "9:15 AM".
				lblInTime.SetBinding(Label.TextProperty, new Binding("ActualIn", stringFormat: "{0:h:mm tt}"));
				lblInTime.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

				var lbldash = new Label
				{
					FontAttributes = FontAttributes.Bold,
					Text = "-"
				};
				lbldash.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

				var lblOutTime = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 15d,
					FontFamily = RobotoCondensedFont()
				};
				lblOutTime.SetBinding(Label.TextProperty, new Binding("ActualOut", stringFormat: "{0:h:mm tt}"));
				lblOutTime.SetDynamicResource(Label.TextColorProperty, "LabelTextRedColor");

				var marker = new BoxView
				{
					CornerRadius = new CornerRadius(8),
					HeightRequest = 16d,
					WidthRequest = 16d,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				// A 16 by 16 box with corner radius 8 is drawn as a filled circle.
				marker.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundOrangeColor");

				var dayStack = new StackLayout
				{
					HorizontalOptions = LayoutOptions.Start,
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.Center
				};
				dayStack.Children.Add(marker);
				dayStack.Children.Add(lblDayofWeek);

				var dateStack = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Center
				};
				// The column is an attached property that the grid reads at layout, so it can be
				// set before the stack is added to the grid.
				Grid.SetColumn(dateStack, 0);
				dateStack.Children.Add(dayStack);
				dateStack.Children.Add(lblAttendanceDay);

				var spacer = new StackLayout
				{
					WidthRequest = 80d
				};
				Grid.SetColumn(spacer, 1);
				spacer.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

				var minutesStack = new StackLayout
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Orientation = StackOrientation.Vertical
				};
				minutesStack.Children.Add(lblearlymin);
				minutesStack.Children.Add(lblMinutes);

				var inStack = new StackLayout();
				inStack.Children.Add(lblInTime);

				var dashStack = new StackLayout();
				dashStack.Children.Add(lbldash);

				var outStack = new StackLayout();
				outStack.Children.Add(lblOutTime);

				var timesStack = new StackLayout
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Orientation = StackOrientation.Vertical
				};
				timesStack.Children.Add(inStack);
				timesStack.Children.Add(dashStack);
				timesStack.Children.Add(outStack);

				var detailStack = new StackLayout
				{
					HorizontalOptions = LayoutOptions.Start,
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(detailStack, 2);
				detailStack.Children.Add(minutesStack);
				detailStack.Children.Add(timesStack);

				var grid = new Grid();
				// Star widths of 4.5, 0.5 and 5 add up to 10, so the columns get 45%, 5% and 50%
				// of the row width.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
				grid.Children.Add(dateStack);
				grid.Children.Add(spacer);
				grid.Children.Add(detailStack);

				var root = new StackLayout
				{
					Margin = new Thickness(10d, 10d, 10d, 20d),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Vertical
				};
				// With all flags proportional, a width of 1 fills the parent's width and a height
				// of -1 sizes to content. These bounds take effect only inside an AbsoluteLayout.
				AbsoluteLayout.SetLayoutBounds(root, new Rectangle(0d, 0d, 1d, -1d));
				AbsoluteLayout.SetLayoutFlags(root, AbsoluteLayoutFlags.All);
				root.Children.Add(grid);

				// Sets an 80-unit row height for the cell.
				var cell = new ViewCell
				{
					Height = 80d,
					View = root
				};

				// The scope is attached to the cell, so FindByName on its elements can resolve the
				// registered labels. lblMinutes and the marker are not registered.
				NameScope.SetNameScope(cell, nameScope);
				RegisterName(nameScope, "lblDayofWeek", lblDayofWeek);
				RegisterName(nameScope, "lblAttendanceDay", lblAttendanceDay);
				RegisterName(nameScope, "lblearlymin", lblearlymin);
				RegisterName(nameScope, "lblInTime", lblInTime);
				RegisterName(nameScope, "lbldash", lbldash);
				RegisterName(nameScope, "lblOutTime", lblOutTime);

				return cell;
			}

			/// <summary>
			/// Adds the element to the scope under the given name. It sets StyleId to that name
			/// only when none is set, so an existing StyleId is kept.
			/// </summary>
			private static void RegisterName(INameScope nameScope, string name, Element element)
			{
				nameScope.RegisterName(name, element);
				if (element.StyleId == null)
				{
					element.StyleId = name;
				}
			}

			/// <summary>
			/// OnPlatform converts implicitly to the value for the running platform. On a platform
			/// not listed it gives its unset default, so the label uses the system font.
			/// </summary>
			private static string RobotoCondensedFont()
			{
				var font = new OnPlatform<string>();
				font.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" });
				font.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" });
				font.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" });
				return font;
			}
		}
	}
}
