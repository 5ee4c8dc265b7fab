/*
 * Builds, in code, the view tree for one duty roster row and returns its root. A three-column grid
 * holds a rounded date card showing month and day, a transparent spacer, and a nested grid listing
 * the main shift (colour dot, name, in and out times) and a second shift that only shows when
 * twoOnOff is true. Text and colours come from bindings on the row's binding context. Fonts and
 * theme colours come from dynamic resources, so they follow resource changes at runtime. The shift
 * colour converter is read from this view's Resources, which must already hold
 * "stringtocolorconverter" when the method runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.DutyRosterPage
{
    public partial class frmTeamRosterContentView : ContentView
    {
        /// <summary>
        /// Each call creates a new, unshared tree. The object return type matches a factory
        /// delegate such as the Func&lt;object&gt; that DataTemplate accepts.
        /// </summary>
        object LoadDataTemplate()
        {
            Grid mainGrid = new Grid();
            // A single Auto row takes the height of the tallest of the three cells.
            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });
            // Column 0 is a fixed 70 units wide for the date card. Column 1 is a 25-unit gap, and
            // column 2 sizes to the shift details.
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(70, GridUnitType.Absolute)
            });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(25, GridUnitType.Absolute)
            });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Auto)
            });
            StackLayout stkopendate = new StackLayout { StyleId = "stkopendate" };
            Frame openDateFrame = new Frame { StyleId = "openDateFrame" };
            // Zero padding leaves the card's labels placed only by their own margins inside the
            // 75-unit-high card.
            openDateFrame.Padding = new Thickness(0);
            openDateFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
            openDateFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
            openDateFrame.CornerRadius = 15;
            openDateFrame.HasShadow = false;
            openDateFrame.HeightRequest = 75;
            var labelAttMonth = new Label();
            labelAttMonth.Margin = new Thickness(0, 10, 0, 0);
            labelAttMonth.SetDynamicResource(Label.FontFamilyProperty, "Roboto-Medium");
            labelAttMonth.FontSize = 12;
            labelAttMonth.HorizontalOptions = LayoutOptions.Center;
            // " {0:MMM}" adds a leading space and the abbreviated month name. This works only if
            // AttMonth is a DateTime: a March date gives " Mar" under an English culture. A string
            // value is shown unformatted after the space.
            labelAttMonth.SetBinding(Label.TextProperty, new Binding("AttMonth", stringFormat: " {0:MMM}"));
            labelAttMonth.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            var labelAttDay = new Label
            {
                FontAttributes = FontAttributes.Bold
            };
            labelAttDay.SetDynamicResource(Label.FontFamilyProperty, "RobotoCondensed_Regular");
            labelAttDay.FontSize = 20;
            labelAttDay.HorizontalOptions = LayoutOptions.Center;
            // AttDay is shown as bound, with no format string.
            labelAttDay.SetBinding(Label.TextProperty, new Binding("AttDay"));
            labelAttDay.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            openDateFrame.Content = new StackLayout
            {
                Children =
                {
                    labelAttMonth,
                    labelAttDay
                }
            };
            stkopendate.Children.Add(openDateFrame);
            mainGrid.Children.Add(stkopendate, 0, 0);

            StackLayout stkopenbox = new StackLayout { StyleId = "stkopenbox" };
            // The transparent BoxView only fills the 25-unit gap column.
            var boxOpenBox = new BoxView();
            boxOpenBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            stkopenbox.Children.Add(boxOpenBox);
            mainGrid.Children.Add(stkopenbox, 1, 0);

            StackLayout stkopenshift = new StackLayout
            {
                StyleId = "stkopenshift"
            };
            // Rows: 0 is a 15-unit row for the main dot, 1 and 2 hold the main name and times, 3
            // is a 15-unit row for the second dot, and 4 holds the second name. Row 5 has no
            // content. Column 0 is 12 units wide for the dots.
            Grid shiftGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(15, GridUnitType.Absolute)},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(15, GridUnitType.Absolute)},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(12, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                }
            };

            var openShiftColour = new BoxView
            {
                Margin = new Thickness(0, 3, 0, 0),
            };
            openShiftColour.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ShiftColor", converter: (IValueConverter)this.Resources["stringtocolorconverter"]));
            // The type converter parses "45" as a uniform radius on all four corners. That is
            // larger than the small box, so the dot draws rounded.
            openShiftColour.CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("45");
            shiftGrid.Children.Add(openShiftColour, 0, 0);

            // The -22 top margin lifts the name out of row 1 so it sits beside the dot. With the
            // grid's default RowSpacing of 6, row 0 plus spacing is 15 + 6 = 21 units, so the
            // label starts about level with row 0.
            var openShiftNameLabel = new Label
            {
                Margin = new Thickness(0, -22, 0, 0),
            };
            openShiftNameLabel.SetDynamicResource(Label.FontFamilyProperty, "Roboto-Medium");
            openShiftNameLabel.FontSize = 15;
            openShiftNameLabel.SetBinding(Label.TextProperty, new Binding("ShiftName"));
            openShiftNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            shiftGrid.Children.Add(openShiftNameLabel, 1, 1);

            // A -7 top margin pulls the times up under the shift name. The matching 7 bottom
            // margin keeps the row height unchanged.
            var openTimeLabel = new Label
            {
                Margin = new Thickness(0, -7, 0, 7),
            };
            openTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "RobotoRegular");
            openTimeLabel.FontSize = 13;
            openTimeLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            var spanDutyIn = new Span();
            spanDutyIn.SetBinding(Span.TextProperty, new Binding("DutyInTime"));
            var spanDutyOut = new Span();
            spanDutyOut.SetBinding(Span.TextProperty, new Binding("DutyOutTime"));
            // The three spans render as "DutyInTime - DutyOutTime". For example, bound values
            // 09:00 and 17:00 appear as "09:00 - 17:00".
            openTimeLabel.FormattedText = new FormattedString
            {
                Spans =
                {
                    spanDutyIn,
                    new Span { Text = " - " },
                    spanDutyOut,
                }
            };
            shiftGrid.Children.Add(openTimeLabel, 1, 2);

            var otheropenshiftcolor = new BoxView
            {
                StyleId = "otheropenshiftcolor",
                Margin = new Thickness(0, 3, 0, 0),
            };
            otheropenshiftcolor.SetBinding(VisualElement.BackgroundColorProperty, new Binding("secondaryshiftcolor", converter: (IValueConverter)this.Resources["stringtocolorconverter"]));
            otheropenshiftcolor.CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("45");
            // The dot and the second name both bind IsVisible to twoOnOff, so they hide together.
            // Row 3 keeps its fixed 15 units even when they are hidden.
            otheropenshiftcolor.SetBinding(VisualElement.IsVisibleProperty, new Binding("twoOnOff"));
            shiftGrid.Children.Add(otheropenshiftcolor, 0, 3);

            var otheropenshiftname = new Label
            {
                StyleId = "otheropenshiftname",
                Margin = new Thickness(0, -22, 0, 0),
            };
            otheropenshiftname.SetDynamicResource(Label.FontFamilyProperty, "Roboto-Medium");
            otheropenshiftname.FontSize = 15;
            otheropenshiftname.SetBinding(VisualElement.IsVisibleProperty, new Binding("twoOnOff"));
            otheropenshiftname.SetBinding(Label.TextProperty, new Binding("secondaryshift"));
            otheropenshiftname.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            shiftGrid.Children.Add(otheropenshiftname, 1, 4);

            stkopenshift.Children.Add(shiftGrid);
            mainGrid.Children.Add(stkopenshift, 2, 0);

            // The 10-unit padding wraps the whole row, divider included.
            StackLayout stkall = new StackLayout
            {
                Padding = new Thickness(10),
                Children =
                {
                    mainGrid
                }
            };

            // The -20 horizontal margins stretch the divider past the 10-unit padding so it
            // reaches beyond the row content on both sides.
            var boxdivider = new BoxView
            {
                Margin = new Thickness(-20, 0, -20, 0),
            };
            boxdivider.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightColor");
            // A height of 1 makes the BoxView a thin line. The 500 width request is limited by the
            // space the parent stack gives it.
            boxdivider.HeightRequest = 1;
            boxdivider.WidthRequest = 500;
            stkall.Children.Add(boxdivider);

            // The outer StackLayout, holding the row grid and the divider, is the root returned to
            // the caller.
            return stkall;
        }
    }
}
