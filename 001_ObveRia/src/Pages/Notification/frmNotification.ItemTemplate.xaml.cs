/*
 * Builds, in code, the visual template for one notification row of a Telerik list view. Each row
 * is a two-column grid whose labels, dots and backgrounds get their content from properties of the
 * item bound to the cell, and whose colours come from application resources. Sender, type dot and
 * message text share one row, so the bound visibility flags decide what shows there. Nothing is
 * shared between calls: each call returns a new, independent view tree.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Services;
using ObveRia.ViewModels;
using ObveRia.Helpers;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;
using Telerik.XamarinForms.DataControls.ListView;

namespace ObveRia.Pages.Notification
{
    public partial class frmNotification : ContentPage
    {
        /// <summary>
        /// Static and without side effects, so it can be called once per cell needed. All content
        /// arrives later through bindings to each item's binding context.
        /// </summary>
        private static ListViewTemplateCell CreateNotificationItemCell()
        {
            // Measured once and reused, so every label in the row gets the same platform Small
            // size.
            double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            var itemGrid = new Grid();
            // The whole row's background follows the item's NotiSeenColor value.
            itemGrid.SetBinding(VisualElement.BackgroundColorProperty, "NotiSeenColor");
            // Row 0 is fixed at 30 units for the title and date. Rows 1 and 2 size to their
            // content.
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Star widths split the available width 65/35. For example, a 400-unit-wide row gives
            // 260 for the left column and 140 for the right.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6.5, GridUnitType.Star) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.5, GridUnitType.Star) });

            // Title
            var titleLayout = new StackLayout
            {
                Padding = new Thickness(13, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = smallFontSize
            };
            titleLabel.SetBinding(Label.TextProperty, "NotiName");
            // A dynamic resource is looked up by key at runtime, so the colour updates if the
            // resource dictionary entry changes. A static value would not.
            titleLabel.SetDynamicResource(Label.TextColorProperty, "OrdinaryLabelTextColor");
            titleLayout.Children.Add(titleLabel);
            Grid.SetRow(titleLayout, 0);
            Grid.SetColumn(titleLayout, 0);
            itemGrid.Children.Add(titleLayout);

            // Sender and type
            var detailLayout = new StackLayout
            {
                Padding = new Thickness(13, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The sender/type strip is shown or hidden as a whole by MessageStatus. Inside it, the
            // sender label also has its own flag, EmployeeNameBool.
            detailLayout.SetBinding(VisualElement.IsVisibleProperty, "MessageStatus");
            var employeeLabel = new Label { FontSize = smallFontSize };
            employeeLabel.SetBinding(VisualElement.IsVisibleProperty, "EmployeeNameBool");
            employeeLabel.SetBinding(Label.TextProperty, "EmployeeName");
            employeeLabel.SetDynamicResource(Label.TextColorProperty, "OrdinaryLabelTextColor");
            detailLayout.Children.Add(employeeLabel);
            var typeLabel = new Label { FontSize = smallFontSize };
            typeLabel.SetBinding(Label.TextProperty, "NotiType");
            typeLabel.SetDynamicResource(Label.TextColorProperty, "OrdinaryLabelTextColor");
            detailLayout.Children.Add(typeLabel);
            Grid.SetRow(detailLayout, 1);
            Grid.SetColumn(detailLayout, 0);
            itemGrid.Children.Add(detailLayout);

            // Date
            var dateLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 13, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Picks a font family string per platform. On any other platform the value is null and
            // the label keeps its default font.
            var lblId = new Label
            {
                StyleId = "lblId",
                FontSize = smallFontSize,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.StartAndExpand,
                FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular"
                    : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular"
                    : Device.RuntimePlatform == Device.UWP ? "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto"
                    : null
            };
            // The format shows the day without a leading zero, then the abbreviated month name and
            // a four-digit year. The month name follows the current culture.
            lblId.SetBinding(Label.TextProperty, new Binding("NotiDate", stringFormat: "{0:d-MMM-yyyy}"));
            lblId.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            dateLayout.Children.Add(lblId);
            Grid.SetRow(dateLayout, 0);
            Grid.SetColumn(dateLayout, 1);
            itemGrid.Children.Add(dateLayout);

            // Type colour dot
            var statusLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 13, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Uses the same MessageStatus flag as the sender/type strip, so the dot shows and
            // hides along with it.
            statusLayout.SetBinding(VisualElement.IsVisibleProperty, "MessageStatus");
            // A corner radius of 10 on a 20-by-20 box renders as a circle.
            var statusDot = new BoxView
            {
                CornerRadius = new CornerRadius(10),
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            statusDot.SetBinding(VisualElement.BackgroundColorProperty, "NotiTypeColor1");
            statusLayout.Children.Add(statusDot);
            Grid.SetRow(statusLayout, 1);
            Grid.SetColumn(statusLayout, 1);
            itemGrid.Children.Add(statusLayout);

            // Message text
            var messageLayout = new StackLayout
            {
                Padding = new Thickness(13, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // This layout is placed in row 1, where the sender strip and the status dot also sit.
            // The ShowMessage and MessageStatus values together decide which of these overlapping
            // views are visible.
            messageLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowMessage");
            var messageLabel = new Label { FontSize = smallFontSize };
            messageLabel.SetBinding(Label.TextProperty, "Message");
            messageLabel.SetDynamicResource(Label.TextColorProperty, "OrdinaryLabelTextColor");
            messageLayout.Children.Add(messageLabel);
            Grid.SetRow(messageLayout, 1);
            Grid.SetColumn(messageLayout, 0);
            // Spanning both columns lets the message use the full row width instead of only the 65
            // percent column.
            Grid.SetColumnSpan(messageLayout, 2);
            itemGrid.Children.Add(messageLayout);

            // Separator
            var separator = new BoxView
            {
                HeightRequest = 0.5,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewLightGrayColor");
            // No column is set, so the separator starts at column 0. The span then stretches it
            // across both columns. Because row 2 is Auto, the row is only as tall as the 0.5
            // height request.
            Grid.SetRow(separator, 2);
            Grid.SetColumnSpan(separator, 2);
            itemGrid.Children.Add(separator);

            return new ListViewTemplateCell { View = itemGrid };
        }
    }
}
