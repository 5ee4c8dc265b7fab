/*
 * Builds, in code, the row template for a Telerik ListView that shows one visit. Each row has a
 * header (colour dot, title, status icon), an assignment block (employee photo, message, name,
 * time), a location caption with the schedule name, check-in and check-out rows, and a thin
 * separator. LoadDataTemplate returns a new ListViewTemplateCell on every call. Every data value
 * reaches the row through a string binding path on the row's BindingContext, so a path must match
 * the item's property name exactly. Colours come from dynamic resources, while the three captions
 * are translated once, when the cell is built.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitApprove
{
    public partial class EmpVisitDetail : ContentPage
    {
        private sealed partial class VisitItemTemplateLoader
        {
            /// <summary>
            /// Wraps a key in the app's TranslateExtension and calls ProvideValue with no service
            /// provider, then casts the result to string. The caption therefore stays fixed for the
            /// life of the cell and does not follow a later language change. A non-null result that
            /// is not a string would make the cast throw.
            /// </summary>
            private static string Translate(string key)
            {
                ObveRia.Helpers.TranslateExtension translate = new ObveRia.Helpers.TranslateExtension { Text = key };
                return (string)((IMarkupExtension)translate).ProvideValue(null);
            }

            /// <summary>
            /// Assembles the view tree from the outside in. Each child is configured and filled
            /// before it is added to its parent, and root is attached to the cell only at the end.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ListViewTemplateCell cell = new ListViewTemplateCell();

                StackLayout root = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0d };
                // SetDynamicResource keeps a link to the resource key, so a theme change that
                // replaces SecondaryBackgroundColor re-colours rows that already exist. The nested
                // layouts below set the same key so no gap shows a different colour.
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                StackLayout header = new StackLayout {
                    Margin = new Thickness(10d, 10d, 10d, 0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal };
                header.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                Grid colorGrid = new Grid {
                    Margin = new Thickness(0d, 3d, 0d, 0d),
                    VerticalOptions = LayoutOptions.CenterAndExpand };
                // The single 10 by 10 cell fixes the size of the dot no matter how tall the title
                // label grows.
                colorGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("10") });
                colorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("10") });
                BoxView colorBox = new BoxView {
                    CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("5") };
                // The dot's fill comes from the item's assignColor value and replaces any static
                // colour.
                colorBox.SetBinding(VisualElement.BackgroundColorProperty, "assignColor");
                colorGrid.Children.Add(colorBox);
                header.Children.Add(colorGrid);

                Label titleLabel = new Label { FontSize = 15d };
                // The path "taskTilte" is matched literally against the item's property. Changing
                // the spelling on either side leaves the label empty without raising an error.
                titleLabel.SetBinding(Label.TextProperty, "taskTilte");
                titleLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                header.Children.Add(titleLabel);

                // The top margin of -5 lifts the 30 by 30 icon so it lines up with the 15-point
                // title. EndAndExpand pushes it to the right end of the header.
                Image statusImage = new Image {
                    Margin = new Thickness(0d, -5d, 0d, 0d),
                    HeightRequest = 30d,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 30d };
                statusImage.SetBinding(Image.SourceProperty, "statusImageName");
                header.Children.Add(statusImage);
                root.Children.Add(header);

                StackLayout assignSection = new StackLayout {
                    Margin = new Thickness(8d, 5d, 10d, 0d),
                    Orientation = StackOrientation.Vertical };
                assignSection.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                StackLayout assignRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                assignRow.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                StackLayout assignInfo = new StackLayout { Orientation = StackOrientation.Horizontal };
                // Hiding assignInfo removes the photo, message and name together. assignTimeLabel
                // is a sibling in assignRow, not a child of assignInfo, so it stays visible.
                assignInfo.SetBinding(VisualElement.IsVisibleProperty, "assignVisible");

                CircleImage employeeImage = new CircleImage {
                    BorderThickness = 0f,
                    HeightRequest = 42d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 42d };
                employeeImage.SetDynamicResource(CircleImage.BorderColorProperty, "CircleImgLightGrayBorderColor");
                // The path is bound on Image.SourceProperty, which CircleImage uses as its image
                // source.
                employeeImage.SetBinding(Image.SourceProperty, "EmployeeDefaultImage");
                assignInfo.Children.Add(employeeImage);

                StackLayout assignText = new StackLayout { Orientation = StackOrientation.Vertical };

                Label assignMessageLabel = new Label {
                    FontSize = 12d,
                    VerticalOptions = LayoutOptions.Center };
                assignMessageLabel.SetBinding(Label.TextProperty, "assignMessage");
                assignMessageLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                assignText.Children.Add(assignMessageLabel);

                Label assignEmployeeLabel = new Label {
                    FontSize = 14d,
                    VerticalOptions = LayoutOptions.Center };
                assignEmployeeLabel.SetBinding(Label.TextProperty, "assignEmployeeName");
                assignEmployeeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                assignText.Children.Add(assignEmployeeLabel);

                assignInfo.Children.Add(assignText);
                assignRow.Children.Add(assignInfo);

                // EndAndExpand takes the remaining width of assignRow and right-aligns the time.
                // VerticalTextAlignment End sets its text on the bottom line next to the two-line
                // name block.
                Label assignTimeLabel = new Label {
                    FontSize = 14d,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalTextAlignment = TextAlignment.End };
                assignTimeLabel.SetBinding(Label.TextProperty, "asstimeprep");
                assignTimeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                assignRow.Children.Add(assignTimeLabel);

                assignSection.Children.Add(assignRow);
                root.Children.Add(assignSection);

                // A static caption with no binding. Its text comes from Translate("Location") when
                // the cell is built.
                Label locationCaption = new Label {
                    Margin = new Thickness(10d, 5d, 0d, 0d),
                    Text = Translate("Location") };
                locationCaption.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                root.Children.Add(locationCaption);

                Label scheduleLabel = new Label {
                    Margin = new Thickness(10d, 2d, 0d, 10d),
                    FontSize = 14d };
                scheduleLabel.SetBinding(Label.TextProperty, "schedulename");
                scheduleLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                root.Children.Add(scheduleLabel);

                // The bottom padding of -2 lets the last check row sit slightly closer to the
                // separator than the 5-unit top padding would suggest.
                StackLayout checkSection = new StackLayout { Padding = new Thickness(10d, 5d, 10d, -2d) };
                checkSection.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                Grid checkInGrid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand };
                // Check-in and check-out visibility are bound separately, so a row can show
                // neither, one, or both. For example, a visit with only a check-in shows just this
                // grid.
                checkInGrid.SetBinding(VisualElement.IsVisibleProperty, "CheckInStatus");
                // The columns are auto (icon), star (address) and a fixed 80 (caption and time).
                // With 340 units of width after the 10+10 padding, the 42-unit icon and the
                // 80-unit column leave 218 units, less the grid's column spacing, for the address,
                // which wraps inside that space.
                checkInGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") });
                checkInGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                checkInGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("80") });
                checkInGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

                SvgCachedImage checkInImage = new SvgCachedImage {
                    HeightRequest = 42d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 42d };
                checkInImage.SetBinding(CachedImage.SourceProperty, "InDefaultImage");
                // No row or column is set here, so the image defaults to row 0 and column 0, the
                // auto-sized column.
                checkInGrid.Children.Add(checkInImage);

                Label checkInAddressLabel = new Label {
                    FontSize = 14d,
                    VerticalOptions = LayoutOptions.StartAndExpand };
                Grid.SetRow(checkInAddressLabel, 0);
                Grid.SetColumn(checkInAddressLabel, 1);
                checkInAddressLabel.SetBinding(Label.TextProperty, "CheckInAddress");
                checkInAddressLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                checkInGrid.Children.Add(checkInAddressLabel);

                StackLayout checkInTime = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
                Grid.SetRow(checkInTime, 0);
                // Column 2 is the fixed 80-unit column. A long translation of the caption is
                // limited to that width.
                Grid.SetColumn(checkInTime, 2);

                Label checkInCaption = new Label {
                    FontSize = 14d,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = Translate("CheckIn") };
                checkInCaption.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                checkInTime.Children.Add(checkInCaption);

                Label inTimeLabel = new Label {
                    FontSize = 14d,
                    VerticalTextAlignment = TextAlignment.End };
                inTimeLabel.SetBinding(Label.TextProperty, "Intime");
                // The check-in time uses the green text resource. The matching check-out time uses
                // the light red one, so the two times can be told apart by colour alone.
                inTimeLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGreenColor");
                checkInTime.Children.Add(inTimeLabel);

                checkInGrid.Children.Add(checkInTime);
                checkSection.Children.Add(checkInGrid);

                // This grid mirrors the check-in grid exactly. It uses the Out bindings and is
                // shown only when CheckOutStatus is true. A layout change made to one grid needs
                // the same change in the other to keep the columns aligned.
                Grid checkOutGrid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand };
                checkOutGrid.SetBinding(VisualElement.IsVisibleProperty, "CheckOutStatus");
                checkOutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") });
                checkOutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                checkOutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("80") });
                checkOutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

                SvgCachedImage checkOutImage = new SvgCachedImage {
                    HeightRequest = 42d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 42d };
                // CachedImage.SourceProperty is the source property SvgCachedImage inherits, so
                // the bound value passes through FFImageLoading's loader rather than Image's.
                checkOutImage.SetBinding(CachedImage.SourceProperty, "OutDefaultImage");
                checkOutGrid.Children.Add(checkOutImage);

                Label checkOutAddressLabel = new Label {
                    FontSize = 14d,
                    VerticalOptions = LayoutOptions.StartAndExpand };
                Grid.SetRow(checkOutAddressLabel, 0);
                Grid.SetColumn(checkOutAddressLabel, 1);
                checkOutAddressLabel.SetBinding(Label.TextProperty, "CheckOutAddress");
                checkOutAddressLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                checkOutGrid.Children.Add(checkOutAddressLabel);

                StackLayout checkOutTime = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
                Grid.SetRow(checkOutTime, 0);
                Grid.SetColumn(checkOutTime, 2);

                Label checkOutCaption = new Label {
                    FontSize = 14d,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = Translate("CheckOut") };
                checkOutCaption.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                checkOutTime.Children.Add(checkOutCaption);

                Label outTimeLabel = new Label {
                    FontSize = 14d,
                    VerticalTextAlignment = TextAlignment.End };
                outTimeLabel.SetBinding(Label.TextProperty, "Outtime");
                outTimeLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextLightRedColor");
                checkOutTime.Children.Add(outTimeLabel);

                checkOutGrid.Children.Add(checkOutTime);
                checkSection.Children.Add(checkOutGrid);
                root.Children.Add(checkSection);

                // A half-unit-high BoxView acts as the divider between rows. Its colour comes from
                // the BoxViewLightGrayColor resource.
                BoxView separator = new BoxView { HeightRequest = 0.5 };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewLightGrayColor");
                root.Children.Add(separator);

                // The caller receives the cell, not the layout. Data reaches the view through the
                // BindingContext that the list assigns to the cell.
                cell.View = root;
                return cell;
            }
        }
    }
}
