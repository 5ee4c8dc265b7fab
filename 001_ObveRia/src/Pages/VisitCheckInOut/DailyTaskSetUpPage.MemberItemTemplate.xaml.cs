/*
 * Builds the data template a Telerik list view uses for each member row: a round photo beside the
 * member's name, over a thin divider line. Colours come from dynamic resources, so a change to
 * those resources also reaches rows already on screen.
 */
using ObveRia.Helpers;
using ObveRia.ViewModels;
using ImageCircle.Forms.Plugin.Abstractions;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ObveRia.Pages.VisitCheckInOut;

public partial class DailyTaskSetUpPage : ContentPage
{
	private static DataTemplate CreateMemberItemTemplate()
	{
		// The lambda runs for each cell the list creates, so no view is shared between rows, and
		// bindings resolve against each row's own item.
		return new DataTemplate(() =>
		{
			StackLayout backgc = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			backgc.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
			StackLayout view = new StackLayout
			{
				Margin = new Thickness(10.0),
				Padding = new Thickness(0.0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			view.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
			CircleImage circleImage = new CircleImage
			{
				Aspect = Aspect.AspectFill,
				HeightRequest = 40.0,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 40.0
			};
			circleImage.SetDynamicResource(CircleImage.BorderColorProperty, "CircelImageBorderColor");
			// Binding paths are plain strings, so renaming the item's property leaves the image or
			// name blank without a compile error.
			circleImage.SetBinding(Image.SourceProperty, "EmployeeDefaultImage");
			view.Children.Add(circleImage);
			StackLayout view2 = new StackLayout
			{
				Margin = new Thickness(10.0, 0.0, 0.0, 0.0),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Start
			};
			Label label = new Label();
			label.SetBinding(Label.TextProperty, "memberEmployeeName");
			label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
			view2.Children.Add(label);
			view.Children.Add(view2);
			backgc.Children.Add(view);
			// This 1-unit-high BoxView, 10 units below the row content, is the separator drawn
			// under each member.
			BoxView boxView = new BoxView
			{
				Margin = new Thickness(0.0, 10.0, 0.0, 0.0),
				HeightRequest = 1.0
			};
			boxView.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
			backgc.Children.Add(boxView);
			ListViewTemplateCell viewCell = new ListViewTemplateCell();
			viewCell.View = backgc;
			return viewCell;
		});
	}
}
