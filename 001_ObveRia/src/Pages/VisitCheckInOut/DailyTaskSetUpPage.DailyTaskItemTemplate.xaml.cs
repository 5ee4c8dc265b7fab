/*
 * Builds in code the row template for a Telerik list view on this page. Each row is a vertical
 * stack: a horizontal content stack holding a label bound to the item's Name, followed by a thin
 * separator line. Colors are set through dynamic resource keys, so they follow resource changes at
 * runtime.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace ObveRia.Pages.VisitCheckInOut {
    
    
    public partial class DailyTaskSetUpPage : Xamarin.Forms.ContentPage {
        
        private Xamarin.Forms.DataTemplate CreateDailyTaskItemTemplate() {
            // The factory lambda runs each time the list needs a new cell, so every row gets its
            // own view tree.
            return new DataTemplate(() => {
                var cell = new ListViewTemplateCell();

                var rootStack = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                rootStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var contentStack = new StackLayout {
                    Margin = new Thickness(10),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                contentStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var textStack = new StackLayout {
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start
                };

                var nameLabel = new Label();
                // The path resolves against the cell's BindingContext, which is that row's data
                // item.
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                textStack.Children.Add(nameLabel);
                contentStack.Children.Add(textStack);
                rootStack.Children.Add(contentStack);

                // A 1-unit height plus a 10-unit top margin draws a thin line spaced below the
                // text.
                var separator = new BoxView {
                    Margin = new Thickness(0, 10, 0, 0),
                    HeightRequest = 1
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
                rootStack.Children.Add(separator);

                cell.View = rootStack;
                return cell;
            });
        }
    }
}
