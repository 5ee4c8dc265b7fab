/*
 * Builds the visit-detail page's view tree in code: a shell title view with a person icon and a
 * notification bell, two buttons for list and map, and a rounded panel that holds both views. The
 * list binds to VisitList, IsLoadOnDemand, BusyIndicator and LblNoRecordVisible on the binding
 * context.
 */
using System;
using System.Collections.Generic;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Pages.Dashboard;
using ObveRia.Services;
using ObveRia.ViewModels;
using ObveRia.Views;
using Mapsui;
using Mapsui.Geometries;
using Mapsui.Layers;
using Mapsui.Projection;
using Mapsui.Providers;
using Mapsui.Rendering.Skia;
using Mapsui.Rendering.Skia.SkiaStyles;
using Mapsui.Styles;
using Mapsui.Utilities;
using Microsoft.AppCenter.Crashes;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using static ObveRia.Util.MapUtil.CustomMap;

namespace ObveRia.Pages.VisitApprove
{
    public partial class EmpVisitDetail : ContentPage
    {
        private Label EmpTitle;
        private StackLayout stkIcon;
        private Image personImg;
        private Image notiImg;
        private BadgeView notiCount;
        private StackLayout MainPage;
        private StackLayout TwoButtonLayout;
        private Grid PageChangeButton;
        private Button loglistButton;
        private Button logmapButton;
        private StackLayout VisitListPage;
        private AbsoluteLayout listPage;
        private Telerik.XamarinForms.DataControls.RadListView VisitCheckInOutListView;
        private ActivityIndicator BusyLoading;
        private StackLayout Nodataicon;
        private Label lblleave;
        /// <summary>
        /// Starts hidden, so the list view shows first.
        /// </summary>
        private StackLayout VisitMapPage;
        private AbsoluteLayout mapPage;
        private CheckBox checkBox;
        private StackLayout stkMap;
        private ObveRia.Util.MapUtil.CustomMap customMap;
        /// <summary>
        /// Starts hidden beside customMap inside stkMap.
        /// </summary>
        private Mapsui.UI.Forms.MapView MapSui;

