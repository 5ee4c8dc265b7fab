/*
 * Builds in code the row template for a Telerik list view of visit tasks. Each row is a
 * ListViewTemplateCell holding one vertical stack with five parts: a colour dot, title and status
 * icon; an assigned-employee row with a time; a translated location caption over the schedule
 * name; check-in and check-out panels; and a separator line. LoadDataTemplate assembles the tree
 * and calls CreateCheckGrid twice, with different binding paths and colour keys, so both panels
 * share one layout. Translate resolves the fixed captions. Colours come from dynamic resources and
 * data from binding paths resolved against each row's BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut {
    
    
    /// <summary>
    /// DailyTaskView
    /// </summary>
    public partial class DailyTaskView : global::Xamarin.Forms.ContentView {

        private sealed partial class VisitItemTemplateLoader {

            /// <summary>
            /// Creates a new cell and a new view tree on every call and caches nothing, so no view
            /// is ever shared between rows.
            /// </summary>
            internal object LoadDataTemplate() {
                var viewCell = new global::Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell();

                var stackLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0.0,
                };
                // SetDynamicResource keeps a link to the resource key rather than copying its
                // value, so a theme change repaints existing rows without rebuilding them.
                stackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var titleLayout = new StackLayout {
                    Margin = new Thickness(10, 10, 10, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                };
                titleLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var colorGrid = new Grid {
                    Margin = new Thickness(0, 3, 0, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                // A 10 by 10 cell with a corner radius of 5, half of 10, makes the box below a
                // filled circle rather than a rounded square.
                colorGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
                colorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
                var colorBox = new BoxView { CornerRadius = new CornerRadius(5) };
                // The bound "assignColor" value must be a Color or convertible to one for the dot
                // to show.
                colorBox.SetBinding(VisualElement.BackgroundColorProperty, "assignColor");
                colorGrid.Children.Add(colorBox);
                titleLayout.Children.Add(colorGrid);

                var titleLabel = new Label { FontSize = 15 };
                titleLabel.SetBinding(Label.TextProperty, "taskTilte");
                titleLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                titleLayout.Children.Add(titleLabel);

                // The top margin of -6 lifts the 30-unit icon so it lines up with the 15-point
                // title. EndAndExpand pushes it to the right end of the horizontal title row.
                var statusImage = new Image {
                    Margin = new Thickness(0, -6, 0, 0),
                    HeightRequest = 30.0,
                    WidthRequest = 30.0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                statusImage.SetBinding(Image.SourceProperty, "statusImageName");
                titleLayout.Children.Add(statusImage);
                stackLayout.Children.Add(titleLayout);

                var assignLayout = new StackLayout {
                    Margin = new Thickness(8, 5, 10, 0),
                    Orientation = StackOrientation.Vertical,
                };
                assignLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var assignRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                assignRow.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var employeeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                // Hiding this layout through "assignVisible" removes the avatar and both name
                // labels together. The time label is a sibling in assignRow, so it stays visible.
                employeeLayout.SetBinding(VisualElement.IsVisibleProperty, "assignVisible");

                // The avatar is 42 by 42, the same size as the check-in and check-out icons, so
                // the left edges of the sections line up.
                var employeeImage = new global::ImageCircle.Forms.Plugin.Abstractions.CircleImage {
                    BorderThickness = 0f,
                    HeightRequest = 42.0,
                    WidthRequest = 42.0,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                employeeImage.SetDynamicResource(global::ImageCircle.Forms.Plugin.Abstractions.CircleImage.BorderColorProperty, "CircleImgLightGrayBorderColor");
                employeeImage.SetBinding(Image.SourceProperty, "EmployeeDefaultImage");
                employeeLayout.Children.Add(employeeImage);

                var employeeTextLayout = new StackLayout { Orientation = StackOrientation.Vertical };

                var assignMessageLabel = new Label {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                };
                assignMessageLabel.SetBinding(Label.TextProperty, "assignMessage");
                assignMessageLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                employeeTextLayout.Children.Add(assignMessageLabel);

                var employeeNameLabel = new Label {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                };
                employeeNameLabel.SetBinding(Label.TextProperty, "assignEmployeeName");
                employeeNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                employeeTextLayout.Children.Add(employeeNameLabel);

                employeeLayout.Children.Add(employeeTextLayout);
                assignRow.Children.Add(employeeLayout);

                // EndAndExpand lets the time take the space left in the row and sit at its right
                // end. End vertical alignment puts the text on the bottom line, level with the
                // employee name.
                var assignTimeLabel = new Label {
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalTextAlignment = TextAlignment.End,
                };
                assignTimeLabel.SetBinding(Label.TextProperty, "asstimeprep");
                assignTimeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                assignRow.Children.Add(assignTimeLabel);

                assignLayout.Children.Add(assignRow);
                stackLayout.Children.Add(assignLayout);

                var locationLabel = new Label {
                    Margin = new Thickness(10, 5, 0, 0),
                    Text = Translate("Location"),
                };
                locationLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                stackLayout.Children.Add(locationLabel);

                var scheduleLabel = new Label {
                    Margin = new Thickness(10, 2, 0, 10),
                    FontSize = 14,
                };
                scheduleLabel.SetBinding(Label.TextProperty, "schedulename");
                scheduleLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                stackLayout.Children.Add(scheduleLabel);

                var checkLayout = new StackLayout { Padding = new Thickness(10, 5, 10, 5) };
                checkLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                // The outer block and the check-in grid both bind to "CheckInStatus". If
                // CheckInStatus is false, nothing in the block shows, even when CheckOutStatus is
                // true. If CheckInStatus is true and CheckOutStatus is false, only the check-in
                // row appears.
                checkLayout.SetBinding(VisualElement.IsVisibleProperty, "CheckInStatus");
                // The arguments are, in order: the visibility path, the icon path, the address
                // path, the caption key, the time path and the time colour key. The second call
                // differs only in using the Out paths and the light red key.
                checkLayout.Children.Add(CreateCheckGrid("CheckInStatus", "InDefaultImage", "CheckInAddress", "CheckIn", "Intime", "LabelTextGreenColor"));
                checkLayout.Children.Add(CreateCheckGrid("CheckOutStatus", "OutDefaultImage", "CheckOutAddress", "CheckOut", "Outtime", "LabelTextLightRedColor"));
                stackLayout.Children.Add(checkLayout);

                var separator = new BoxView { HeightRequest = 1.0 };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewLightGrayColor");
                stackLayout.Children.Add(separator);

                // The cell's View is set only after the whole tree is assembled and then returned
                // as a plain object.
                viewCell.View = stackLayout;
                return viewCell;
            }

            /// <summary>
            /// Returns one check panel: a single-row grid with an icon, an address and a
            /// caption-and-time stack. The columns are Auto, Star and a fixed 80. For a grid 340
            /// units wide, the Auto column measures the 42-unit icon. With the Grid's default
            /// column spacing of 6 counted twice, the address gets 340 - 42 - 80 - 12 = 206 units.
            /// </summary>
            private static Grid CreateCheckGrid(string statusPath, string imagePath, string addressPath, string titleKey, string timePath, string timeColorKey) {
                var grid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // The panel's own visibility follows the status path, so the check-out grid can be
                // hidden while the check-in grid shows.
                grid.SetBinding(VisualElement.IsVisibleProperty, statusPath);
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // The SVG image type is bound through the SourceProperty it inherits from
                // CachedImage, which is why that property is used below.
                var image = new global::FFImageLoading.Svg.Forms.SvgCachedImage {
                    HeightRequest = 42.0,
                    WidthRequest = 42.0,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                };
                image.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, imagePath);
                // The icon gets no Grid.SetRow or SetColumn, so it stays in the defaults, row 0
                // and column 0, which is the Auto column.
                grid.Children.Add(image);

                var addressLabel = new Label {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                };
                Grid.SetRow(addressLabel, 0);
                Grid.SetColumn(addressLabel, 1);
                addressLabel.SetBinding(Label.TextProperty, addressPath);
                addressLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                grid.Children.Add(addressLabel);

                // The stack goes in the 80-unit column. Its centred caption and time label must
                // fit that width, or the text is clipped or wrapped.
                var timeLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
                Grid.SetRow(timeLayout, 0);
                Grid.SetColumn(timeLayout, 2);

                var titleLabel = new Label {
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = Translate(titleKey),
                };
                titleLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                timeLayout.Children.Add(titleLabel);

                var timeLabel = new Label {
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.End,
                };
                timeLabel.SetBinding(Label.TextProperty, timePath);
                // Each panel picks its time colour from the key passed in: the green key for
                // check-in and the light red key for check-out.
                timeLabel.SetDynamicResource(Label.TextColorProperty, timeColorKey);
                timeLayout.Children.Add(timeLabel);

                grid.Children.Add(timeLayout);
                return grid;
            }

            /// <summary>
            /// Wraps TranslateExtension so fixed captions can be resolved outside XAML. It passes
            /// null as the service provider and casts the result to string. A non-string result
            /// would make the cast throw when the template is built.
            /// </summary>
            private static string Translate(string text) {
                var translateExtension = new ObveRia.Helpers.TranslateExtension { Text = text };
                return (string)((IMarkupExtension)translateExtension).ProvideValue(null);
            }
        }
    }
}
