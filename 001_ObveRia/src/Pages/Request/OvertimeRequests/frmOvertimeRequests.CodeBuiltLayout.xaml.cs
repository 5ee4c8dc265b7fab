/*
 * Builds the overtime request page in code: a four-segment status selector with an underline row,
 * a period filter, and a paged, swipeable, pull-to-refresh list. The list shares its area with an
 * empty-state panel and a busy indicator, all inside a container rounded at the top.
 * InitializeComponent creates every stored field, so it must run first.
 */
using System;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.ViewModels;
using ObveRia.Views;
using Microsoft.AppCenter.Analytics;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace ObveRia.Pages.Request.OvertimeRequests
{
    public partial class frmOvertimeRequests : ContentPage
    {

        StackLayout overtime_request_list;
        RoundedCornerView Mainstack;
        StackLayout InsideStack;
        RadSegmentedControl segControl;
        /// <summary>
        /// Its columns are 0.5, four of 2.25, and 0.5 stars, which total 10 like the segment grid's
        /// 0.5/9/0.5 split. Each 2.25 column therefore sits under one 9/4-wide segment. The Pending
        /// bar starts blue and the others start white.
        /// </summary>
        Grid StkSeg_Underline;
        BoxView boxPending;
        BoxView boxApproved;
        BoxView boxRejected;
        BoxView boxAll;
        Label overtimerequest_filter;
        AbsoluteLayout ot_list;
        RadListView ListViewOvertimeRequest;
        StackLayout Nodataicon;
        Label lblleave;
        ActivityIndicator IsBusy;

        void InitializeComponent()
        {
            string Translate(string text) => (string)new ObveRia.Helpers.TranslateExtension { Text = text }.ProvideValue(null);

            On<iOS>().SetUseSafeArea(true);
            Appearing += onAppearing;

            // Status segments
            segControl = new RadSegmentedControl
            {
                AutomationId = "TextSegmentedControl",
                HeightRequest = 34,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                SelectedIndex = 0,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(segControl, 1);
            segControl.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.SetDynamicResource(RadSegmentedControl.SegmentBackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.SetDynamicResource(RadSegmentedControl.SegmentTextColorProperty, "SegmentedControlPrimarySegmentTextColor");
            segControl.SetDynamicResource(RadSegmentedControl.SelectedSegmentBackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.SetDynamicResource(RadSegmentedControl.SelectedSegmentTextColorProperty, "SegmentedControlPrimarySelectedTextColor");
            segControl.SelectionChanged += OnClickSegmentedControl;
            segControl.ItemsSource = new string[] { Translate("Pending"), Translate("Approved"), Translate("Rejected"), Translate("All") };

            var segmentGrid = new Grid
            {
                Padding = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) }
                }
            };
            segmentGrid.Children.Add(segControl);

            // Underline of the selected segment
            StkSeg_Underline = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2.25, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2.25, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2.25, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2.25, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) }
                }
            };
            StkSeg_Underline.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            boxPending = new BoxView { HeightRequest = 2 };
            Grid.SetColumn(boxPending, 1);
            boxPending.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundBlueColor");
            StkSeg_Underline.Children.Add(boxPending);

            boxApproved = new BoxView { HeightRequest = 2 };
            Grid.SetColumn(boxApproved, 2);
            boxApproved.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundWhiteColor");
            StkSeg_Underline.Children.Add(boxApproved);

            boxRejected = new BoxView { HeightRequest = 2 };
            Grid.SetColumn(boxRejected, 3);
            boxRejected.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundWhiteColor");
            StkSeg_Underline.Children.Add(boxRejected);

            boxAll = new BoxView { HeightRequest = 2 };
            Grid.SetColumn(boxAll, 4);
            boxAll.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundWhiteColor");
            StkSeg_Underline.Children.Add(boxAll);

            // Period filter
            var filterStack = new StackLayout
            {
                Margin = new Thickness(0, 1.5, 0, 1.5),
                Padding = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var filterTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            filterTap.Tapped += OvertimeRequestFilter;
            filterStack.GestureRecognizers.Add(filterTap);

            overtimerequest_filter = new Label
            {
                FontSize = 15,
                Text = Translate("By This Month")
            };
            overtimerequest_filter.SetDynamicResource(Label.TextColorProperty, "LabelTextBlueColor");
            filterStack.Children.Add(overtimerequest_filter);
            filterStack.Children.Add(new Image
            {
                Margin = new Thickness(5, 0, 0, 0),
                HeightRequest = 10,
                Source = "caret_down",
                WidthRequest = 10
            });

            // Request list
            ot_list = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(ot_list, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ot_list, AbsoluteLayoutFlags.All);

            var listContainer = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(listContainer, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(listContainer, AbsoluteLayoutFlags.All);

            ListViewOvertimeRequest = new RadListView
            {
                IsItemSwipeEnabled = true,
                IsLoadOnDemandEnabled = true,
                IsPullToRefreshEnabled = true,
                LoadOnDemandBufferItemsCount = 2,
                LoadOnDemandMode = LoadOnDemandMode.Automatic,
                SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.None,
                SwipeOffset = new Thickness(0, 0, 120, 0),
                SwipeThreshold = 0,
                LayoutDefinition = new ListViewLinearLayout
                {
                    HorizontalItemSpacing = 0,
                    Orientation = Telerik.XamarinForms.Common.Orientation.Vertical,
                    VerticalItemSpacing = 1
                }
            };
            AbsoluteLayout.SetLayoutBounds(ListViewOvertimeRequest, new Rectangle(0, 1, 1, -1));
            AbsoluteLayout.SetLayoutFlags(ListViewOvertimeRequest, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            ListViewOvertimeRequest.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListViewOvertimeRequest.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: ot_list));
            ListViewOvertimeRequest.ItemTapped += ListViewOvertimeRequest_ItemTapped;
            ListViewOvertimeRequest.SetBinding(RadListView.ItemsSourceProperty, new Binding("OvertimeRequestSource"));
            ListViewOvertimeRequest.LoadOnDemand += ListViewOvertimeRequest_LoadOnDemand;
            ListViewOvertimeRequest.RefreshRequested += ListViewOvertimeRequest_RefreshRequested;

            var selectedItemStyle = new ListViewItemStyle();
            selectedItemStyle.SetDynamicResource(ItemStyle.BackgroundColorProperty, "ListViewBackgroundLightGrayColor");
            ListViewOvertimeRequest.SelectedItemStyle = selectedItemStyle;

            ListViewOvertimeRequest.ItemTemplate = new DataTemplate(LoadOvertimeRequestItemTemplate);
            ListViewOvertimeRequest.ItemSwipeContentTemplate = new DataTemplate(LoadOvertimeRequestSwipeTemplate);
            listContainer.Children.Add(ListViewOvertimeRequest);

            // Empty state
            Nodataicon = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(Nodataicon, new Rectangle(0.5, 0.2, 300, 300));
            AbsoluteLayout.SetLayoutFlags(Nodataicon, AbsoluteLayoutFlags.PositionProportional);

            Nodataicon.Children.Add(new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = "NoDataIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            });

            lblleave = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                FontSize = 17,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = true
            };
            lblleave.SetDynamicResource(Label.TextColorProperty, "NoListPrimaryLabelColor");
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    lblleave.FontFamily = "Roboto-Regular";
                    break;
                case Device.Android:
                    lblleave.FontFamily = "Roboto-Regular.ttf#Roboto-Regular";
                    break;
                case Device.UWP:
                    lblleave.FontFamily = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular";
                    break;
            }
            Nodataicon.Children.Add(lblleave);
            listContainer.Children.Add(Nodataicon);

            // Busy indicator
            IsBusy = new ActivityIndicator();
            AbsoluteLayout.SetLayoutBounds(IsBusy, new Rectangle(0.5, 0, 50, 50));
            AbsoluteLayout.SetLayoutFlags(IsBusy, AbsoluteLayoutFlags.PositionProportional);
            IsBusy.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
            listContainer.Children.Add(IsBusy);

            ot_list.Children.Add(listContainer);

            InsideStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            InsideStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            InsideStack.Children.Add(segmentGrid);
            InsideStack.Children.Add(StkSeg_Underline);
            InsideStack.Children.Add(filterStack);
            InsideStack.Children.Add(ot_list);

            Mainstack = new RoundedCornerView
            {
                Margin = new Thickness(0, 25, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(Mainstack, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Mainstack, AbsoluteLayoutFlags.All);
            Mainstack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            Mainstack.SetDynamicResource(RoundedCornerView.BorderColorProperty, "BorderColor");
            Mainstack.SetValue(RoundedCornerView.CornerRadiusProperty, 30d);
            Mainstack.SetValue(RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");
            Mainstack.Children.Add(InsideStack);

            overtime_request_list = new StackLayout
            {
                Margin = new Thickness(0, -15, 0, -10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            overtime_request_list.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            overtime_request_list.Children.Add(Mainstack);

            Content = overtime_request_list;
        }

        // The list row and its swipe panel: the row is built by the nested template class in .4,
        // the check-in/check-out panel by LoadSideButtonTemplate in .6.
        object LoadOvertimeRequestItemTemplate() => new OvertimeItemTemplateLoader().LoadDataTemplate();

        object LoadOvertimeRequestSwipeTemplate() => LoadSideButtonTemplate();

    }

}
