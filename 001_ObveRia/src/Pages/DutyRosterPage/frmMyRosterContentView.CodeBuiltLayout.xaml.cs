/*
 * Builds the roster view in code: a single-select month calendar above a list of shifts, shown in
 * a CollectionView on Android and a RadListView on iOS, both bound to MyRosterList.
 */
using FFImageLoading.Svg.Forms;
using ObveRia.Controls;
using ObveRia.Converters;
using ObveRia.Helpers;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Input.Calendar;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.DutyRosterPage
{
    public partial class frmMyRosterContentView : ContentView
    {
        /// <summary>
        /// The named fields such as myrostercalendar and Arrow are assigned only after the whole
        /// tree is built, so they stay null until this method reaches its end.
        /// </summary>
        private void InitializeComponent()
        {
            Resources.Add("stringtocolorconverter", new ColorConverter());

            var rootGrid = new Grid();

            var roundedView = new RoundedCornerView
            {
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            roundedView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            roundedView.SetDynamicResource(RoundedCornerView.BorderColorProperty, "BorderColor");
            roundedView.SetValue(RoundedCornerView.CornerRadiusProperty, 30d);
            roundedView.SetValue(RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");

            // Calendar section
            var calendarPage = new StackLayout();

            var calendarContainer = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            calendarContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var calendarLayout = new AbsoluteLayout
            {
                HeightRequest = 170,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(calendarLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(calendarLayout, AbsoluteLayoutFlags.All);

            var calendarBackground = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(calendarBackground, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(calendarBackground, AbsoluteLayoutFlags.All);
            calendarBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            calendarLayout.Children.Add(calendarBackground);

            var calendar = new RadCalendar { HeightRequest = 350 };
            calendar.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            calendar.SetValue(RadCalendar.GridLinesDisplayModeProperty, Telerik.XamarinForms.Common.DisplayMode.Show);
            calendar.SetValue(RadCalendar.SchedulingUiEnabledProperty, false);
            calendar.SelectionChanged += myrostercalendar_SelectionChanged;
            calendar.SetValue(RadCalendar.SelectionModeProperty, CalendarSelectionMode.Single);
            calendar.SetValue(RadCalendar.TitleHeightProperty, 70d);
            calendar.ViewChanged += myrostercalendar_ViewChanged;
            calendar.SetValue(RadCalendar.ViewModeProperty, CalendarViewMode.Month);

            var todayCellStyle = new CalendarCellStyle();
            ((IDynamicResourceHandler)todayCellStyle).SetDynamicResource(CalendarCellStyle.BorderColorProperty, "BorderGrayColor");
            todayCellStyle.SetValue(CalendarCellStyle.BorderThicknessProperty, new Thickness(1.3));
            calendar.SetValue(RadCalendar.TodayCellStyleProperty, todayCellStyle);

            var selectedCellStyle = new CalendarCellStyle();
            ((IDynamicResourceHandler)selectedCellStyle).SetDynamicResource(CalendarCellStyle.BorderColorProperty, "BorderLightBlueColor");
            selectedCellStyle.SetValue(CalendarCellStyle.BorderThicknessProperty, new Thickness(1.3));
            calendar.SetValue(RadCalendar.SelectedCellStyleProperty, selectedCellStyle);

            var dayViewStyle = new DayViewStyle();
            ((IDynamicResourceHandler)dayViewStyle).SetDynamicResource(DayViewStyle.TimelineBackgroundColorProperty, "SecondaryBackgroundColor");
            ((IDynamicResourceHandler)dayViewStyle).SetDynamicResource(DayViewStyle.TimelineLabelsTextColorProperty, "SecondaryBackgroundColor");
            calendar.SetValue(RadCalendar.DayViewStyleProperty, dayViewStyle);

            CalendarCellStyle CreateCellStyle()
            {
                var cellStyle = new CalendarCellStyle();
                ((IDynamicResourceHandler)cellStyle).SetDynamicResource(CalendarCellStyle.BackgroundColorProperty, "SecondaryBackgroundColor");
                ((IDynamicResourceHandler)cellStyle).SetDynamicResource(CalendarCellStyle.TextColorProperty, "PrimaryTextColor");
                return cellStyle;
            }

            calendar.SetValue(RadCalendar.DayCellStyleProperty, CreateCellStyle());
            calendar.SetValue(RadCalendar.TitleCellStyleProperty, CreateCellStyle());
            calendar.SetValue(RadCalendar.DayNameCellStyleProperty, CreateCellStyle());
            calendarLayout.Children.Add(calendar);

            var arrow = new SvgCachedImage
            {
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 14
            };
            arrow.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            arrow.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("movearrowone.png"));
            var arrowTap = new TapGestureRecognizer();
            arrowTap.Tapped += TapGestureRecognizer_Tapped;
            arrow.GestureRecognizers.Add(arrowTap);
            calendarLayout.Children.Add(arrow);

            calendarContainer.Children.Add(calendarLayout);
            calendarPage.Children.Add(calendarContainer);
            roundedView.Children.Add(calendarPage);

            // Separator
            var separatorLayout = new StackLayout
            {
                Margin = new Thickness(0, -8, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var separator = new BoxView { HeightRequest = 0.5 };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightColor");
            separatorLayout.Children.Add(separator);
            roundedView.Children.Add(separatorLayout);

            // Roster list, per platform
            var platformView = new OnPlatform<View>();

            // Android
            var rosterPage = new StackLayout
            {
                Margin = new Thickness(0, -6, 0, 0),
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rosterPage.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetBinding(VisualElement.IsEnabledProperty, "IsLoading");
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            loadingIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
            rosterPage.Children.Add(loadingIndicator);

            var rosterCollectionView = new CollectionView
            {
                EmptyView = new TranslateExtension { Text = "You have no Shift" }.ProvideValue(null),
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                SelectionMode = Xamarin.Forms.SelectionMode.None,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rosterCollectionView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            rosterCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "MyRosterList");

            var androidPlatform = new On { Platform = new[] { "Android" } };
            var collectionItemTemplate = new DataTemplate();
            var collectionItemTemplateLoader = new RosterCollectionItemTemplate
            {
                parentValues = new object[] { collectionItemTemplate, rosterCollectionView, rosterPage, androidPlatform, platformView, roundedView, rootGrid, this },
                root = this
            };
            ((IDataTemplate)collectionItemTemplate).LoadTemplate = collectionItemTemplateLoader.LoadDataTemplate;
            rosterCollectionView.ItemTemplate = collectionItemTemplate;
            rosterPage.Children.Add(rosterCollectionView);

            androidPlatform.Value = rosterPage;
            platformView.Platforms.Add(androidPlatform);

            // iOS
            var iosPlatform = new On { Platform = new[] { "iOS" } };

            var rosterIosPage = new StackLayout
            {
                Margin = new Thickness(0, -6, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rosterIosPage.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var rosterIosLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(rosterIosLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(rosterIosLayout, AbsoluteLayoutFlags.All);

            var rosterListPage = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(rosterListPage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(rosterListPage, AbsoluteLayoutFlags.All);

            var rosterListView = new RadListView
            {
                Margin = new Thickness(0, 0, 0, 5),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(rosterListView, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(rosterListView, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            rosterListView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            rosterListView.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: rosterListPage));
            rosterListView.SetBinding(RadListView.ItemsSourceProperty, "MyRosterList");
            rosterListView.SetValue(RadListView.SelectionGestureProperty, SelectionGesture.Hold);
            rosterListView.SetValue(RadListView.SelectionModeProperty, Telerik.XamarinForms.DataControls.ListView.SelectionMode.None);

            var listLayout = new ListViewLinearLayout();
            listLayout.SetValue(ListViewLayoutBase.HorizontalItemSpacingProperty, 0d);
            listLayout.SetValue(ListViewLayoutBase.ItemLengthProperty, 100d);
            listLayout.SetValue(ListViewLayoutBase.OrientationProperty, Telerik.XamarinForms.Common.Orientation.Vertical);
            listLayout.SetValue(ListViewLayoutBase.VerticalItemSpacingProperty, 1d);
            rosterListView.SetValue(RadListView.LayoutDefinitionProperty, listLayout);

            var selectedItemStyle = new ListViewItemStyle();
            ((IDynamicResourceHandler)selectedItemStyle).SetDynamicResource(ItemStyle.BackgroundColorProperty, "ListViewBackgroundLightGrayColor");
            rosterListView.SetValue(RadListView.SelectedItemStyleProperty, selectedItemStyle);

            var itemStyle = new ListViewItemStyle();
            ((IDynamicResourceHandler)itemStyle).SetDynamicResource(ItemStyle.BorderColorProperty, "TransparentColor");
            rosterListView.SetValue(RadListView.ItemStyleProperty, itemStyle);

            var listItemTemplate = new DataTemplate();
            var listItemTemplateLoader = new RosterListItemTemplate
            {
                parentValues = new object[] { listItemTemplate, rosterListView, rosterListPage, rosterIosLayout, rosterIosPage, iosPlatform, platformView, roundedView, rootGrid, this },
                root = this
            };
            ((IDataTemplate)listItemTemplate).LoadTemplate = listItemTemplateLoader.LoadDataTemplate;
            rosterListView.SetValue(RadListView.ItemTemplateProperty, listItemTemplate);
            rosterListPage.Children.Add(rosterListView);

            var noDataLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            noDataLayout.SetBinding(VisualElement.IsVisibleProperty, "Nodataicon");

            var noDataImage = new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = "NoDataIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };
            noDataLayout.Children.Add(noDataImage);

            var noDataLabelLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var noRecordLabel = new Label
            {
                FontSize = 17,
                IsVisible = true
            };
            noRecordLabel.SetBinding(Label.TextProperty, "LblNoRecord");
            noRecordLabel.SetDynamicResource(Label.TextColorProperty, "NoListPrimaryLabelColor");
            var fontFamily = new OnPlatform<string>();
            fontFamily.Platforms.Add(new On { Platform = new[] { "iOS" }, Value = "Roboto-Regular" });
            fontFamily.Platforms.Add(new On { Platform = new[] { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" });
            fontFamily.Platforms.Add(new On { Platform = new[] { "UWP" }, Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular" });
            noRecordLabel.FontFamily = fontFamily;

            noDataLabelLayout.Children.Add(noRecordLabel);
            noDataLayout.Children.Add(noDataLabelLayout);
            rosterListPage.Children.Add(noDataLayout);
            rosterIosLayout.Children.Add(rosterListPage);
            rosterIosPage.Children.Add(rosterIosLayout);

            iosPlatform.Value = rosterIosPage;
            platformView.Platforms.Add(iosPlatform);

            roundedView.Children.Add(platformView);
            rootGrid.Children.Add(roundedView);

            MyRosterCalendarPage = calendarPage;
            myrostercalendar = calendar;
            Arrow = arrow;
            MyRosterPage = rosterPage;
            myrostercollectionview = rosterCollectionView;
            MyRosteriosPage = rosterIosPage;
            MyRosterListPage = rosterListPage;
            myrosterioslistview = rosterListView;
            NodataLabel = noDataLabelLayout;

            Content = rootGrid;
        }
    }
}