        /// <summary>
        /// Both buttons use the twoButton style directly, and their own Margin and CornerRadius
        /// values override it.
        /// </summary>
        private void InitializeComponent()
        {
            var cornerRadiusForButton = new OnPlatform<int> { Android = 50, iOS = 10 };
            var paddingForButton = new OnPlatform<Thickness> { Android = new Thickness(14, 0), iOS = new Thickness(0) };

            var twoButton = new Xamarin.Forms.Style(typeof(Button));
            twoButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = (int)cornerRadiusForButton });
            twoButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Button)) });
            twoButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d });
            twoButton.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            twoButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("RadButtonPrimaryTextColor") });
            twoButton.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = (Thickness)paddingForButton });
            twoButton.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            twoButton.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = "OpenSans_Regular" });

            var visitItemTemplate = new DataTemplate(new VisitItemTemplateLoader().LoadDataTemplate);

            var resources = new ResourceDictionary();
            resources.Add("cornerRadiusForButton", cornerRadiusForButton);
            resources.Add("PaddingForButton", paddingForButton);
            resources.Add("twoButton", twoButton);
            resources.Add("VisitItemTemplate", visitItemTemplate);
            Resources = resources;

            Appearing += On_Appearing;

            // title view
            EmpTitle = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
            EmpTitle.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            var titleLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            titleLayout.Children.Add(EmpTitle);

            personImg = new Image
            {
                HeightRequest = 23,
                Source = "person_navigation.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23
            };
            var personTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            personTap.Tapped += Person_Navigation_Tapped;
            var personLayout = new StackLayout { Padding = new Thickness(0, 0, 10, 0) };
            personLayout.GestureRecognizers.Add(personTap);
            personLayout.Children.Add(personImg);

            notiImg = new Image
            {
                HeightRequest = 23,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23,
                Source = new OnPlatform<ImageSource> { Android = "bell.png", iOS = "bell.png" }
            };
            notiCount = new BadgeView { IsVisible = false };
            notiCount.SetDynamicResource(BadgeView.BadgeColorProperty, "BadgeColor");
            var notiTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            notiTap.Tapped += Noti_Tabbed;
            var notiLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            notiLayout.GestureRecognizers.Add(notiTap);
            notiLayout.Children.Add(notiImg, (Constraint)null);
            notiLayout.Children.Add(notiCount,
                Constraint.RelativeToView(notiImg, (parent, view) => view.X + 12),
                Constraint.RelativeToView(notiImg, (parent, view) => view.Y - 1));

            stkIcon = new StackLayout
            {
                Padding = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            stkIcon.Children.Add(personLayout);
            stkIcon.Children.Add(notiLayout);

            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleView.Children.Add(titleLayout);
            titleView.Children.Add(stkIcon);
            Shell.SetTitleView(this, titleView);

            // list / map switch buttons
            loglistButton = new Button
            {
                Margin = new Thickness(0, 10, 0, 60),
                CornerRadius = 15,
                HeightRequest = 30,
                Style = twoButton,
                Text = (string)new TranslateExtension { Text = "LOG LIST" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(loglistButton, 0);
            Grid.SetColumn(loglistButton, 0);
            loglistButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryTransparentBackground");
            loglistButton.Clicked += LogListButton_Clicked;

            logmapButton = new Button
            {
                Margin = new Thickness(0, 10, 0, 60),
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                CornerRadius = 15,
                HeightRequest = 30,
                Style = twoButton,
                Text = (string)new TranslateExtension { Text = "LOG MAP" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(logmapButton, 0);
            Grid.SetColumn(logmapButton, 1);
            logmapButton.SetDynamicResource(Button.TextColorProperty, "ButtonTextGreyColor");
            logmapButton.Clicked += LogMapButton_Clicked;

            PageChangeButton = new Grid
            {
                Margin = new Thickness(0, 8, 0, 0),
                Padding = new Thickness(0, 0, 0, -25),
                VerticalOptions = LayoutOptions.End
            };
            PageChangeButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            PageChangeButton.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PageChangeButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            PageChangeButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            PageChangeButton.Children.Add(loglistButton);
            PageChangeButton.Children.Add(logmapButton);

            TwoButtonLayout = new StackLayout();
            TwoButtonLayout.Children.Add(PageChangeButton);

            // visit list
            listPage = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(listPage, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(listPage, AbsoluteLayoutFlags.All);

            VisitCheckInOutListView = new Telerik.XamarinForms.DataControls.RadListView();
            Grid.SetColumnSpan(VisitCheckInOutListView, 3);
            AbsoluteLayout.SetLayoutBounds(VisitCheckInOutListView, new Xamarin.Forms.Rectangle(0, 1, 1, -1));
            AbsoluteLayout.SetLayoutFlags(VisitCheckInOutListView, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            VisitCheckInOutListView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            VisitCheckInOutListView.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: listPage));
            VisitCheckInOutListView.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            VisitCheckInOutListView.SetBinding(Telerik.XamarinForms.DataControls.RadListView.IsLoadOnDemandEnabledProperty, "IsLoadOnDemand");
            VisitCheckInOutListView.SetValue(Telerik.XamarinForms.DataControls.RadListView.IsPullToRefreshEnabledProperty, false);
            VisitCheckInOutListView.ItemTapped += VisitCheckInOutListView_ItemTapped;
            VisitCheckInOutListView.ItemTemplate = visitItemTemplate;
            VisitCheckInOutListView.SetBinding(Telerik.XamarinForms.DataControls.RadListView.ItemsSourceProperty, "VisitList");
            VisitCheckInOutListView.LoadOnDemand += VisitLoadOnDemand;
            VisitCheckInOutListView.SetValue(Telerik.XamarinForms.DataControls.RadListView.LoadOnDemandBufferItemsCountProperty, 2);
            VisitCheckInOutListView.SetValue(Telerik.XamarinForms.DataControls.RadListView.LoadOnDemandModeProperty, Telerik.XamarinForms.Common.LoadOnDemandMode.Automatic);
            VisitCheckInOutListView.SetValue(Telerik.XamarinForms.DataControls.RadListView.SelectionGestureProperty, Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold);
            VisitCheckInOutListView.SetValue(Telerik.XamarinForms.DataControls.RadListView.SelectionModeProperty, Telerik.XamarinForms.DataControls.ListView.SelectionMode.None);
            VisitCheckInOutListView.SetValue(Telerik.XamarinForms.DataControls.RadListView.SwipeOffsetProperty, new Thickness(0, 0, 200, 0));
            var linearLayout = new Telerik.XamarinForms.DataControls.ListView.ListViewLinearLayout();
            linearLayout.SetValue(Telerik.XamarinForms.DataControls.ListView.ListViewLayoutBase.HorizontalItemSpacingProperty, 0d);
            linearLayout.SetValue(Telerik.XamarinForms.DataControls.ListView.ListViewLayoutBase.OrientationProperty, Telerik.XamarinForms.Common.Orientation.Vertical);
            linearLayout.SetValue(Telerik.XamarinForms.DataControls.ListView.ListViewLayoutBase.VerticalItemSpacingProperty, 1d);
            VisitCheckInOutListView.SetValue(Telerik.XamarinForms.DataControls.RadListView.LayoutDefinitionProperty, linearLayout);
            listPage.Children.Add(VisitCheckInOutListView);

            BusyLoading = new ActivityIndicator();
            AbsoluteLayout.SetLayoutBounds(BusyLoading, new Xamarin.Forms.Rectangle(0.5, 0, 50, 50));
            AbsoluteLayout.SetLayoutFlags(BusyLoading, AbsoluteLayoutFlags.PositionProportional);
            BusyLoading.SetBinding(ActivityIndicator.IsRunningProperty, "BusyIndicator", BindingMode.OneWay);
            BusyLoading.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
            listPage.Children.Add(BusyLoading);

            var noDataImage = new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = "NoDataIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };

            lblleave = new Label
            {
                FontSize = 17,
                IsVisible = true,
                Text = "You have no Schedule"
            };
            lblleave.SetDynamicResource(Label.TextColorProperty, "NoListPrimaryLabelColor");
            var robotoFont = new OnPlatform<string>();
            robotoFont.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Regular" });
            robotoFont.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" });
            robotoFont.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular" });
            lblleave.FontFamily = robotoFont;

            var noDataLabelLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            noDataLabelLayout.Children.Add(lblleave);

            Nodataicon = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(Nodataicon, new Xamarin.Forms.Rectangle(0.5, 0.8, 300, 300));
            AbsoluteLayout.SetLayoutFlags(Nodataicon, AbsoluteLayoutFlags.PositionProportional);
            Nodataicon.SetBinding(VisualElement.IsVisibleProperty, "LblNoRecordVisible");
            Nodataicon.Children.Add(noDataImage);
            Nodataicon.Children.Add(noDataLabelLayout);
            listPage.Children.Add(Nodataicon);

            var listContainer = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(listContainer, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(listContainer, AbsoluteLayoutFlags.All);
            listContainer.Children.Add(listPage);

            VisitListPage = new StackLayout
            {
                Margin = new Thickness(0, -6, 0, 0),
                Padding = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            VisitListPage.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            VisitListPage.Children.Add(listContainer);

            // visit map
            checkBox = new CheckBox { Margin = new Thickness(0, 15, 0, 0) };
            Grid.SetRow(checkBox, 0);
            Grid.SetColumn(checkBox, 0);
            checkBox.CheckedChanged += OnCheckBoxCheckedChanged;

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

            customMap = new ObveRia.Util.MapUtil.CustomMap { MapType = Xamarin.Forms.Maps.MapType.Street };

            MapSui = new Mapsui.UI.Forms.MapView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            stkMap = new StackLayout();
            Grid.SetRow(stkMap, 1);
            Grid.SetColumnSpan(stkMap, 2);
            stkMap.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            stkMap.Children.Add(customMap);
            stkMap.Children.Add(MapSui);

            var mapGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(mapGrid, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mapGrid, AbsoluteLayoutFlags.All);
            mapGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            mapGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mapGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            mapGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            mapGrid.Children.Add(checkBox);
            mapGrid.Children.Add(checkOutLabel);
            mapGrid.Children.Add(stkMap);

            mapPage = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(mapPage, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mapPage, AbsoluteLayoutFlags.All);
            mapPage.Children.Add(mapGrid);

            var mapContainer = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(mapContainer, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mapContainer, AbsoluteLayoutFlags.All);
            mapContainer.Children.Add(mapPage);

            VisitMapPage = new StackLayout
            {
                Margin = new Thickness(0, -10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            VisitMapPage.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            VisitMapPage.Children.Add(mapContainer);

            // rounded content area
            var roundedCornerView = new RoundedCornerView
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(roundedCornerView, new Xamarin.Forms.Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(roundedCornerView, AbsoluteLayoutFlags.All);
            roundedCornerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            roundedCornerView.SetDynamicResource(RoundedCornerView.BorderColorProperty, "BorderColor");
            roundedCornerView.SetValue(RoundedCornerView.CornerRadiusProperty, 30d);
            roundedCornerView.SetValue(RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");
            roundedCornerView.Children.Add(VisitListPage);
            roundedCornerView.Children.Add(VisitMapPage);

            MainPage = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            MainPage.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            MainPage.Children.Add(TwoButtonLayout);
            MainPage.Children.Add(roundedCornerView);

            Content = MainPage;
        }

    }
}
