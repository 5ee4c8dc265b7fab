/*
 * Sets platform-specific margins and font for the page, keeps the highlight calendar from ever
 * being left with no selected date, and clears the list's selection after each tap. The segmented
 * control's index is mapped onto Manager.ListRange, and each time it is handled the map image's
 * visibility is reset from Manager.IsOnline. A nested class builds the ViewCell for each off-day
 * row in code, with a dot and weekday name above a formatted date on the left, a narrow spacer,
 * and the bound off-day text on the right.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FFImageLoading.Transformations;
using ObveRia.Behaviors;
using ObveRia.CustomDelegates;
using ObveRia.Entities;
using ObveRia.Helpers;
using ObveRia.Pages.Reports.DashboardDetail;
using ObveRia.Statics;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOffDay : ContentPage
    {
        public frmOffDay()
        {
            // InitializeComponent has to run first, because named elements such as
            // xSfSegmentedControl and app stay null until the XAML is loaded.
            InitializeComponent();
            // Android gets 10 top and 10 left margin. Every other platform gets a deeper top
            // margin (20) and a smaller left margin (5).
            if (Device.RuntimePlatform == Device.Android)
            {
                app.On<Xamarin.Forms.PlatformConfiguration.Android>().SetFontFamily(FontFamily.Medium);
                xSfSegmentedControl.Margin = new Thickness(10, 10, 0, 10);
            }
            else
            {
                xSfSegmentedControl.Margin = new Thickness(5, 20, 0, 10);
            }
        }

        /// <summary>
        /// When a change leaves zero selected dates, the selection is replaced by a single date:
        /// MinDate with its time part removed. Clearing the last date therefore snaps back to the
        /// earliest allowed day, and the selection is never empty.
        /// </summary>
        private void CalendarSelection_SelectionChanged(object sender, HighlightCalendarSelectionChangedEventArgs e)
        {
            if (xSfCalendar.SelectedDates.Count == 0)
            {
                xSfCalendar.SelectedDates = new List<DateTime>()
                {
                    xSfCalendar.MinDate.Date
                };
            }
        }

        /// <summary>
        /// Although named SelectionChanged, this handles ItemTapped. Clearing SelectedItem removes
        /// the highlight after every tap, so no row stays shown as selected.
        /// </summary>
        private void listview_SelectionChanged(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            listview.SelectedItem = null;
        }


        /// <summary>
        /// The handler receives PropertyChangedEventArgs and never checks the property name, so it
        /// runs on any property change of the control.
        /// </summary>
        private  void SegmentedControl_SelectedIndex(object sender, PropertyChangedEventArgs e)
        {
            switch (xSfSegmentedControl.SelectedIndex)
            {
                // Indexes 0 to 3 map in order to Day, Week, Month and Year. Any other index, for
                // example -1 when nothing is selected, leaves ListRange as it was.
                case 0:
                    Manager.ListRange = OffDayListRange.Day;
                    break;
                case 1:
                    Manager.ListRange = OffDayListRange.Week;
                    break;
                case 2:
                    Manager.ListRange = OffDayListRange.Month;
                    break;
                case 3:
                    Manager.ListRange = OffDayListRange.Year;
                    break;
                default:
                    break;
            }

            // The online check runs on every call, whatever the index, so the map image follows
            // Manager.IsOnline each time the control changes.
            if (Manager.IsOnline)
            {
                lytImgMap.IsVisible =true;
            }
            else
            {
                lytImgMap.IsVisible = false;
            }
        }

        private sealed class OffDayCellTemplate
        {
            /// <summary>
            /// Each call builds a fresh set of views, so rows never share controls. Bindings
            /// resolve against each row's BindingContext through CalculatedDate and OffDaystring.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var boxView = new BoxView
                {
                    BackgroundColor = Color.FromRgb(3, 146, 172),
                    CornerRadius = 8,
                    HeightRequest = 16,
                    WidthRequest = 16,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var lblDayofWeek = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = RobotoCondensedFontFamily()
                };
                // The dddd format gives the full weekday name in the current culture.
                lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));
                // A dynamic resource lets the colour follow later changes to LabelTextBlueColor
                // without rebuilding the cell.
                lblDayofWeek.SetDynamicResource(Label.TextColorProperty, "LabelTextBlueColor");

                var dayOfWeekLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };
                dayOfWeekLayout.Children.Add(boxView);
                dayOfWeekLayout.Children.Add(lblDayofWeek);

                var lblAttendanceDay = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 110,
                    FontFamily = RobotoCondensedFontFamily()
                };
                // The d-MMM-yyyy format gives the day without a leading zero, the abbreviated
                // month name and a four-digit year, joined by hyphens.
                lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:d-MMM-yyyy}"));
                lblAttendanceDay.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                var dateLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                // The column attached property is set before the view is added to the grid. With
                // star widths 4.5, 0.5 and 5 out of 10 units, the date takes 45% of the width, the
                // spacer 5% and the off-day text 50%.
                Grid.SetColumn(dateLayout, 0);
                dateLayout.Children.Add(dayOfWeekLayout);
                dateLayout.Children.Add(lblAttendanceDay);

                var spacerLayout = new StackLayout
                {
                    WidthRequest = 80
                };
                Grid.SetColumn(spacerLayout, 1);
                spacerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                var lbloffday = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    FontFamily = RobotoCondensedFontFamily()
                };
                lbloffday.SetBinding(Label.TextProperty, new Binding("OffDaystring"));
                lbloffday.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                var offDayLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(offDayLayout, 2);
                offDayLayout.Children.Add(lbloffday);

                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                    }
                };
                grid.Children.Add(dateLayout);
                grid.Children.Add(spacerLayout);
                grid.Children.Add(offDayLayout);

                var rowLayout = new StackLayout
                {
                    Margin = new Thickness(10, 10, 10, 20),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // The X, Y and width flags are proportional, so the row sits at the top-left and
                // spans the full width. Height is not proportional, and -1 is AbsoluteLayout's
                // auto-size value, so the height comes from the content.
                AbsoluteLayout.SetLayoutBounds(rowLayout, new Rectangle(0, 0, 1, -1));
                AbsoluteLayout.SetLayoutFlags(rowLayout, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
                rowLayout.Children.Add(grid);

                var viewCell = new ViewCell
                {
                    Height = 80,
                    View = rowLayout
                };
                return viewCell;
            }

            /// <summary>
            /// Android takes the font as file#family and UWP as asset path#family. Any platform
            /// outside the three listed gets null, which leaves the label on its default font.
            /// </summary>
            private static string RobotoCondensedFontFamily()
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return "RobotoCondensed-Regular";
                    case Device.Android:
                        return "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular";
                    case Device.UWP:
                        return "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto";
                    default:
                        return null;
                }
            }
        }
    }
}
