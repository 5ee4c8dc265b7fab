/*
 * Builds the notification page's view tree in code: a framed stack holding a hidden selection bar
 * (cancel, count, select-all), a hidden delete button, and an absolute-layout area where the list,
 * a no-data message and a loading spinner overlap. The list binds to view-model properties and
 * sends taps, holds and selection changes to the partial class's handlers.
 */
using FFImageLoading.Forms;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.ViewModels;
using System;
using System.Collections.Generic;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Notification
{
    public partial class frmNotification : ContentPage
    {
        #region :::::: Properties :::::

        private StackLayout IsEnableWholePage;
        private Frame MainFrame;
        private StackLayout StkNotificationSelection;
        private Image ImgCancel;
        private Label lblNotificationCount;
        private Image ImgSelectAll;
        private StackLayout StkDeleteButton;
        private Telerik.XamarinForms.Input.RadButton BtnDelete;
        private AbsoluteLayout notification_list;
        private RadListView ListViewNotification;
        private StackLayout NodataLabel;
        private ActivityIndicator BusyLoading;

        #endregion


        #region :::: Layout ::::

        /// <summary>
        /// The list's HeightRequest is bound to notification_list's Height, so it follows the
        /// container's height, and the no-data view and spinner are added after the list so they
        /// draw on top of it.
        /// </summary>
        private void InitializeComponent()
        {
            IsEnableWholePage = new StackLayout();
            MainFrame = new Frame();
            StackLayout notification_stack = new StackLayout();
            StkNotificationSelection = new StackLayout();
            ImgCancel = new Image();
            lblNotificationCount = new Label();
            ImgSelectAll = new Image();
            StkDeleteButton = new StackLayout();
            BtnDelete = new Telerik.XamarinForms.Input.RadButton();
            StackLayout notification_spacer = new StackLayout();
            notification_list = new AbsoluteLayout();
            AbsoluteLayout list_container = new AbsoluteLayout();
            ListViewNotification = new RadListView();
            StackLayout stk_nodata_view = new StackLayout();
            NodataLabel = new StackLayout();
            Label lblNoData = new Label();
            Image No_Data_Icon = new Image();
            BusyLoading = new ActivityIndicator();

            #region :::: All Labels And Image Binding ::::
            this.Title = (string)new TranslateExtension { Text = "TitleNotification" }.ProvideValue(null);
            this.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            MainFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            MainFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");
            notification_stack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            StkNotificationSelection.Padding = new Thickness(20, 30, 20, 10);
            StkNotificationSelection.IsVisible = false;
            StkNotificationSelection.Orientation = StackOrientation.Horizontal;
            StkNotificationSelection.VerticalOptions = LayoutOptions.StartAndExpand;
            ImgCancel.HeightRequest = 15;
            ImgCancel.HorizontalOptions = LayoutOptions.StartAndExpand;
            ImgCancel.Source = ImageSource.FromFile("cross.png");
            ImgCancel.VerticalOptions = LayoutOptions.CenterAndExpand;
            ImgCancel.WidthRequest = 15;
            TapGestureRecognizer CancelTap = new TapGestureRecognizer();
            CancelTap.NumberOfTapsRequired = 1;
            CancelTap.Tapped += SelectionCancelTapped;
            ImgCancel.GestureRecognizers.Add(CancelTap);
            StkNotificationSelection.Children.Add(ImgCancel);
            lblNotificationCount.FontSize = Convert.ToDouble(new FontSizeConverter().ConvertFromInvariantString("16"));
            lblNotificationCount.HorizontalOptions = LayoutOptions.CenterAndExpand;
            lblNotificationCount.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            StkNotificationSelection.Children.Add(lblNotificationCount);
            ImgSelectAll.HeightRequest = 20;
            ImgSelectAll.HorizontalOptions = LayoutOptions.EndAndExpand;
            ImgSelectAll.Source = ImageSource.FromFile("SelectionAllGray.png");
            ImgSelectAll.VerticalOptions = LayoutOptions.CenterAndExpand;
            ImgSelectAll.WidthRequest = 20;
            TapGestureRecognizer SelectionTap = new TapGestureRecognizer();
            SelectionTap.NumberOfTapsRequired = 1;
            SelectionTap.Tapped += SelectionAllTapped;
            ImgSelectAll.GestureRecognizers.Add(SelectionTap);
            StkNotificationSelection.Children.Add(ImgSelectAll);
            notification_stack.Children.Add(StkNotificationSelection);
            StkDeleteButton.Padding = new Thickness(0, 0, 0, 10);
            StkDeleteButton.HeightRequest = 44;
            StkDeleteButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            StkDeleteButton.IsVisible = false;
            StkDeleteButton.Orientation = StackOrientation.Horizontal;
            StkDeleteButton.VerticalOptions = LayoutOptions.StartAndExpand;
            BtnDelete.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            BtnDelete.SetDynamicResource(Button.BorderColorProperty, "RadButtonBorderRedColor");
            BtnDelete.BorderWidth = 1;
            BtnDelete.Clicked += BtnDelete_Clicked;
            BtnDelete.CornerRadius = 22;
            BtnDelete.FontSize = Convert.ToDouble(new FontSizeConverter().ConvertFromInvariantString("13"));
            BtnDelete.HeightRequest = 44;
            BtnDelete.HorizontalOptions = LayoutOptions.CenterAndExpand;
            BtnDelete.IsVisible = true;
            BtnDelete.Text = (string)new TranslateExtension { Text = "Delete" }.ProvideValue(null);
            BtnDelete.SetDynamicResource(Button.TextColorProperty, "PrimaryTextColor");
            BtnDelete.VerticalOptions = LayoutOptions.StartAndExpand;
            StkDeleteButton.Children.Add(BtnDelete);
            notification_stack.Children.Add(StkDeleteButton);
            #endregion

            notification_spacer.HeightRequest = 20;
            notification_stack.Children.Add(notification_spacer);

            notification_list.Padding = new Thickness(0, 25, 0, 0);
            AbsoluteLayout.SetLayoutBounds(notification_list, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(notification_list, AbsoluteLayoutFlags.All);
            notification_list.VerticalOptions = LayoutOptions.FillAndExpand;
            AbsoluteLayout.SetLayoutBounds(list_container, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(list_container, AbsoluteLayoutFlags.All);

            #region ::::::  Data Template for List View ::::::

            AbsoluteLayout.SetLayoutBounds(ListViewNotification, new Rectangle(0, 1, 1, -1));
            AbsoluteLayout.SetLayoutFlags(ListViewNotification, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.YProportional);
            ListViewNotification.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListViewNotification.SetBinding(RadListView.HeightRequestProperty, new Binding { Source = notification_list, Path = "Height" });
            ListViewNotification.SetBinding(RadListView.IsEnabledProperty, new Binding { Path = "IsEnabled" });
            ListViewNotification.IsItemSwipeEnabled = true;
            ListViewNotification.SetBinding(RadListView.IsLoadOnDemandEnabledProperty, new Binding { Path = "IsLoadOnDemand" });
            ListViewNotification.IsPullToRefreshEnabled = false;
            ListViewNotification.ItemTapped += NotificationItemTabbed;
            ListViewNotification.SetBinding(RadListView.ItemsSourceProperty, new Binding { Path = "NotificationSource" });
            ListViewNotification.LoadOnDemandBufferItemsCount = 10;
            ListViewNotification.LoadOnDemandMode = Telerik.XamarinForms.Common.LoadOnDemandMode.Automatic;
            ListViewNotification.SelectionChanged += OnSelectionChanged;
            ListViewNotification.SelectionGesture = Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold;
            ListViewNotification.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Multiple;
            ListViewNotification.SwipeOffset = new Thickness(0, 0, 100, 0);
            ListViewNotification.SwipeThreshold = 00;
            var layout = new ListViewLinearLayout() { HorizontalItemSpacing = 0, Orientation = Telerik.XamarinForms.Common.Orientation.Vertical, VerticalItemSpacing = 1 };
            ListViewNotification.LayoutDefinition = layout;
            ListViewItemStyle _itemStyle = new ListViewItemStyle();
            ((Xamarin.Forms.Internals.IDynamicResourceHandler)_itemStyle).SetDynamicResource(ItemStyle.BackgroundColorProperty, "ListViewSelectionColor");
            ListViewNotification.SelectedItemStyle = _itemStyle;

            ListViewNotification.ItemTemplate = new DataTemplate(CreateNotificationItemCell);
            ListViewNotification.ItemSwipeContentTemplate = new DataTemplate(CreateSideButtonContent);

            #endregion

            list_container.Children.Add(ListViewNotification);

            #region ::: No Data View :::

            AbsoluteLayout.SetLayoutBounds(stk_nodata_view, new Rectangle(0.5, 0.5, 300, 300));
            AbsoluteLayout.SetLayoutFlags(stk_nodata_view, AbsoluteLayoutFlags.PositionProportional);
            stk_nodata_view.HorizontalOptions = LayoutOptions.FillAndExpand;
            stk_nodata_view.SetBinding(StackLayout.IsVisibleProperty, "LblNoRecordVisible");
            stk_nodata_view.Orientation = StackOrientation.Vertical;
            stk_nodata_view.VerticalOptions = LayoutOptions.FillAndExpand;

            No_Data_Icon.HeightRequest = 100;
            No_Data_Icon.HorizontalOptions = LayoutOptions.Center;
            No_Data_Icon.IsVisible = true;
            No_Data_Icon.Source = ImageSource.FromFile("NoDataIcon.png");
            No_Data_Icon.VerticalOptions = LayoutOptions.Center;
            No_Data_Icon.WidthRequest = 150;
            stk_nodata_view.Children.Add(No_Data_Icon);

            NodataLabel.Margin = new Thickness(0, 20, 0, 0);
            NodataLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            NodataLabel.Orientation = StackOrientation.Horizontal;

            lblNoData.FontSize = Convert.ToDouble(new FontSizeConverter().ConvertFromInvariantString("17"));
            lblNoData.IsVisible = true;
            lblNoData.Text = (string)new TranslateExtension { Text = "There is no notification..." }.ProvideValue(null);
            lblNoData.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            lblNoData.FontFamily = (string)new OnPlatform<string>
            {
                Platforms =
                {
                    new On { Platform = new List<string> { Device.iOS }, Value = "Roboto-Regular" },
                    new On { Platform = new List<string> { Device.Android }, Value = "Roboto-Regular.ttf#Roboto-Regular" },
                },
            };
            NodataLabel.Children.Add(lblNoData);
            stk_nodata_view.Children.Add(NodataLabel);
            list_container.Children.Add(stk_nodata_view);

            #endregion

            AbsoluteLayout.SetLayoutBounds(BusyLoading, new Rectangle(0.5, 0, 50, 50));
            AbsoluteLayout.SetLayoutFlags(BusyLoading, AbsoluteLayoutFlags.PositionProportional);
            BusyLoading.SetBinding(ActivityIndicator.IsRunningProperty, new Binding { Mode = BindingMode.TwoWay, Path = "BusyLoading" });
            BusyLoading.SetDynamicResource(ActivityIndicator.ColorProperty, "IndicatorBlueColor");
            list_container.Children.Add(BusyLoading);

            notification_list.Children.Add(list_container);
            notification_stack.Children.Add(notification_list);
            MainFrame.Content = notification_stack;
            IsEnableWholePage.Children.Add(MainFrame);
            Content = IsEnableWholePage;
        }

        #endregion

    }
}
