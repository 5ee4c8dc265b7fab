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

        /// <summary>
        /// One page model instance per page; the template, selection handlers and delete all read
        /// and change its ListOfNotificationModels, so replacing it would split them.
        /// </summary>
        NotificationPageModel Model = new NotificationPageModel();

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

        #region :::::::::: Public Method's ::::::::::

        public frmNotification()
        {
            InitializeComponent();
        }

        #endregion

        #region :::: Layout ::::

        /// <summary>
        /// Builds the whole visual tree in code; the list, no-data view and busy indicator share
        /// one AbsoluteLayout so the empty message and spinner overlay the list.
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
            this.Title = (string)((IMarkupExtension)new TranslateExtension { Text = "TitleNotification" }).ProvideValue(null);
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
            BtnDelete.Clicked += BtnSelectionDelete;
            BtnDelete.CornerRadius = 22;
            BtnDelete.FontSize = Convert.ToDouble(new FontSizeConverter().ConvertFromInvariantString("13"));
            BtnDelete.HeightRequest = 44;
            BtnDelete.HorizontalOptions = LayoutOptions.CenterAndExpand;
            BtnDelete.IsVisible = true;
            BtnDelete.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Delete" }).ProvideValue(null);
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

            var cellTemplate = new DataTemplate(() =>
            {
                var grid = new AbsoluteLayout
                {
                    Padding = new Thickness(0, 25, 0, 0),
                };

                var mainLayout = new AbsoluteLayout();
                mainLayout.Children.Add(grid);
                AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

                var notifiyContent = new StackLayout
                {
                    Padding = new Thickness(0, 0, 17, 0),
                    BackgroundColor = Color.White,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand

                };

                var NotifyInfoView = new StackLayout
                {
                    Padding = new Thickness(20, 0, 20, 10),
                    MinimumHeightRequest = 80.0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Add listitems category icon
                var image = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    DownsampleHeight = 40,
                    DownsampleWidth = 40,
                    Source = ImageSource.FromFile(""),
                    Aspect = Aspect.AspectFit
                };
                NotifyInfoView.Children.Add(image);

                // Add listitems title in label

                if (Model.ListOfNotificationModels.Count > 0)
                {
                    Xamarin.Forms.Label NotificationDescription = new Xamarin.Forms.Label
                    {
                        FontSize = Convert.ToDouble(new FontSizeConverter().ConvertFromInvariantString("15")),
                        FontFamily = (string)new OnPlatform<string>
                        {
                            Platforms =
                        {
                            new On { Platform = new List<string> { Device.iOS }, Value = JaltaBex_FontFamily.LatoRegularRegular },
                            new On { Platform = new List<string> { Device.Android }, Value = JaltaBex_FontFamily.LatoRegularRegular },
                        },
                        },
                    };
                    NotificationDescription.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "PrimaryTextColor");
                    NotifyInfoView.Children.Add(NotificationDescription);
                }
                notifiyContent.Children.Add(NotifyInfoView);
                var DateTimeView = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                notifiyContent.Children.Add(DateTimeView);
                grid.Children.Add(notifiyContent);

                // Add listitems Bottom Padding
                var itemBottomPadding = new AbsoluteLayout
                {
                    Padding = 0,
                    HeightRequest = 15
                };
                grid.Children.Add(itemBottomPadding);
                return mainLayout;
            });
            ListViewNotification.ItemTemplate = cellTemplate;

            var SwipeTemplate = new DataTemplate(() =>
            {
                var grid = new StackLayout
                {
                    Padding = (Thickness)new OnPlatform<Thickness>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { Device.iOS }, Value = new Thickness(0, 0, 0, 10) },
                            new On { Platform = new List<string> { Device.Android }, Value = new Thickness(0, 0, 0, 10) },
                        },
                    },
                    HeightRequest = 44,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsVisible = false,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };


                var deleteLabel = new Button
                {
                    BorderWidth = 2,
                    CornerRadius = 22,
                    FontSize = Convert.ToDouble(new FontSizeConverter().ConvertFromInvariantString("13")),
                    HeightRequest = 44,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    IsVisible = true,
                    Text = AppResource.Delete,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                deleteLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                deleteLabel.SetDynamicResource(Button.BorderColorProperty, "RadButtonBorderRedColor");
                deleteLabel.SetDynamicResource(Button.TextColorProperty, "PrimaryTextColor");
                grid.Children.Add(deleteLabel);

                return grid;
            });
            ListViewNotification.ItemSwipeContentTemplate = SwipeTemplate;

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
            lblNoData.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "There is no notification..." }).ProvideValue(null);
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

        #region ::::: ToolBar Item Click Event :::::

        #region ::::: Cancel Selection :::::
        /// <summary>
        /// Leaves selection mode: swipe comes back and every item shows its disclose button again,
        /// and clearing AppVariable.ClickCount stops OnSelectionChanged from toggling the toolbar.
        /// </summary>
        private void SelectionCancelTapped(object sender, EventArgs e)
        {
            ListViewNotification.IsItemSwipeEnabled = true;
            Model.ListOfNotificationModels.ForEach(o => o.IsDiscloseButtonVisible = true);
            AppVariable.ClickCount = false;
            StkNotificationSelection.IsVisible = false;
            StkDeleteButton.IsVisible = false;
            // -1 removes the explicit height so the frame sizes to its content again after
            // selection mode set it to 70.
            MainFrame.HeightRequest = -1;
        }
        #endregion

        #region :::::: Select All Items :::::
        /// <summary>
        /// Swipe is turned off while all items are selected so a swipe gesture cannot start on a
        /// selected row.
        /// </summary>
        private void SelectionAllTapped(object sender, EventArgs e)
        {
            ListViewNotification.IsItemSwipeEnabled = false;
            Model.ListOfNotificationModels.ForEach(o => o.IsDiscloseButtonVisible = false);
            // Cleared first so items already selected are not added a second time.
            ListViewNotification.SelectedItems.Clear();
            foreach (var item in this.Model.ListOfNotificationModels)
            {
                ListViewNotification.SelectedItems.Add(item);
            }
            MainFrame.HeightRequest = 70;
            ImgCancel.Source = ImageSource.FromFile("cross.png");
            ImgSelectAll.Source = ImageSource.FromFile("SelectionAllGreen.png");
            // With an empty list nothing gets selected, so the delete button is shown disabled
            // rather than hidden.
            if (ListViewNotification.SelectedItems.Count > 0)
            {
                BtnDelete.IsEnabled = true;
                BtnDelete.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                BtnDelete.SetDynamicResource(Button.BorderColorProperty, "RadButtonBorderRedColor");
                BtnDelete.SetDynamicResource(Button.TextColorProperty, "PrimaryTextColor");
            }
            else
            {
                BtnDelete.IsEnabled = false;
                BtnDelete.SetDynamicResource(VisualElement.BackgroundColorProperty, "UnselectButtonColor");
                BtnDelete.BorderColor = new Color(255, 255, 255, 60);
                BtnDelete.TextColor = new Color(255, 255, 255, 60);
            }
            StkDeleteButton.IsVisible = true;
        }
        #endregion

        #region :::::: Delete Selected Items :::::
        /// <summary>
        /// Order matters: the last-check stamp is written before items are removed, the page is
        /// disabled while the alert is open, and navigation happens only after the alert is
        /// dismissed.
        /// </summary>
        private async void BtnSelectionDelete(object sender, EventArgs e)
        {
            // Empty or all-zero timestamps are replaced with the current time before the check is
            // sent.
            if (string.IsNullOrEmpty(Model.userInfo.strLastChatCheck) || Model.userInfo.strLastChatCheck == "0000-00-00 00:00:00" || Model.userInfo.strLastChatCheck == "0000/00/00 00:00:00")
            {
                // The culture decides the date text format stored in strLastChatCheck.
                var culture = new System.Globalization.CultureInfo("hi-IN");
                Model.userInfo.strLastChatCheck = DateTime.Now.ToString(culture);
            }
            Model.UpdateLastNotificationCheck();

            // Selected items are copied first because removing from the source collection changes
            // SelectedItems while it would be enumerated.
            List<Models.NotificationListModel> lstSelectedItems = new List<Models.NotificationListModel>();

            foreach (object item in ListViewNotification.SelectedItems)
            {
                // The "as" cast adds null for any item that is not a NotificationListModel; Remove
                // then simply finds nothing for it.
                lstSelectedItems.Add((item as Models.NotificationListModel));
            }

            foreach (var item in lstSelectedItems)
            {
                Model.ListOfNotificationModels.Remove(item);
            }

            string messagelable = AppResource.Success;
            string message = AppResource.NotificationDeleted;
            string buttonlabel = AppResource.Ok;
            AppVariable.MessageNotification = AppResource.NotificationCleared;
            StkDeleteButton.IsVisible = false;
            StkNotificationSelection.IsVisible = false;
            AppVariable.ClickCount = false;
            MainFrame.HeightRequest = -1;
            // Blocks taps on the page while the alert is awaited so a second delete cannot start.
            IsEnableWholePage.IsEnabled = false;
            await this.DisplayAlert(messagelable, message, buttonlabel);
            IsEnableWholePage.IsEnabled = true;
            await Model.AutoNavigationPopPage(1);

        }
        #endregion

        #endregion

        #region :::::: List View Actions :::::::

        #region ::::: On Selection Long press :::::
        /// <summary>
        /// Only acts while AppVariable.ClickCount is set, so selection changes made outside
        /// selection mode leave the toolbar untouched.
        /// </summary>
        private void OnSelectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (AppVariable.ClickCount)
            {
                // A partial selection shows the toolbar; a selection equal to the full list falls
                // to the "all selected" branch and turns the select-all icon green.
                if (this.Model.ListOfNotificationModels != null && this.ListViewNotification.SelectedItems.Count != this.Model.ListOfNotificationModels.Count)
                {
                    if (this.ListViewNotification.SelectedItems.Count > 0 && this.ListViewNotification.SelectedItems.Count <= this.Model.ListOfNotificationModels.Count)
                    {
                        this.StkDeleteButton.IsVisible = true;
                        this.StkNotificationSelection.IsVisible = true;
                        this.MainFrame.HeightRequest = 70;
                    }
                    else
                    {
                        this.ImgCancel.Source = ImageSource.FromFile("cross.png");
                        this.ImgSelectAll.Source = ImageSource.FromFile("SelectionAllGray.png");
                        this.StkDeleteButton.IsVisible = false;
                        this.StkNotificationSelection.IsVisible = false;
                        AppVariable.ClickCount = false;
                        this.MainFrame.HeightRequest = -1;
                    }
                }
                else
                {
                    this.ImgCancel.Source = ImageSource.FromFile("cross.png");
                    this.ImgSelectAll.Source = ImageSource.FromFile("SelectionAllGreen.png");
                    if (this.ListViewNotification.SelectedItems.Count > 0)
                    {
                        this.BtnDelete.IsEnabled = true;
                        this.BtnDelete.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                        this.BtnDelete.SetDynamicResource(Button.BorderColorProperty, "RadButtonBorderRedColor");
                        this.BtnDelete.SetDynamicResource(Button.TextColorProperty, "PrimaryTextColor");
                    }
                    else
                    {
                        this.BtnDelete.IsEnabled = false;
                        this.BtnDelete.SetDynamicResource(VisualElement.BackgroundColorProperty, "UnselectButtonColor");
                        this.BtnDelete.BorderColor = new Color(255, 255, 255, 60);
                        this.BtnDelete.TextColor = new Color(255, 255, 255, 60);
                    }
                }
            }
        }
        #endregion
        #region ::::: select Selected Item :::::
        /// <summary>
        /// A tap on an item whose disclose button is hidden (selection mode) deselects it instead
        /// of opening it, then applies the same toolbar rules as OnSelectionChanged.
        /// </summary>
        public void NotificationItemTabbed(object sender, ItemTapEventArgs e)
        {
            var Item = (ObveRia.Models.NotificationListModel)e.Item;
            if (!Item.IsDiscloseButtonVisible)
            {
                this.ListViewNotification.SelectedItems.Remove(Item);
                // When ClickCount is off this falls to the "all selected" branch, so the icons are
                // updated even outside selection mode.
                if (AppVariable.ClickCount && this.Model.ListOfNotificationModels != null && this.ListViewNotification.SelectedItems.Count != this.Model.ListOfNotificationModels.Count)
                {
                    if (this.ListViewNotification.SelectedItems.Count > 0 && this.ListViewNotification.SelectedItems.Count <= this.Model.ListOfNotificationModels.Count)
                    {
                        this.StkDeleteButton.IsVisible = true;
                        this.StkNotificationSelection.IsVisible = true;
                        this.MainFrame.HeightRequest = 70;
                    }
                    else
                    {
                        this.ImgCancel.Source = ImageSource.FromFile("cross.png");
                        this.ImgSelectAll.Source = ImageSource.FromFile("SelectionAllGray.png");
                        this.StkDeleteButton.IsVisible = false;
                        this.StkNotificationSelection.IsVisible = false;
                        AppVariable.ClickCount = false;
                        this.MainFrame.HeightRequest = -1;
                    }
                }
                else
                {
                    this.ImgCancel.Source = ImageSource.FromFile("cross.png");
                    this.ImgSelectAll.Source = ImageSource.FromFile("SelectionAllGreen.png");
                    if (this.ListViewNotification.SelectedItems.Count > 0)
                    {
                        this.BtnDelete.IsEnabled = true;
                        this.BtnDelete.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                        this.BtnDelete.SetDynamicResource(Button.BorderColorProperty, "RadButtonBorderRedColor");
                        this.BtnDelete.SetDynamicResource(Button.TextColorProperty, "PrimaryTextColor");
                    }
                    else
                    {
                        this.BtnDelete.IsEnabled = false;
                        this.BtnDelete.SetDynamicResource(VisualElement.BackgroundColorProperty, "UnselectButtonColor");
                        this.BtnDelete.BorderColor = new Color(255, 255, 255, 60);
                        this.BtnDelete.TextColor = new Color(255, 255, 255, 60);
                    }
                }
            }
        }
        #endregion

        #endregion

        #region :::: On Back Button Pressed ::::

        /// <summary>
        /// Lets the model react first, then keeps the default back behaviour by returning the base
        /// result.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Model.backButtonPressed();
            return base.OnBackButtonPressed();
        }

        #endregion


    }
}
