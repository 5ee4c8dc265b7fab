/*
 * Builds the item template for a Telerik list view that shows one team per row. Each row stacks a
 * horizontal row holding a label bound to the item's TeamName above a thin separator line. Colors
 * come from dynamic resources, so a row repaints when those resource entries change at runtime.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        private static DataTemplate CreateTeamItemTemplate()
        {
            // The factory lambda runs once for each cell the list creates, so every row gets its
            // own view tree; a view can have only one parent.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout();
                itemLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                itemLayout.Orientation = StackOrientation.Vertical;
                itemLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

                var rowLayout = new StackLayout
                {
                    Margin = new Thickness(10),
                    Padding = new Thickness(0)
                };
                rowLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                rowLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                rowLayout.Orientation = StackOrientation.Horizontal;
                rowLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                var nameLayout = new StackLayout
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start
                };

                var teamNameLabel = new Label();
                // The path resolves against the BindingContext of each cell, which is the data
                // item shown in that row.
                teamNameLabel.SetBinding(Label.TextProperty, "TeamName");
                teamNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                nameLayout.Children.Add(teamNameLabel);
                rowLayout.Children.Add(nameLayout);
                itemLayout.Children.Add(rowLayout);

                var separator = new BoxView
                {
                    Margin = new Thickness(0, 10, 0, 0)
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
                // A height request of 1, plus the top margin of 10 above, draws a one-unit line
                // ten units below the name row.
                separator.HeightRequest = 1;
                itemLayout.Children.Add(separator);

                // The Telerik list view takes its item views wrapped in this cell type.
                return new ListViewTemplateCell { View = itemLayout };
            });
        }
    }
}
