/*
 * Builds the view for one company entry: a rounded, tappable frame that holds a centered label.
 * The frame's background and the label's text and color come from the item's bound properties. A
 * single tap is routed to CompanyTapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.FilterforPages
{
    public partial class FilterforpagesAndroidcontent : ContentView
    {
		private View LoadCompanyItemTemplate()
		{
			var companyFrame = new Frame
			{
				Margin = new Thickness(10),
				Padding = new Thickness(0),
				CornerRadius = 22f,
				HeightRequest = 44,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 200
			};
			companyFrame.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor", BindingMode.TwoWay);
			// The "." path makes the frame's BindingContext the inherited item itself.
			companyFrame.SetBinding(BindableObject.BindingContextProperty, ".");
			// As a dynamic resource, the border follows later changes to the "BorderColor"
			// resource key.
			companyFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

			var companyTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			companyTap.Tapped += CompanyTapped;
			companyFrame.GestureRecognizers.Add(companyTap);

			var companyLabel = new Label
			{
				FontSize = 10,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			companyLabel.SetBinding(Label.TextProperty, "companyname");
			companyLabel.SetBinding(Label.TextColorProperty, "TextColor", BindingMode.TwoWay);
			companyFrame.Content = companyLabel;

			// The frame is wrapped in a StackLayout, which is returned as the item's root view.
			var companyItem = new StackLayout();
			companyItem.Children.Add(companyFrame);
			return companyItem;
		}
	}
}
