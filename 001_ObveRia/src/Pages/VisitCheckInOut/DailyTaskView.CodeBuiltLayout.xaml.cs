/*
 * Builds the daily task view's visual tree in code. A row with list and map toggle buttons sits
 * above a rounded panel, which stacks a week calendar, a separator, the visit list and a map page
 * that starts hidden. Controls are wired to the view's handlers and bound to VisitList,
 * BusyIndicator, IsLoadOnDemand and LblNoRecordVisible on the binding context.
 */
using FFImageLoading.Svg.Forms;
using ObveRia.Behaviors;
using ObveRia.Controls;
using ObveRia.Converters;
using ObveRia.Helpers;
using ObveRia.Pages.VisitCheckInOut;
using ObveRia.Util.MapUtil;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {
        private StackLayout MainPage;
        private StackLayout TwoButtonLayout;
        private Grid PageChangeButton;
        private Button loglistButton;
        private Button logmapButton;
        private StackLayout CalendarPage;
        private StackLayout CalendarStk;
        private RadCalendar calendar;
        private SvgCachedImage Arrow;
        private SvgCachedImage Dash;
        private StackLayout VisitListPage;
        private AbsoluteLayout listPage;
        private RadListView VisitCheckInOutListView;
        private ActivityIndicator BusyLoading;
        private StackLayout Nodataicon;
        private Label lblleave;
        private StackLayout VisitMapPage;
        private AbsoluteLayout mapPage;
        private CheckBox checkBox;
        private StackLayout stkMap;
        /// <summary>
        /// Shares stkMap with MapSui; only customMap starts visible.
        /// </summary>
        private CustomMap customMap;
        private Mapsui.UI.Forms.MapView MapSui;

        /// <summary>
        /// Every field above stays null until this runs.
        /// </summary>
        private void InitializeComponent()
        {
            var cornerRadiusForButton = new OnPlatform<int> { Android = 50, iOS = 10 };
            var paddingForButton = new OnPlatform<Thickness> { Android = new Thickness(14, 0), iOS = new Thickness(0) };

            var twoButton = new Style(typeof(Button));
            twoButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = (int)cornerRadiusForButton });
            twoButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Button)) });
            twoButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d });
            twoButton.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            twoButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("RadButtonPrimaryTextColor") });
            twoButton.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = (Thickness)paddingForButton });
            twoButton.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            twoButton.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = "OpenSans_Regular" });

            var visitItemTemplate = new DataTemplate(new VisitItemTemplateLoader().LoadDataTemplate);

            var resources = new ResourceDictionary();
            resources.Add("cornerRadiusForButton", cornerRadiusForButton);
            resources.Add("PaddingForButton", paddingForButton);
            resources.Add("twoButton", twoButton);
            resources.Add("VisitItemTemplate", visitItemTemplate);

            SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            Resources.Add(resources);

            // Main page with the list / map switch buttons
            MainPage = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            MainPage.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");

            TwoButtonLayout = new StackLayout();

            PageChangeButton = new Grid
            {
                Margin = new Thickness(0, 8, 0, 0),
                VerticalOptions = LayoutOptions.End
            };
            PageChangeButton.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            PageChangeButton.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageChangeButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            PageChangeButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

            loglistButton = new Button
            {
                Margin = new Thickness(0, 10, 0, 20),
                CornerRadius = 15,
                HeightRequest = 30,
                Style = twoButton,
                Text = (string)new TranslateExtension { Text = "LOG LIST" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(loglistButton, 0);
            Grid.SetColumn(loglistButton, 0);
            loglistButton.SetDynamicResource(BackgroundColorProperty, "SecondaryTransparentBackground");
            loglistButton.Clicked += LogListButton_Clicked;
            PageChangeButton.Children.Add(loglistButton);

            logmapButton = new Button
            {
                Margin = new Thickness(0, 10, 0, 20),
                BackgroundColor = Color.Transparent,
                CornerRadius = 15,
                HeightRequest = 30,
                Style = twoButton,
                Text = (string)new TranslateExtension { Text = "LOG MAP" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(logmapButton, 0);
            Grid.SetColumn(logmapButton, 1);
            logmapButton.Clicked += LogMapButton_Clicked;
            logmapButton.SetDynamicResource(Button.TextColorProperty, "ButtonTextGreyColor");
            PageChangeButton.Children.Add(logmapButton);

            TwoButtonLayout.Children.Add(PageChangeButton);
            MainPage.Children.Add(TwoButtonLayout);

            // Rounded content area
            var roundedView = new RoundedCornerView
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(roundedView, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(roundedView, AbsoluteLayoutFlags.All);
            roundedView.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            roundedView.SetDynamicResource(RoundedCornerView.BorderColorProperty, "BorderColor");
            roundedView.SetValue(RoundedCornerView.CornerRadiusProperty, 30d);
            roundedView.SetValue(RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");

            // Calendar
            CalendarPage = new StackLayout();

            var calendarContainer = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            calendarContainer.SetDynamicResource(BackgroundColorProperty, "SecondaryBackgroundColor");

            var calendarLayout = new AbsoluteLayout
            {
                HeightRequest = 150,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(calendarLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(calendarLayout, AbsoluteLayoutFlags.All);

            var emptyLayout = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(emptyLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(emptyLayout, AbsoluteLayoutFlags.All);
            calendarLayout.Children.Add(emptyLayout);

            CalendarStk = new StackLayout();
            CalendarStk.SetDynamicResource(BackgroundColorProperty, "SecondaryBackgroundColor");

            calendar = new RadCalendar { HeightRequest = 300, SelectedDate = DateTime.Today };
            calendar.SetDynamicResource(BackgroundColorProperty, "SecondaryBackgroundColor");
            calendar.SetValue(RadCalendar.GridLinesDisplayModeProperty, Telerik.XamarinForms.Common.DisplayMode.Show);
            calendar.SetValue(RadCalendar.SchedulingUiEnabledProperty, false);
            calendar.SelectionChanged += calendar_SelectionChanged;
            calendar.SetValue(RadCalendar.SelectionModeProperty, Telerik.XamarinForms.Input.Calendar.CalendarSelectionMode.Single);
            calendar.SetValue(RadCalendar.TitleHeightProperty, 70d);
            calendar.SetValue(RadCalendar.ViewModeProperty, CalendarViewMode.Week);
            var dayViewStyle = new DayViewStyle();
            dayViewStyle.SetValue(DayViewStyle.TimelineLabelsTextColorProperty, Color.White);
            calendar.SetValue(RadCalendar.DayViewStyleProperty, dayViewStyle);
            CalendarStk.Children.Add(calendar);
            calendarLayout.Children.Add(CalendarStk);

            Arrow = new SvgCachedImage
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = true,
                Source = "movearrowone.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 25
            };
            var arrowTap = new TapGestureRecognizer();
            arrowTap.Tapped += TapGestureRecognizer_DownTapped;
            Arrow.GestureRecognizers.Add(arrowTap);
            calendarLayout.Children.Add(Arrow);

            Dash = new SvgCachedImage
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Source = "dash.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 25
            };
            calendarLayout.Children.Add(Dash);

            calendarContainer.Children.Add(calendarLayout);
            CalendarPage.Children.Add(calendarContainer);
            roundedView.Children.Add(CalendarPage);

            // Separator
            var separatorLayout = new StackLayout { Margin = new Thickness(0, -10, 0, 0) };
            var separator = new BoxView
            {
                HeightRequest = 1.5,
                WidthRequest = 500
            };
            separator.SetDynamicResource(BackgroundColorProperty, "BoxViewBackgroundColor");
            separatorLayout.Children.Add(separator);
            roundedView.Children.Add(separatorLayout);

            // Visit list
            VisitListPage = new StackLayout
            {
                Margin = new Thickness(0, -6, 0, 0),
                Padding = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            VisitListPage.SetDynamicResource(BackgroundColorProperty, "SecondaryBackgroundColor");

            var visitListLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(visitListLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(visitListLayout, AbsoluteLayoutFlags.All);

            listPage = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(listPage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(listPage, AbsoluteLayoutFlags.All);

            VisitCheckInOutListView = new RadListView();
            Grid.SetColumnSpan(VisitCheckInOutListView, 3);
            AbsoluteLayout.SetLayoutBounds(VisitCheckInOutListView, new Rectangle(0, 1, 1, -1));
            AbsoluteLayout.SetLayoutFlags(VisitCheckInOutListView, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            VisitCheckInOutListView.SetDynamicResource(BackgroundColorProperty, "SecondaryBackgroundColor");
            VisitCheckInOutListView.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: listPage));
            VisitCheckInOutListView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
            VisitCheckInOutListView.SetValue(RadListView.IsItemSwipeEnabledProperty, true);
            VisitCheckInOutListView.SetBinding(RadListView.IsLoadOnDemandEnabledProperty, new Binding("IsLoadOnDemand"));
            VisitCheckInOutListView.SetValue(RadListView.IsPullToRefreshEnabledProperty, true);
            VisitCheckInOutListView.ItemTapped += VisitCheckInOutListView_ItemTapped;
            VisitCheckInOutListView.ItemTemplate = visitItemTemplate;
            VisitCheckInOutListView.SetBinding(RadListView.ItemsSourceProperty, new Binding("VisitList"));
            VisitCheckInOutListView.LoadOnDemand += VisitLoadOnDemand;
            VisitCheckInOutListView.SetValue(RadListView.LoadOnDemandBufferItemsCountProperty, 2);
            VisitCheckInOutListView.SetValue(RadListView.LoadOnDemandModeProperty, Telerik.XamarinForms.Common.LoadOnDemandMode.Automatic);
            VisitCheckInOutListView.RefreshRequested += VisitCheckInOutListView_RefreshRequested;
            VisitCheckInOutListView.SetValue(RadListView.SelectionGestureProperty, Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold);
            VisitCheckInOutListView.SetValue(RadListView.SelectionModeProperty, Telerik.XamarinForms.DataControls.ListView.SelectionMode.None);
            VisitCheckInOutListView.SetValue(RadListView.SwipeOffsetProperty, new Thickness(100, 0, 280, 0));
            var linearLayout = new ListViewLinearLayout();
            linearLayout.SetValue(ListViewLayoutBase.HorizontalItemSpacingProperty, 0d);
            linearLayout.SetValue(ListViewLayoutBase.OrientationProperty, Telerik.XamarinForms.Common.Orientation.Vertical);
            linearLayout.SetValue(ListViewLayoutBase.VerticalItemSpacingProperty, 1d);
            VisitCheckInOutListView.SetValue(RadListView.LayoutDefinitionProperty, linearLayout);
            var swipeContentTemplate = new DataTemplate(new ItemSwipeContentTemplateLoader { root = this }.LoadDataTemplate);
            VisitCheckInOutListView.SetValue(RadListView.ItemSwipeContentTemplateProperty, swipeContentTemplate);
            listPage.Children.Add(VisitCheckInOutListView);

            BusyLoading = new ActivityIndicator();
            AbsoluteLayout.SetLayoutBounds(BusyLoading, new Rectangle(0.5, 0, 50, 50));
            AbsoluteLayout.SetLayoutFlags(BusyLoading, AbsoluteLayoutFlags.PositionProportional);
            BusyLoading.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("BusyIndicator", BindingMode.OneWay));
            BusyLoading.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
            listPage.Children.Add(BusyLoading);

            Nodataicon = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(Nodataicon, new Rectangle(0.5, 0.5, 300, 300));
            AbsoluteLayout.SetLayoutFlags(Nodataicon, AbsoluteLayoutFlags.PositionProportional);
            Nodataicon.SetBinding(VisualElement.IsVisibleProperty, new Binding("LblNoRecordVisible"));

            var noDataImage = new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = "NoDataIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };
            Nodataicon.Children.Add(noDataImage);

            var noDataTextLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var robotoRegular = new OnPlatform<string>();
            robotoRegular.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = "Roboto-Regular" });
            robotoRegular.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = "Roboto-Regular.ttf#Roboto-Regular" });
            robotoRegular.Platforms.Add(new On { Platform = new List<string> { Device.UWP }, Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular" });

            lblleave = new Label
            {
                FontSize = 17,
                IsVisible = true,
                Text = (string)new TranslateExtension { Text = "YouhavenoDailyTasks" }.ProvideValue(null),
                FontFamily = robotoRegular
            };
            lblleave.SetDynamicResource(Label.TextColorProperty, "NoListPrimaryLabelColor");
            noDataTextLayout.Children.Add(lblleave);
            Nodataicon.Children.Add(noDataTextLayout);
            listPage.Children.Add(Nodataicon);

            visitListLayout.Children.Add(listPage);
            VisitListPage.Children.Add(visitListLayout);
            roundedView.Children.Add(VisitListPage);

            // Visit map
            VisitMapPage = new StackLayout
            {
                Margin = new Thickness(0, -6, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            VisitMapPage.SetDynamicResource(BackgroundColorProperty, "SecondaryBackgroundColor");

            var visitMapLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(visitMapLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(visitMapLayout, AbsoluteLayoutFlags.All);

            mapPage = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(mapPage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mapPage, AbsoluteLayoutFlags.All);

            var mapGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(mapGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mapGrid, AbsoluteLayoutFlags.All);
            mapGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            mapGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mapGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            mapGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            checkBox = new CheckBox { Margin = new Thickness(0, 15, 0, 0) };
            Grid.SetRow(checkBox, 0);
            Grid.SetColumn(checkBox, 0);
            checkBox.CheckedChanged += OnCheckBoxCheckedChanged;
            mapGrid.Children.Add(checkBox);

            var checkOutLabel = new Label
            {
                Margin = new Thickness(0, 15, 0, 0),
                Text = (string)new TranslateExtension { Text = "Show Check Out" }.ProvideValue(null),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(checkOutLabel, 0);
            Grid.SetColumn(checkOutLabel, 1);
            checkOutLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            var checkOutTap = new TapGestureRecognizer();
            checkOutTap.Tapped += CheckOut_Tapped;
            checkOutLabel.GestureRecognizers.Add(checkOutTap);
            mapGrid.Children.Add(checkOutLabel);

            stkMap = new StackLayout();
            Grid.SetRow(stkMap, 1);
            Grid.SetColumnSpan(stkMap, 2);
            stkMap.SetDynamicResource(BackgroundColorProperty, "SecondaryBackgroundColor");

            customMap = new CustomMap();
            customMap.SetValue(Xamarin.Forms.Maps.Map.MapTypeProperty, Xamarin.Forms.Maps.MapType.Street);
            stkMap.Children.Add(customMap);

            MapSui = new Mapsui.UI.Forms.MapView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            stkMap.Children.Add(MapSui);

            mapGrid.Children.Add(stkMap);
            mapPage.Children.Add(mapGrid);
            visitMapLayout.Children.Add(mapPage);
            VisitMapPage.Children.Add(visitMapLayout);
            roundedView.Children.Add(VisitMapPage);

            MainPage.Children.Add(roundedView);
            Content = MainPage;
        }
    }
}
