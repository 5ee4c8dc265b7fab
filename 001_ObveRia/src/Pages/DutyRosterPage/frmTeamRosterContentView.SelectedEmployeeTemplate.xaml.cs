/*
 * Builds the item template for a list of selected employees, where each item is a rounded,
 * theme-coloured frame showing the employee's name next to a delete icon. The name comes from a
 * binding to each item's SelectEmpName, and the colours come from dynamic resource keys. Tapping
 * the icon routes to TapGestureRecognizer_Tapped_1, which is defined elsewhere in this partial
 * class.
 */
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Input.AutoCompleteView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.DutyRosterPage
{
    public partial class frmTeamRosterContentView : ContentView
    {
        private DataTemplate CreateSelectedEmployeeTemplate()
        {
            // The factory runs once per displayed item, so every item gets its own frame, label
            // and tap recognizer instead of sharing views.
            return new DataTemplate(() =>
            {
                var itemFrame = new Frame
                {
                    Margin = new Thickness(1, 0, 0, 1.5),
                    Padding = new Thickness(8),
                    CornerRadius = 20
                };
                // Dynamic resources are resolved at runtime and follow later changes to the
                // resource dictionary, so item colours update when the theme changes.
                itemFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
                itemFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");

                var itemLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The path resolves against the item's BindingContext, which the label inherits
                // from the template root.
                nameLabel.SetBinding(Label.TextProperty, "SelectEmpName");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                itemLayout.Children.Add(nameLabel);

                // EndAndExpand inside the horizontal stack pushes the icon to the far end, after
                // the name.
                var deleteFrame = new Frame
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 10,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20
                };

                var deleteImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    Source = "icondelete.png"
                };
                var deleteTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // Each item's own image raises the event, so its inherited BindingContext tells
                // the handler which item was tapped.
                deleteTap.Tapped += TapGestureRecognizer_Tapped_1;
                deleteImage.GestureRecognizers.Add(deleteTap);

                deleteFrame.Content = deleteImage;
                itemLayout.Children.Add(deleteFrame);
                itemFrame.Content = itemLayout;
                return itemFrame;
            });
        }
    }
}
