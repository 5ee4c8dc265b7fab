/*
 * Builds, in code, the list row for one leave request: a ViewCell holding a two-row, three-column
 * grid whose labels and button take their values from bindings on the row's data item. A round
 * status button fills the first column across both rows. The leave name and the bracketed leave
 * type share the top row, and the date sits under the name. The method is static and returns
 * object, which is the shape a Xamarin.Forms DataTemplate factory function takes.
 */
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Request.LeaveRequest
{
    public partial class frmLeaveRequests : ContentPage
    {
        #region Templates

        private static object LoadDataTemplate()
        {
            var cell = new ViewCell();

            var grid = new Grid
            {
                Padding = new Thickness(10)
            };

            // Each call creates a new name scope on its own cell, so every row registers
            // "ListViewLeaveRequest" for its own grid without a clash.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("ListViewLeaveRequest", grid);
            // The grid gets a StyleId equal to its registered name, but only when none is set.
            if (grid.StyleId == null)
            {
                grid.StyleId = "ListViewLeaveRequest";
            }

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Column 0 takes the button's width, and the rest is split 1.5 to 1. For example, 300
            // units left over gives 180 to the name and 120 to the type.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var statusButton = new RadButton
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HeightRequest = 42,
                WidthRequest = 42,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // A corner radius of 21 is half of the 42 width and height, so the button draws as a
            // circle centred beside both rows.
            Grid.SetRowSpan(statusButton, 2);
            Grid.SetColumn(statusButton, 0);
            statusButton.SetValue(Button.CornerRadiusProperty, 21);
            statusButton.SetBinding(VisualElement.BackgroundColorProperty, "StatusDisplayColor");
            statusButton.SetBinding(Button.TextProperty, "StatusDisplayText");
            // A dynamic resource is looked up at runtime, so the colour follows later changes to
            // that resource.
            statusButton.SetDynamicResource(Button.TextColorProperty, "RadButtonPrimaryTextColor");
            grid.Children.Add(statusButton);

            var leaveNameLabel = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(leaveNameLabel, 0);
            Grid.SetColumn(leaveNameLabel, 1);
            leaveNameLabel.SetBinding(Label.TextProperty, "LeaveName");
            leaveNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            grid.Children.Add(leaveNameLabel);

            var leaveTypeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(leaveTypeLabel, 0);
            Grid.SetColumn(leaveTypeLabel, 2);

            // The parentheses are fixed spans around the bound Leave_Type, so a type of "Annual"
            // shows as "(Annual)".
            var formattedText = new FormattedString();

            var openSpan = new Span { FontSize = 14, Text = "(" };
            openSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryTextColor");
            formattedText.Spans.Add(openSpan);

            var typeSpan = new Span { FontSize = 14 };
            typeSpan.SetBinding(Span.TextProperty, "Leave_Type");
            typeSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryTextColor");
            formattedText.Spans.Add(typeSpan);

            var closeSpan = new Span { FontSize = 14, Text = ")" };
            closeSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryTextColor");
            formattedText.Spans.Add(closeSpan);

            leaveTypeLabel.FormattedText = formattedText;
            grid.Children.Add(leaveTypeLabel);

            var leaveDateLabel = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                FontSize = 12
            };
            Grid.SetRow(leaveDateLabel, 1);
            Grid.SetColumn(leaveDateLabel, 1);
            // The format adds a leading space, then the day as two digits, the month as an
            // abbreviation and the four-digit year.
            leaveDateLabel.SetBinding(Label.TextProperty, new Binding("LeaveDate", stringFormat: " {0:dd-MMM-yyyy}"));
            // Unlike the other text, the date's colour comes from each item's LeaderApproveColor
            // and not from a resource.
            leaveDateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");
            grid.Children.Add(leaveDateLabel);

            cell.View = grid;
            return cell;
        }

        #endregion
    }
}
