/*
 * Builds the attendance request page's visual tree in code: a rounded panel holding a four-segment
 * status selector, an underline strip, a month filter label, and a list overlaid by a hidden
 * no-data panel. Each list row comes from RequestListView, bound to that item's status, type and
 * date properties.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Input;
using ObveRia.Helpers;
using ObveRia.Controls;

namespace ObveRia.Pages.Request.AttendanceRequests
{
    public partial class frmAttendanceRequests : ContentPage
    {
        StackLayout stkAttReq, InsideStack, Nodataicon;
        RadSegmentedControl segControl;
        Grid StkSeg_Underline;
        /// <summary>
        /// Each bar sits under one segment in grid columns 1–4, and only boxPending starts blue,
        /// matching SelectedIndex 0.
        /// </summary>
        BoxView boxPending, boxApproved, boxRejected, boxAll;
        Label attendancerequest_filter, lblleave;
        AbsoluteLayout attendance_request_list;
        ListView ListViewAttendanceRequest;

        /// <summary>
        /// One row of the request list: the status badge, the attendance type and the date.
        /// </summary>
        private ViewCell RequestListView()
        {
            // A corner radius of 21 is half the 42 width and height, so the badge draws as a
            // circle.
            var status = new Button { CornerRadius = 21, FontAttributes = FontAttributes.Bold, HeightRequest = 42, WidthRequest = 42, VerticalOptions = LayoutOptions.CenterAndExpand };
            status.SetBinding(VisualElement.BackgroundColorProperty, "StatusDisplayColor");
            status.SetBinding(Button.TextProperty, "StatusDisplayText");
            var type = new Label { FontSize = 14 };
            type.SetBinding(Label.TextProperty, "AttendanceTypeDisplay");
            type.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            var date = new Label { FontSize = 12 };
            // Formats the date as a two-digit day, abbreviated month and four-digit year.
            date.SetBinding(Label.TextProperty, new Binding("AttendanceFromDate", stringFormat: "{0:dd-MMM-yyyy}"));
            date.SetBinding(Label.TextColorProperty, "LeaderApproveColor");
            var text = new StackLayout { Padding = new Thickness(8, 8, 5, 8), HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 1 };
            text.Children.Add(type);
            text.Children.Add(date);
            var row = new StackLayout { Padding = new Thickness(20, 10), Orientation = StackOrientation.Horizontal };
            row.Children.Add(status);
            row.Children.Add(text);
            return new ViewCell { View = row };
        }

        /// <summary>
        /// Every field is created first so that later lines can set properties on it and attach
        /// handlers to it.
        /// </summary>
        private void InitializeComponent()
        {
            string Translate(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);

            stkAttReq = new StackLayout();
            InsideStack = new StackLayout();
            segControl = new RadSegmentedControl();
            StkSeg_Underline = new Grid();
            boxPending = new BoxView();
            boxApproved = new BoxView();
            boxRejected = new BoxView();
            boxAll = new BoxView();
            attendancerequest_filter = new Label();
            attendance_request_list = new AbsoluteLayout();
            ListViewAttendanceRequest = new ListView();
            Nodataicon = new StackLayout();
            lblleave = new Label();

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Appearing += OnAppearing;

            stkAttReq.Margin = new Thickness(0, -15, 0, -10);
            stkAttReq.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            stkAttReq.Orientation = StackOrientation.Vertical;

            RoundedCornerView roundedView = new RoundedCornerView();
            roundedView.Margin = new Thickness(0, 25, 0, 0);
            AbsoluteLayout.SetLayoutBounds(roundedView, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(roundedView, AbsoluteLayoutFlags.All);
            roundedView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            roundedView.SetDynamicResource(RoundedCornerView.BorderColorProperty, "BorderColor");
            roundedView.SetValue(RoundedCornerView.CornerRadiusProperty, 30d);
            roundedView.SetValue(RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");
            roundedView.VerticalOptions = LayoutOptions.FillAndExpand;

            InsideStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            InsideStack.Orientation = StackOrientation.Vertical;
            InsideStack.VerticalOptions = LayoutOptions.FillAndExpand;
            Grid inputView_Grid = new Grid();
            inputView_Grid.Padding = new Thickness(0, 20, 0, 0);
            inputView_Grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            inputView_Grid.VerticalOptions = LayoutOptions.FillAndExpand;
            inputView_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.5*") });
            inputView_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("9*") });
            inputView_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.5*") });
            Grid.SetColumn(segControl, 1);
            segControl.AutomationId = "TextSegmentedControl";
            segControl.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.HeightRequest = 34;
            segControl.HorizontalOptions = LayoutOptions.CenterAndExpand;
            segControl.SetDynamicResource(RadSegmentedControl.SegmentBackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.SetDynamicResource(RadSegmentedControl.SegmentTextColorProperty, "SegmentedControlPrimarySegmentTextColor");
            segControl.SelectedIndex = 0;
            segControl.SetDynamicResource(RadSegmentedControl.SelectedSegmentBackgroundColorProperty, "SecondaryBackgroundColor");
            segControl.SetDynamicResource(RadSegmentedControl.SelectedSegmentTextColorProperty, "SegmentedControlPrimarySelectedTextColor");
            segControl.SelectionChanged += OnClickSegmentedControl;
            segControl.VerticalOptions = LayoutOptions.End;
            segControl.ItemsSource = new string[] { Translate("Pending"), Translate("Approved"), Translate("Rejected"), Translate("All") };
            inputView_Grid.Children.Add(segControl);

            InsideStack.Children.Add(inputView_Grid);
            StkSeg_Underline.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            StkSeg_Underline.HorizontalOptions = LayoutOptions.FillAndExpand;
            StkSeg_Underline.VerticalOptions = LayoutOptions.Start;

            StkSeg_Underline.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.5*") });
            StkSeg_Underline.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("2.25*") });
            StkSeg_Underline.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("2.25*") });
            StkSeg_Underline.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("2.25*") });
            StkSeg_Underline.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("2.25*") });
            StkSeg_Underline.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.5*") });

            Grid.SetColumn(boxPending, 1);
            boxPending.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundBlueColor");
            boxPending.HeightRequest = 2;
            StkSeg_Underline.Children.Add(boxPending);

            Grid.SetColumn(boxApproved, 2);
            boxApproved.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundWhiteColor");
            boxApproved.HeightRequest = 2;
            StkSeg_Underline.Children.Add(boxApproved);

            Grid.SetColumn(boxRejected, 3);
            boxRejected.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundWhiteColor");
            boxRejected.HeightRequest = 2;
            StkSeg_Underline.Children.Add(boxRejected);

            Grid.SetColumn(boxAll, 4);
            boxAll.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundWhiteColor");
            boxAll.HeightRequest = 2;
            StkSeg_Underline.Children.Add(boxAll);
            
            InsideStack.Children.Add(StkSeg_Underline);
            StackLayout filter_Stack = new StackLayout();
            filter_Stack.Margin = new Thickness(0, 1.5, 0, 1.5);
            filter_Stack.Padding = new Thickness(0, 0, 20, 0);
            filter_Stack.HorizontalOptions = LayoutOptions.EndAndExpand;
            filter_Stack.Orientation = StackOrientation.Horizontal;
            TapGestureRecognizer filter_icon_Tap = new TapGestureRecognizer();
            filter_icon_Tap.NumberOfTapsRequired = 1;
            filter_icon_Tap.Tapped += AttendanceRequestFilter;
            filter_Stack.GestureRecognizers.Add(filter_icon_Tap);
            attendancerequest_filter.FontSize = Convert.ToDouble("15");
            attendancerequest_filter.Text = Translate("By This Month");
            attendancerequest_filter.SetDynamicResource(Label.TextColorProperty, "LabelTextBlueColor");
            filter_Stack.Children.Add(attendancerequest_filter);
            Image icon_filter = new Image { Margin = new Thickness(5, 0, 0, 0), HeightRequest = 10, Source = "caret_down", WidthRequest = 10 };
            filter_Stack.Children.Add(icon_filter);
            InsideStack.Children.Add(filter_Stack);
            AbsoluteLayout.SetLayoutBounds(attendance_request_list, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(attendance_request_list, AbsoluteLayoutFlags.All);
            attendance_request_list.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            attendance_request_list.VerticalOptions = LayoutOptions.FillAndExpand;
            AbsoluteLayout.SetLayoutBounds(ListViewAttendanceRequest, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ListViewAttendanceRequest, AbsoluteLayoutFlags.All);
            ListViewAttendanceRequest.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListViewAttendanceRequest.HasUnevenRows = true;
            ListViewAttendanceRequest.SetBinding(ListView.HeightRequestProperty, new Binding { Source = attendance_request_list, Path = "Height" });
            ListViewAttendanceRequest.IsPullToRefreshEnabled = true;
            ListViewAttendanceRequest.IsVisible = Convert.ToBoolean("true");
            ListViewAttendanceRequest.ItemAppearing += ListViewAttendanceRequest_ItemAppearing;
            ListViewAttendanceRequest.ItemTapped += AttendanceListItemTabbed;
            ListViewAttendanceRequest.Refreshing += ListView_Refreshing;
            ListViewAttendanceRequest.SetDynamicResource(ListView.SeparatorColorProperty, "ListViewSperatorColor");
            DataTemplate itemTemplate = new DataTemplate(() =>
            {
                return this.RequestListView();
            });
            ListViewAttendanceRequest.ItemTemplate = itemTemplate;
            attendance_request_list.Children.Add(ListViewAttendanceRequest);
            AbsoluteLayout.SetLayoutBounds(Nodataicon, new Rectangle(.5, .2, 300, 300));
            AbsoluteLayout.SetLayoutFlags(Nodataicon, AbsoluteLayoutFlags.PositionProportional);
            Nodataicon.HorizontalOptions = LayoutOptions.FillAndExpand;
            Nodataicon.IsVisible = Convert.ToBoolean("false");
            Nodataicon.Orientation = StackOrientation.Vertical;
            Nodataicon.VerticalOptions = LayoutOptions.CenterAndExpand;
            Image icon_noData = new Image { HeightRequest = 100, HorizontalOptions = LayoutOptions.Center, IsVisible = Convert.ToBoolean("true"), Source = "NoDataIcon.png", VerticalOptions = LayoutOptions.Center, WidthRequest = 150 };
            Nodataicon.Children.Add(icon_noData);
            lblleave.Margin = new Thickness(0, 20, 0, 0);
            lblleave.FontSize = Convert.ToDouble("17");
            lblleave.HorizontalOptions = LayoutOptions.CenterAndExpand;
            lblleave.IsVisible = Convert.ToBoolean("true");
            lblleave.SetDynamicResource(Label.TextColorProperty, "NoListPrimaryLabelColor");
            OnPlatform<string> regularFont = new OnPlatform<string>();
            regularFont.Platforms.Add(new On { Platform = new[] { "iOS" }, Value = "Roboto-Regular" });
            regularFont.Platforms.Add(new On { Platform = new[] { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" });
            regularFont.Platforms.Add(new On { Platform = new[] { "UWP" }, Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular" });
            lblleave.FontFamily = regularFont;
            Nodataicon.Children.Add(lblleave);
            attendance_request_list.Children.Add(Nodataicon);
            InsideStack.Children.Add(attendance_request_list);
            roundedView.Children.Add(InsideStack);
            stkAttReq.Children.Add(roundedView);
            this.Content = stkAttReq;
        }
    }
}
