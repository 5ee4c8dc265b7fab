/*
 * Builds the row template for a product list. Each cell shows the item's product name, indented
 * inside a horizontal row, followed by a thin divider line. All colors come from dynamic
 * resources, so the rows follow theme changes at runtime.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.Services;
using ObveRia.Controls;
using ObveRia.Models;
using ObveRia.ViewModels;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        private static DataTemplate CreateProductItemTemplate()
        {
            // The list view runs this factory for each cell it creates, so every row gets its own
            // controls instead of sharing one set.
            return new DataTemplate(() =>
            {
                var productNameLabel = new Label();
                // The binding resolves against each cell's item. An item without a ProductName
                // property leaves the label blank.
                productNameLabel.SetBinding(Label.TextProperty, "ProductName");
                productNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                var nameLayout = new StackLayout
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start
                };
                nameLayout.Children.Add(productNameLabel);

                var rowLayout = new StackLayout
                {
                    Margin = new Thickness(10),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Using a dynamic resource instead of a fixed color lets a theme switch recolor
                // rows that already exist.
                rowLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                rowLayout.Children.Add(nameLayout);

                // A height of 1 draws a hairline divider. The 10-unit top margin separates it from
                // the row above.
                var separator = new BoxView
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    HeightRequest = 1
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");

                var cellLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                cellLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                cellLayout.Children.Add(rowLayout);
                cellLayout.Children.Add(separator);

                // The Telerik list view expects its own cell type, so the finished layout is
                // wrapped as that cell's View.
                return new ListViewTemplateCell { View = cellLayout };
            });
        }
    }
}
