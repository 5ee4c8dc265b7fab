/*
 * Builds, in code, the item template for a team roster list. Each row shows a date card with month
 * and day, a fixed spacer, and a shift block with a colored dot, the shift name, the in and out
 * times, and an optional second shift. Texts and shift colors come from bindings on the bound
 * item. Fonts and theme colors come from dynamic resources, so a change to those resource keys
 * updates rows that already exist. The constructor only loads the XAML part, and the template
 * exists only when CreateTeamRosterItemTemplate is called.
 */
using ObveRia.Models;
using ObveRia.ViewModels;
using ObveRia.Views;
using System;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.DutyRosterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmTeamRosterContentView : ContentView
    {
        public frmTeamRosterContentView()
        {
            // Loads the XAML half of this partial class, which fills Resources with anything
            // declared in that markup before FindResourceConverter can search it.
            InitializeComponent();
        }

        /// <summary>
        /// Searches the view's own resources first, so a local entry hides an app-wide one with the
        /// same key. If the key is found locally but the value is not an IValueConverter, the
        /// result is null and the application resources are not searched. The result is also null
        /// when neither dictionary has the key.
        /// </summary>
        private IValueConverter FindResourceConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }

        private DataTemplate CreateTeamRosterItemTemplate()
        {
            // The factory lambda runs for each cell the list creates, so every row gets its own
            // control tree and the converter lookup is repeated for each cell.
            return new DataTemplate(() =>
            {
                // When this is null, the ShiftColor and secondaryshiftcolor bindings below are
                // created with no converter.
                var stringToColorConverter = FindResourceConverter("stringtocolorconverter");

                // Date card
                var monthLabel = new Label
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Center
                };
                monthLabel.SetDynamicResource(Label.FontFamilyProperty, "Roboto-Medium");
                // The format gives the abbreviated month name with a leading space, such as " Mar"
                // for a March DateTime in an English culture. A plain string value ignores the
                // format specifier and is shown unchanged, after the leading space.
                monthLabel.SetBinding(Label.TextProperty, new Binding("AttMonth", stringFormat: " {0:MMM}"));
                monthLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

                var dayLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 20,
                    HorizontalOptions = LayoutOptions.Center
                };
                dayLabel.SetDynamicResource(Label.FontFamilyProperty, "RobotoCondensed_Regular");
                dayLabel.SetBinding(Label.TextProperty, new Binding("AttDay"));
                dayLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                var dateStack = new StackLayout();
                dateStack.Children.Add(monthLabel);
                dateStack.Children.Add(dayLabel);

                // The fixed height of 75 keeps every date card the same size whatever the label
                // contents.
                var DateFrame = new Frame
                {
                    StyleId = "DateFrame",
                    Padding = new Thickness(0),
                    CornerRadius = 15f,
                    HasShadow = false,
                    HeightRequest = 75,
                    Content = dateStack
                };
                DateFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
                DateFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");

                var stkdate = new StackLayout { StyleId = "stkdate" };
                // Row 0, column 0 of rowGrid is the 70-wide date column.
                Grid.SetRow(stkdate, 0);
                Grid.SetColumn(stkdate, 0);
                stkdate.Children.Add(DateFrame);

                // Spacer
                var spacerBox = new BoxView();
                spacerBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                var stkbox = new StackLayout { StyleId = "stkbox" };
                // The spacer sits in the 25-wide middle column, which separates the date card from
                // the shift block.
                Grid.SetRow(stkbox, 0);
                Grid.SetColumn(stkbox, 1);
                stkbox.Children.Add(spacerBox);

                // Shift details
                var shiftGrid = new Grid();
                // The first shift uses rows 0 to 2 for the dot, name and times, and the second
                // shift uses rows 3 and 4. Row 5 has no children. Column 0 is 12 wide for the dot,
                // and column 1 sizes to its text.
                shiftGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
                shiftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                shiftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                shiftGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
                shiftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                shiftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                shiftGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
                shiftGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var shiftColorBox = new BoxView
                {
                    Margin = new Thickness(0, 3, 0, 0),
                    CornerRadius = new CornerRadius(45)
                };
                // The dot's cell is row 0, which is fixed at 15 high, in the 12-wide column, so
                // the dot's size is bounded by that cell.
                Grid.SetRow(shiftColorBox, 0);
                Grid.SetColumn(shiftColorBox, 0);
                shiftColorBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ShiftColor", converter: stringToColorConverter));
                shiftGrid.Children.Add(shiftColorBox);

                var shiftNameLabel = new Label
                {
                    Margin = new Thickness(0, -22, 0, 0),
                    FontSize = 15
                };
                Grid.SetRow(shiftNameLabel, 1);
                Grid.SetColumn(shiftNameLabel, 1);
                shiftNameLabel.SetDynamicResource(Label.FontFamilyProperty, "Roboto-Medium");
                shiftNameLabel.SetBinding(Label.TextProperty, new Binding("ShiftName"));
                shiftNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                shiftGrid.Children.Add(shiftNameLabel);

                var inTimeSpan = new Span();
                inTimeSpan.SetBinding(Span.TextProperty, new Binding("DutyInTime"));
                var separatorSpan = new Span { Text = " - " };
                var outTimeSpan = new Span();
                outTimeSpan.SetBinding(Span.TextProperty, new Binding("DutyOutTime"));

                // The three spans share one label, so the times read as one line. For example,
                // DutyInTime "09:00" and DutyOutTime "17:00" give "09:00 - 17:00".
                var dutyTimes = new FormattedString();
                dutyTimes.Spans.Add(inTimeSpan);
                dutyTimes.Spans.Add(separatorSpan);
                dutyTimes.Spans.Add(outTimeSpan);

                // The top margin of -7 draws the times closer to the name, and the bottom margin
                // of 7 leaves room before the second-shift rows.
                var dutyTimeLabel = new Label
                {
                    Margin = new Thickness(0, -7, 0, 7),
                    FontSize = 13
                };
                Grid.SetRow(dutyTimeLabel, 2);
                Grid.SetColumn(dutyTimeLabel, 1);
                dutyTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "RobotoRegular");
                dutyTimeLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                dutyTimeLabel.FormattedText = dutyTimes;
                shiftGrid.Children.Add(dutyTimeLabel);

                var othershiftcolor = new BoxView
                {
                    StyleId = "othershiftcolor",
                    Margin = new Thickness(0, 3, 0, 0),
                    CornerRadius = new CornerRadius(45)
                };
                Grid.SetRow(othershiftcolor, 3);
                Grid.SetColumn(othershiftcolor, 0);
                othershiftcolor.SetBinding(VisualElement.BackgroundColorProperty, new Binding("secondaryshiftcolor", converter: stringToColorConverter));
                // twoOnOff drives the visibility of both the second dot and the second name. When
                // it is false, the Auto-height row 4 collapses, but row 3 keeps its fixed height
                // of 15.
                othershiftcolor.SetBinding(VisualElement.IsVisibleProperty, new Binding("twoOnOff"));
                shiftGrid.Children.Add(othershiftcolor);

                var othershiftname = new Label
                {
                    StyleId = "othershiftname",
                    Margin = new Thickness(0, -22, 0, 0),
                    FontSize = 15
                };
                Grid.SetRow(othershiftname, 4);
                Grid.SetColumn(othershiftname, 1);
                othershiftname.SetDynamicResource(Label.FontFamilyProperty, "Roboto-Medium");
                othershiftname.SetBinding(VisualElement.IsVisibleProperty, new Binding("twoOnOff"));
                othershiftname.SetBinding(Label.TextProperty, new Binding("secondaryshift"));
                othershiftname.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                shiftGrid.Children.Add(othershiftname);

                var stkshift = new StackLayout { StyleId = "stkshift" };
                Grid.SetRow(stkshift, 0);
                // Column 2 of rowGrid is Auto, so the shift block takes the width of its widest
                // text.
                Grid.SetColumn(stkshift, 2);
                stkshift.Children.Add(shiftGrid);

                // Row layout
                var rowGrid = new Grid();
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The column widths of 70 and 25 match the date and spacer blocks placed in
                // columns 0 and 1.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                rowGrid.Children.Add(stkdate);
                rowGrid.Children.Add(stkbox);
                rowGrid.Children.Add(stkshift);

                var separator = new BoxView
                {
                    Margin = new Thickness(-20, 0, -20, 0),
                    HeightRequest = 1,
                    WidthRequest = 500
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightColor");

                // The padding indents the content by 15 at the left and top only. The separator is
                // the last child, so it draws at the bottom of each row.
                var rootStack = new StackLayout
                {
                    Padding = new Thickness(15, 15, 0, 0)
                };
                rootStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                rootStack.Children.Add(rowGrid);
                rootStack.Children.Add(separator);

                // The root layout is wrapped in the Telerik ListViewTemplateCell type from the
                // imported Telerik list view namespace.
                return new ListViewTemplateCell { View = rootStack };
            });
        }
    }
}
