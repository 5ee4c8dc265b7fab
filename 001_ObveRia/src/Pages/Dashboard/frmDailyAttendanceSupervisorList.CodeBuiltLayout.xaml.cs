/*
 * Builds a supervisor's daily attendance page in code and reloads its list for a chosen day and
 * status. The constructor assembles the layout: a header with a day date picker and a filter icon,
 * a six-segment status control with a matching row of underline bars, and a list with a busy
 * indicator and a no-record panel, all bound to view-model properties. On Appearing the list loads
 * with no filter. A date change or segment change resets the bars, highlights the selected one,
 * builds a startdate/enddate/status query and passes it to viewModel. The flag each load returns
 * sets whether the no-data label is shown.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ObveRia;
using ObveRia.Pages;
using ObveRia.Services;
using ObveRia.Dependency;
using ObveRia.Controls;
using ObveRia.ViewModel;
using ObveRia.Models;
using ObveRia.Views;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls;
using ObveRia.Helpers;
using ObveRia.Configuration;
using ObveRia.MasterData;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms.PlatformConfiguration;
using Telerik.XamarinForms.Input;
using ObveRia.AppResource;
using Telerik.XamarinForms.Primitives;
using System.Linq.Expressions;
using System.ComponentModel.Design;
using Xamarin.CommunityToolkit.StateContainer;

namespace ObveRia.Pages.Dashboard
{
    public partial class frmDailyAttendanceSupervisorList : ContentPage
    {
        public frmDailyAttendanceSupervisorList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the whole visual tree by hand. Font styles read Application.Current.Resources
        /// when they are created, so those keys must already exist. Appearing is hooked here, so
        /// each time the page is shown the list reloads. Bindings such as DailyAttendanceListSource
        /// and BusyIndicator resolve against whatever BindingContext the page is later given.
        /// </summary>
        private void InitializeComponent()
        {
            var pageResources = new ResourceDictionary();
            pageResources.Add("RobotoRegular", CreateFontStyle("RobotoRegular"));
            pageResources.Add("Roboto-Medium", CreateFontStyle("Roboto-Medium"));
            pageResources.Add("Roboto_Light", CreateFontStyle("Roboto_Light"));
            Resources = pageResources;
            Appearing += ContentPage_Appearing;

            var rootLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var roundedView = new RoundedCornerView
            {
                Margin = new Thickness(0, 20, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            roundedView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            roundedView.SetDynamicResource(RoundedCornerView.BorderColorProperty, "BorderColor");
            roundedView.SetValue(RoundedCornerView.CornerRadiusProperty, 30d);
            roundedView.SetValue(RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");
            roundedView.SetValue(RoundedCornerView.VerticalShadowOffsetProperty, 5d);

            var pageLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            pageLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            pageLayout.SetBinding(VisualElement.IsEnabledProperty, "DisablePage");

            var headerLayout = new StackLayout();
            headerLayout.SetBinding(VisualElement.IsEnabledProperty, "DisableSegmentedControl");
            headerLayout.Children.Add(new StackLayout { HeightRequest = 15 });

            var datePickerLayout = new AbsoluteLayout();
            cmrDatePicker = new CustomDatePicker_DayView();
            AbsoluteLayout.SetLayoutBounds(cmrDatePicker, new Rectangle(0.5, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(cmrDatePicker, AbsoluteLayoutFlags.PositionProportional);
            cmrDatePicker.CustomDateChangeEvent += CustomDatePickerView_CustomDateChangeEvent;
            datePickerLayout.Children.Add(cmrDatePicker);

            var filterImage = new Image
            {
                HeightRequest = 30,
                Source = ImageSource.FromFile("filter.png"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };
            AbsoluteLayout.SetLayoutBounds(filterImage, new Rectangle(0.94, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(filterImage, AbsoluteLayoutFlags.PositionProportional);
            var filterTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            filterTap.Tapped += dailyAttendanceFilter;
            filterImage.GestureRecognizers.Add(filterTap);
            datePickerLayout.Children.Add(filterImage);
            headerLayout.Children.Add(datePickerLayout);

            segContainer = new StackLayout();
            var segmentLayout = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            segControl = new RadSegmentedControl
            {
                AutomationId = "TextSegmentedControl",
                HeightRequest = 34,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            segControl.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.SetDynamicResource(RadSegmentedControl.SegmentBackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.SetDynamicResource(RadSegmentedControl.SegmentTextColorProperty, "SegmentedControlPrimarySegmentTextColor");
            segControl.SelectedIndex = 0;
            segControl.SetDynamicResource(RadSegmentedControl.SelectedSegmentBackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.SetDynamicResource(RadSegmentedControl.SelectedSegmentTextColorProperty, "SegmentedControlPrimarySelectedTextColor");
            segControl.SelectionChanged += OnClickSegmentedControl;
            segControl.VerticalOptions = LayoutOptions.End;
            segControl.ItemsSource = new string[]
            {
                Translate("All"),
                Translate("Attendance"),
                Translate("OnDuty"),
                Translate("Leave"),
                Translate("DutyOff"),
                Translate("Absent")
            };
            segmentLayout.Children.Add(segControl);
            segContainer.Children.Add(segmentLayout);

            underlineBoxView = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start
            };
            underlineBoxView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var underlineGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            underlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            underlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.1, GridUnitType.Star) });
            underlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.8, GridUnitType.Star) });
            underlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.8, GridUnitType.Star) });
            underlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.8, GridUnitType.Star) });
            underlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.8, GridUnitType.Star) });

            boxAll = CreateUnderlineBox(0, "BoxViewBackgroundBlueColor");
            underlineGrid.Children.Add(boxAll);
            boxAttendance = CreateUnderlineBox(1, "SecondaryBackgroundColor");
            underlineGrid.Children.Add(boxAttendance);
            boxOnDuty = CreateUnderlineBox(2, "SecondaryBackgroundColor");
            underlineGrid.Children.Add(boxOnDuty);
            boxLeave = CreateUnderlineBox(3, "SecondaryBackgroundColor");
            underlineGrid.Children.Add(boxLeave);
            boxOffDay = CreateUnderlineBox(4, "SecondaryBackgroundColor");
            underlineGrid.Children.Add(boxOffDay);
            boxOffDayAbsent = CreateUnderlineBox(5, "SecondaryBackgroundColor");
            underlineGrid.Children.Add(boxOffDayAbsent);

            underlineBoxView.Children.Add(underlineGrid);
            segContainer.Children.Add(underlineBoxView);
            headerLayout.Children.Add(segContainer);
            pageLayout.Children.Add(headerLayout);

            var listLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Daily_Att_List = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            var attendanceListView = new RadListView();
            AbsoluteLayout.SetLayoutBounds(attendanceListView, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(attendanceListView, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            attendanceListView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            attendanceListView.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: Daily_Att_List));
            attendanceListView.SetBinding(RadListView.IsLoadOnDemandEnabledProperty, "IsLoadOnDemand");
            attendanceListView.IsPullToRefreshEnabled = false;
            attendanceListView.ItemTapped += DailyAttendanceDetail_Tapped;
            attendanceListView.SetBinding(RadListView.ItemsSourceProperty, "DailyAttendanceListSource");
            attendanceListView.LoadOnDemandMode = Telerik.XamarinForms.Common.LoadOnDemandMode.Automatic;
            attendanceListView.LayoutDefinition = new ListViewLinearLayout
            {
                HorizontalItemSpacing = 0,
                Orientation = Telerik.XamarinForms.Common.Orientation.Vertical,
                VerticalItemSpacing = 1
            };
            attendanceListView.ItemTemplate = new DataTemplate(CreateDailyAttendanceItem);
            Daily_Att_List.Children.Add(attendanceListView);

            var busyIndicator = new ActivityIndicator();
            AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rectangle(0.5, 0, 50, 50));
            AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "BusyIndicator", BindingMode.OneWay);
            busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "IndicatorBlueColor");
            Daily_Att_List.Children.Add(busyIndicator);

            var noRecordLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(noRecordLayout, new Rectangle(0.5, 0.8, 300, 300));
            AbsoluteLayout.SetLayoutFlags(noRecordLayout, AbsoluteLayoutFlags.PositionProportional);
            noRecordLayout.SetBinding(VisualElement.IsVisibleProperty, "LblNoRecordVisible");

            noRecordLayout.Children.Add(new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = ImageSource.FromFile("NoDataIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            });

            NodataLabel = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var noRecordFont = new OnPlatform<string>();
            noRecordFont.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Regular" });
            noRecordFont.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" });

            var noRecordLabel = new Label
            {
                FontSize = 17,
                IsVisible = true,
                FontFamily = noRecordFont
            };
            noRecordLabel.SetBinding(Label.TextProperty, "LblnoRecordText");
            noRecordLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            NodataLabel.Children.Add(noRecordLabel);
            noRecordLayout.Children.Add(NodataLabel);
            Daily_Att_List.Children.Add(noRecordLayout);

            listLayout.Children.Add(Daily_Att_List);
            pageLayout.Children.Add(listLayout);
            roundedView.Children.Add(pageLayout);
            rootLayout.Children.Add(roundedView);
            Content = rootLayout;
        }

        /// <summary>
        /// Builds a Label style whose font family is copied from the application resources at call
        /// time. The style does not follow later resource changes, and the dictionary indexer
        /// throws if the key is missing.
        /// </summary>
        static Style CreateFontStyle(string fontKey)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources[fontKey] });
            return style;
        }

        /// <summary>
        /// Makes a 2-unit-high bar in the given grid column. Columns 0 to 5 line up with segment
        /// indexes 0 to 5, which is how OnClickSegmentedControl finds the bar to highlight.
        /// </summary>
        static BoxView CreateUnderlineBox(int column, string colorKey)
        {
            var box = new BoxView { HeightRequest = 2 };
            Grid.SetColumn(box, column);
            box.SetDynamicResource(VisualElement.BackgroundColorProperty, colorKey);
            return box;
        }

        /// <summary>
        /// Runs the translation markup extension with no service provider and casts the result to
        /// string. The segment captions are fixed in the array when the page is built.
        /// </summary>
        static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Clears the shared status text, then reruns the segment handler with null arguments. The
        /// switch therefore falls back to segControl.SelectedIndex and reloads the new date with
        /// the current status.
        /// </summary>
        private void CustomDatePickerView_CustomDateChangeEvent(object sender, DateChangedEventArgs e)
        {
            DailyAttendanceListViewModel.LblStatus = "";
            OnClickSegmentedControl(null, null);
        }
        private void DailyAttendanceDetail_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Resets the picker to the current UTC date. Removing the handler before adding it leaves
        /// exactly one subscription, however many times this runs.
        /// </summary>
        public void ViewClear()
        {
            segContainer.AnchorX = 0;
            cmrDatePicker.SelectedDate = DateTimeProvider.UTCDateTime().ToString();
            segControl.SelectionChanged -= OnClickSegmentedControl;
            segControl.SelectionChanged += OnClickSegmentedControl;
        }
        async void ContentPage_Appearing(System.Object sender, System.EventArgs e)
        {
            // Loads with no period argument. A true result means the list has rows, so the no-data
            // label is hidden.
            bool islistvisible = await viewModel.LoadDailyAttendanceList();
            NodataLabel.IsVisible = !islistvisible;
        }
        async void OnClickSegmentedControl(object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<int> e)
        {
            // Clears all six bars first, so only the case below ends up highlighted.
            rechecksegment();
            Period p = new Period();
            string _toDate = ""; string _fromDate = "";
            // Start and end dates are always equal, so every query covers a single day. Escaping
            // keeps characters such as spaces or slashes in the date text from breaking the query
            // string; for example, a space becomes %20 and "/" becomes %2F.
            if (cmrDatePicker.IsNowSelected)
            {
                _fromDate = Uri.EscapeDataString(DateTimeProvider.UTCDateToString());
                _toDate = Uri.EscapeDataString(DateTimeProvider.UTCDateToString());
            }
            else
            {
                _fromDate = Uri.EscapeDataString(cmrDatePicker.SelectedDate.ToString());
                _toDate = Uri.EscapeDataString(cmrDatePicker.SelectedDate.ToString());
            }
            // e is null when the date-change handler calls this method, so the control's current
            // index is used. An index outside 0 to 5 matches no case: no bar is highlighted and
            // p.Periods is not assigned before loading.
            switch (e?.NewValue ?? segControl.SelectedIndex)
            {
                // Each case resets the segment colours to the same theme resources and highlights
                // its own bar. The status value comes from localized resource text, so the query
                // depends on the current culture. For example, index 3 on a picked date gives
                // startdate=D&enddate=D&status= followed by the escaped leave text, where D is the
                // escaped date.
                case 0:
                    boxAll.BackgroundColor = (Color)Application.Current.Resources["BoxViewBackgroundBlueColor"];
                    segControl.SegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySegmentTextColor"]; ;
                    segControl.SelectedSegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SelectedSegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySelectedTextColor"];
                    string All = Uri.EscapeDataString(AppResource.frmProfile_All);
                    p.Periods = $"startdate={_fromDate}&enddate={_toDate}&status={All}";
                    break;
                case 1:
                    segControl.SegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySegmentTextColor"];
                    segControl.SelectedSegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SelectedSegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySelectedTextColor"];
                    boxAttendance.BackgroundColor = (Color)Application.Current.Resources["BoxViewBackgroundBlueColor"];
                    string Attendance = Uri.EscapeDataString(AppResource.frmAttendance_Attendance);
                    p.Periods = $"startdate={_fromDate}&enddate={_toDate}&status={Attendance}";
                    break;
                case 2:
                    segControl.SegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySegmentTextColor"];
                    segControl.SelectedSegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SelectedSegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySelectedTextColor"];
                    boxOnDuty.BackgroundColor = (Color)Application.Current.Resources["BoxViewBackgroundBlueColor"];
                    string OnDuty = Uri.EscapeDataString(AppResource.frmAttendance_OnDuty);
                    p.Periods = $"startdate={_fromDate}&enddate={_toDate}&status={OnDuty}";
                    break;
                case 3:
                    segControl.SegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySegmentTextColor"];
                    segControl.SelectedSegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SelectedSegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySelectedTextColor"];
                    boxLeave.BackgroundColor = (Color)Application.Current.Resources["BoxViewBackgroundBlueColor"];
                    string LEAVE = Uri.EscapeDataString(AppResource.frmAttendance_Leave);
                    p.Periods = $"startdate={_fromDate}&enddate={_toDate}&status={LEAVE}";
                    break;
                case 4:
                    segControl.SegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySegmentTextColor"];
                    segControl.SelectedSegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SelectedSegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySelectedTextColor"];
                    boxOffDay.BackgroundColor = (Color)Application.Current.Resources["BoxViewBackgroundBlueColor"];
                    string OFFDAY = Uri.EscapeDataString(AppResource.frmAttendance_DutyOff);
                    p.Periods = $"startdate={_fromDate}&enddate={_toDate}&status={OFFDAY}";
                    break;
                case 5:
                    segControl.SegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySegmentTextColor"];
                    segControl.SelectedSegmentBackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                    segControl.SelectedSegmentTextColor = (Color)Application.Current.Resources["SegmentedControlPrimarySelectedTextColor"];
                    boxOffDayAbsent.BackgroundColor = (Color)Application.Current.Resources["BoxViewBackgroundBlueColor"];
                    string ABSENT = Uri.EscapeDataString(AppResource.frmAttendance_Absent);
                    p.Periods = $"startdate={_fromDate}&enddate={_toDate}&status={ABSENT}";
                    break;

            }
            // The label is updated only after the load finishes. If two loads overlap, whichever
            // finishes last sets the label's visibility.
            bool islistvisible = await viewModel.LoadDailyAttendanceList(p);
            NodataLabel.IsVisible = !islistvisible;
        }
        /// <summary>
        /// Sets every bar back to the plain background colour, which leaves the underline row blank
        /// until a case highlights one bar.
        /// </summary>
        void rechecksegment()
        {
            boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
            boxAttendance.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
            boxOnDuty.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
            boxLeave.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
            boxOffDay.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
            boxOffDayAbsent.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

        }
        /// <summary>
        /// Opens the filter page with this page's viewModel instance. The search preference flag is
        /// set before navigating, and the push is not awaited.
        /// </summary>
        public void dailyAttendanceFilter(System.Object sender, System.EventArgs e)
        {
            frmSupervisorDailyAttendanceFilter dailyAttendanceFilter = new frmSupervisorDailyAttendanceFilter(viewModel);
            Preferences.Set(ApplicationProperties.IsSupervisorDailyAttendanceSearch, true);
            Application.Current.MainPage.Navigation.PushAsync(dailyAttendanceFilter);
        }
    }
}
