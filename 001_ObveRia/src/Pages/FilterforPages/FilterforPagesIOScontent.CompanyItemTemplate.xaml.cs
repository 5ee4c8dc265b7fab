/*
 * Builds the data template for company items, where each item becomes a stack holding a rounded
 * frame around a centered label. The label's text and color and the frame's background come from
 * bindings on the item, and the border color comes from a dynamic resource.
 */
using ObveRia.Controls;
using ObveRia.Extensions;
using ObveRia.Helpers;
using ObveRia.Pages.Common;
using ObveRia.ServicesManager;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace ObveRia.Pages.FilterforPages
{
    public partial class FilterforPagesIOScontent : ContentView
    {
        private DataTemplate CreateCompanyItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var companyLabel = new Label
                {
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The path is case-sensitive, so the item must expose exactly "companyname" or the
                // label stays blank.
                companyLabel.SetBinding(Label.TextProperty, "companyname");
                companyLabel.SetBinding(Label.TextColorProperty, "TextColor", BindingMode.TwoWay);

                // CornerRadius 22 is half of HeightRequest 44, which gives the frame fully rounded
                // ends.
                var companyFrame = new Frame
                {
                    Margin = new Thickness(10),
                    Padding = new Thickness(0),
                    CornerRadius = 22f,
                    HeightRequest = 44,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 200,
                    Content = companyLabel
                };
                companyFrame.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor", BindingMode.TwoWay);
                // Binding to "." sets the frame's context to the item itself.
                companyFrame.SetBinding(BindableObject.BindingContextProperty, ".");
                // Resolved at runtime, so replacing the "BorderColor" resource recolors existing
                // borders.
                companyFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

                var itemStack = new StackLayout();
                itemStack.Children.Add(companyFrame);
                return itemStack;
            });
        }
    }
}
