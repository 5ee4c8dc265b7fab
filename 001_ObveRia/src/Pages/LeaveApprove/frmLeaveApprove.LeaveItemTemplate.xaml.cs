/*
 * Builds, in code, the row template for the leave-approval list: a Telerik ListViewTemplateCell
 * whose grid shows a round status badge, the employee photo, name and enrolment number, the leave
 * name and type, and either a single date or a date range, with a thin separator beneath. Every
 * shown value comes from a binding against the row's binding context, so the cell holds no data of
 * its own. Colours come from dynamic resources looked up by key. The iOS grid style is read once
 * through GetStaticResource, which checks the page's resources before the application's.
 */
using System;
using Xamarin.Forms;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Telerik.XamarinForms.Input;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Messaging;
using ObveRia.Statics;
using ObveRia.Views;
using ObveRia.Helpers;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveApprove : ContentPage
    {
        /// <summary>
        /// Resolves a key the way a StaticResource lookup would: the page dictionary first, then
        /// the application dictionary, and null when neither holds the key. The value is read once
        /// at call time, unlike SetDynamicResource, which follows later changes to the dictionary.
        /// </summary>
        private object GetStaticResource(string key)
        {
            object value;
            // The null checks let the lookup fall through to the next dictionary, or to null,
            // instead of throwing when a dictionary is absent.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Returns a new set of views on every call, so no element is shared between rows.
        /// </summary>
        private ListViewTemplateCell CreateLeaveItemCell()
        {
            var grid = new Grid();
            // Row 0 holds the main content at a fixed 80 units; row 1 sizes to its only child, the
            // 0.5-unit separator.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The GridBGColor style is applied only on iOS. A missing key leaves Style null, but a
            // key mapped to a non-Style value makes the cast throw.
            if (Device.RuntimePlatform == Device.iOS)
                grid.Style = (Style)GetStaticResource("GridBGColor");

            // Status badge
            var statusButton = new RadButton
            {
                HeightRequest = 42,
                WidthRequest = 42,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            statusButton.SetBinding(VisualElement.BackgroundColorProperty, "StatusDisplayColor");
            // A radius of 21 is half the 42-unit width and height, so the square badge draws as a
            // circle.
            statusButton.SetValue(Button.CornerRadiusProperty, 21);
            statusButton.SetValue(Button.FontAttributesProperty, FontAttributes.Bold);
            statusButton.SetValue(Button.FontSizeProperty, 16d);
            statusButton.SetBinding(Button.TextProperty, "StatusDisplayText");
            // A dynamic resource rather than a fixed colour, so the text colour updates if the
            // resource is replaced at run time.
            statusButton.SetDynamicResource(Button.TextColorProperty, "RadButtonPrimaryTextColor");

            var statusLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            statusLayout.Children.Add(statusButton);

            // Employee photo
            var employeeImage = new CircleImage
            {
                Margin = new Thickness(4, 0, 4, 0),
                BorderThickness = 0f,
                HeightRequest = 42,
                WidthRequest = 42,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            employeeImage.SetDynamicResource(CircleImage.BorderColorProperty, "CircelImageBorderGrayColor");
            employeeImage.SetBinding(Image.SourceProperty, "EmployeeDefaultImage");

            // Employee name and enrolment number
            var employeeNameLabel = new Label
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };
            employeeNameLabel.SetBinding(Label.TextProperty, "EmployeeName");
            employeeNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var enrollNumberLabel = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center
            };
            enrollNumberLabel.SetBinding(Label.TextProperty, "EnrollNumber");
            enrollNumberLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextLightBlueColor");

            // Horizontal, so the enrolment number sits to the right of the name on one line.
            var employeeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            employeeLayout.Children.Add(employeeNameLabel);
            employeeLayout.Children.Add(enrollNumberLabel);

            // Leave name and type
            var leaveNameLabel = new Label
            {
                FontSize = 12,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetColumn(leaveNameLabel, 0);
            leaveNameLabel.SetBinding(Label.TextProperty, "LeaveName");
            leaveNameLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

            // Only the middle span is bound and the brackets are fixed text, so a LeaveTypeName of
            // "Sick" reads "(Sick)".
            var leaveTypeSpan = new Span();
            leaveTypeSpan.SetBinding(Span.TextProperty, "LeaveTypeName");
            var leaveTypeText = new FormattedString();
            leaveTypeText.Spans.Add(new Span { Text = "(" });
            leaveTypeText.Spans.Add(leaveTypeSpan);
            leaveTypeText.Spans.Add(new Span { Text = ")" });

            var leaveTypeLabel = new Label
            {
                FontSize = 12,
                FormattedText = leaveTypeText
            };
            Grid.SetColumn(leaveTypeLabel, 1);
            // The type label appears only for single-day leave; for a range only the leave name
            // shows in this grid.
            leaveTypeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsSingleLeave");
            leaveTypeLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

            var leaveGrid = new Grid();
            leaveGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Both columns get one star each, so name and type share the width equally, and a long
            // leave name is cut at the tail instead of pushing the type aside.
            leaveGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            leaveGrid.Children.Add(leaveNameLabel);
            leaveGrid.Children.Add(leaveTypeLabel);

            // Single leave date
            var leaveDateLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The format gives a leading space, a two-digit day, the abbreviated month name of the
            // current culture and a four-digit year, joined by hyphens.
            leaveDateLabel.SetBinding(Label.TextProperty, new Binding("LeaveDate", stringFormat: " {0:dd-MMM-yyyy}"));
            // The date colour follows the item's LeaderApproveColor value, so it can differ from
            // row to row.
            leaveDateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");

            var singleLeaveLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Both date blocks are always in the tree; IsSingleLeave and IsMultiLeave alone decide
            // which shows. If both are true both appear, and if both are false neither does.
            singleLeaveLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSingleLeave");
            singleLeaveLayout.Children.Add(leaveDateLabel);

            // Leave date range
            var fromDateLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            fromDateLabel.SetBinding(Label.TextProperty, new Binding("FromDate", stringFormat: " {0:dd-MMM-yyyy}"));
            fromDateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");

            var dateSeparatorLabel = new Label
            {
                FontSize = 12,
                Text = "-"
            };
            // The hyphen takes the same bound colour, so the range reads as one colour.
            dateSeparatorLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");

            var toDateLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            toDateLabel.SetBinding(Label.TextProperty, new Binding("ToDate", stringFormat: " {0:dd-MMM-yyyy}"));
            toDateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");

            var multiLeaveLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            multiLeaveLayout.SetBinding(VisualElement.IsVisibleProperty, "IsMultiLeave");
            multiLeaveLayout.Children.Add(fromDateLabel);
            multiLeaveLayout.Children.Add(dateSeparatorLabel);
            multiLeaveLayout.Children.Add(toDateLabel);

            // Empty layout whose 3-unit top padding adds space below the date lines.
            var bottomSpacer = new StackLayout
            {
                Padding = new Thickness(0, 3, 0, 0),
                Orientation = StackOrientation.Horizontal
            };

            var leaveLayout = new StackLayout
            {
                StyleId = "ListViewLeave                                                                          ",
                Padding = new Thickness(8, 8, 5, 8),
                Orientation = StackOrientation.Vertical,
                Spacing = 1
            };
            // The order of these adds sets the vertical order: employee line, leave name and type,
            // single date, date range, spacer.
            leaveLayout.Children.Add(employeeLayout);
            leaveLayout.Children.Add(leaveGrid);
            leaveLayout.Children.Add(singleLeaveLayout);
            leaveLayout.Children.Add(multiLeaveLayout);
            leaveLayout.Children.Add(bottomSpacer);

            var detailLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The photo goes first, so it sits left of the text block.
            detailLayout.Children.Add(employeeImage);
            detailLayout.Children.Add(leaveLayout);

            // Chevron
            var chevronImage = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Source = ImageSource.FromFile("chev.png")
            };

            // EndAndExpand pushes the chevron to the right edge. The image starts hidden, and
            // nothing here makes it visible.
            var chevronLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            chevronLayout.Children.Add(chevronImage);

            var outerLayout = new StackLayout
            {
                StyleId = "layout_outer",
                Padding = new Thickness(13, 0, 13, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The outer layout fills row 0 and lays out, left to right, the badge, the photo and
            // text, then the chevron.
            Grid.SetRow(outerLayout, 0);
            outerLayout.Children.Add(statusLayout);
            outerLayout.Children.Add(detailLayout);
            outerLayout.Children.Add(chevronLayout);
            grid.Children.Add(outerLayout);

            // Separator line
            var separator = new BoxView { HeightRequest = 0.5 };
            // Placed in row 1, whose Auto height gives the 0.5-unit line its full row.
            Grid.SetRow(separator, 1);
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
            grid.Children.Add(separator);

            // The grid becomes the cell's View. The list sets each row's binding context, which
            // every binding above reads.
            return new ListViewTemplateCell { View = grid };
        }
    }
}
