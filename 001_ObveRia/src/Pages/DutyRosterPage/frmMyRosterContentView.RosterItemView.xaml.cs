/*
 * Builds in code the visual tree for one duty roster entry. It holds a date card, a spacer column
 * and a shift-details column, with a thin divider underneath. Text and shift colors are bound to
 * properties of whatever object becomes the tree's BindingContext, such as AttMonth, AttDay,
 * ShiftName, DutyInTime, DutyOutTime, secondaryshift and twoOnOff. Fonts and theme colors are set
 * as dynamic resources. CreateRosterItemView uses FindConverter to look up the string-to-color
 * converter for the two shift-color dots.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Controls;

namespace ObveRia.Pages.DutyRosterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMyRosterContentView : ContentView
    {
        public frmMyRosterContentView() 
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the view's own resource dictionary first and then the application's, so a local
        /// entry under the same key wins. The result is null when neither has the key or when the
        /// stored value is not an IValueConverter, and the bindings that use it then run with no
        /// converter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            // Application.Current is null-checked before its Resources are read, and the out
            // variable from the first lookup is reused.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }

        /// <summary>
        /// Each call returns a new tree, so the same method can serve many roster rows. Its
        /// bindings resolve against the BindingContext that the tree is given or inherits from its
        /// parent.
        /// </summary>
        private View CreateRosterItemView()
        {
            var root = new StackLayout { Padding = new Thickness(15, 15, 0, 0) };

            var itemGrid = new Grid();
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The first two columns are fixed at 70 and 25 units, and the third sizes to its
            // content. With the root's 15-unit left padding, the shift details begin 15 + 70 + 25
            // = 110 units from the root's edge.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Date card
            var stkdate = new StackLayout { StyleId = "stkdate" };
            Grid.SetRow(stkdate, 0);
            Grid.SetColumn(stkdate, 0);

            var dateFrame = new Frame
            {
                StyleId = "DateFrame",
                Padding = new Thickness(0),
                CornerRadius = 15f,
                HasShadow = false,
                HeightRequest = 75
            };
            // SetDynamicResource keeps following the key, so replacing "FrameBackgroundColor" at
            // runtime recolors the card without rebuilding it.
            dateFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
            dateFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");

            var dateContent = new StackLayout();

            var monthLabel = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center
            };
            monthLabel.SetDynamicResource(Label.FontFamilyProperty, "Roboto-Medium");
            // The MMM format only applies when AttMonth is a DateTime, for example " Mar" in an
            // English culture. A string value is shown unchanged after the leading space.
            monthLabel.SetBinding(Label.TextProperty, new Binding("AttMonth", stringFormat: " {0:MMM}"));
            monthLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            dateContent.Children.Add(monthLabel);

            var dayLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center
            };
            dayLabel.SetDynamicResource(Label.FontFamilyProperty, "RobotoCondensed_Regular");
            dayLabel.SetBinding(Label.TextProperty, new Binding("AttDay"));
            dayLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            dateContent.Children.Add(dayLabel);

            dateFrame.Content = dateContent;
            stkdate.Children.Add(dateFrame);
            itemGrid.Children.Add(stkdate);

            // Spacer
            var stkbox = new StackLayout { StyleId = "stkbox" };
            Grid.SetRow(stkbox, 0);
            Grid.SetColumn(stkbox, 1);
            var spacerBox = new BoxView();
            spacerBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            stkbox.Children.Add(spacerBox);
            itemGrid.Children.Add(stkbox);

            // Shift details
            var stkshift = new StackLayout { StyleId = "stkshift" };
            Grid.SetRow(stkshift, 0);
            Grid.SetColumn(stkshift, 2);

            var shiftGrid = new Grid();
            // Rows 0 to 2 hold the primary dot, name and time, and rows 3 and 4 hold the second
            // shift's dot and name. Row 5 gets no child. The 15-unit rows match the dot height.
            shiftGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
            shiftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            shiftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            shiftGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
            shiftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            shiftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Column 0 is 12 units wide and holds only the colored dots, while column 1 holds the
            // texts.
            shiftGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            shiftGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var shiftColorBox = new BoxView
            {
                Margin = new Thickness(0, 3, 0, 0),
                CornerRadius = new CornerRadius(45)
            };
            Grid.SetRow(shiftColorBox, 0);
            Grid.SetColumn(shiftColorBox, 0);
            shiftColorBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ShiftColor", converter: FindConverter("stringtocolorconverter")));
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

            var shiftTimeLabel = new Label
            {
                Margin = new Thickness(0, -7, 0, 7),
                FontSize = 13
            };
            Grid.SetRow(shiftTimeLabel, 2);
            Grid.SetColumn(shiftTimeLabel, 1);
            shiftTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "RobotoRegular");
            shiftTimeLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            var timeText = new FormattedString();
            var inTimeSpan = new Span();
            inTimeSpan.SetBinding(Span.TextProperty, new Binding("DutyInTime"));
            timeText.Spans.Add(inTimeSpan);
            // The literal separator sits between the two bound spans, giving for example "09:00 -
            // 17:00" when those are the bound strings.
            timeText.Spans.Add(new Span { Text = " - " });
            var outTimeSpan = new Span();
            outTimeSpan.SetBinding(Span.TextProperty, new Binding("DutyOutTime"));
            timeText.Spans.Add(outTimeSpan);
            shiftTimeLabel.FormattedText = timeText;
            shiftGrid.Children.Add(shiftTimeLabel);

            var othershiftcolor = new BoxView
            {
                StyleId = "othershiftcolor",
                Margin = new Thickness(0, 3, 0, 0),
                CornerRadius = new CornerRadius(45)
            };
            Grid.SetRow(othershiftcolor, 3);
            Grid.SetColumn(othershiftcolor, 0);
            othershiftcolor.SetBinding(VisualElement.BackgroundColorProperty, new Binding("secondaryshiftcolor", converter: FindConverter("stringtocolorconverter")));
            // The second dot and the second name both bind IsVisible to twoOnOff, so they show or
            // hide together.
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

            stkshift.Children.Add(shiftGrid);
            itemGrid.Children.Add(stkshift);
            root.Children.Add(itemGrid);

            // Divider
            var divider = new BoxView
            {
                Margin = new Thickness(-20, 0, -20, 0),
                HeightRequest = 0.5,
                WidthRequest = 500
            };
            divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
            root.Children.Add(divider);

            // The caller decides where the tree is placed. No BindingContext is set here.
            return root;
        }
    }
}
