/*
 * A Xamarin.Forms page, built entirely in code, that lists the signed-in employee's pending leave
 * requests for approval. Each time it appears it cancels the repeating leave-approve notification
 * and, when an API URL is set, loads the notification badge count. Tapping a row opens the
 * single-request approval page. Holding a row starts multi-selection, which shows Approve/Reject
 * buttons that carry the selection count. Those buttons send every selected request through
 * htmlHandler and then pop the page after a short delay.
 */
using ObveRia.Helpers;
using ObveRia.Helpers.DataBase;
using ObveRia.IService;
using ObveRia.Models;
using ObveRia.Pages.Home_Master_Detail_Pages.Dashborad;
using ObveRia.Pages.LeaveRequest;
using Plugin.LocalNotification;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMultiLeaveList : ContentPage
    {
        /// <summary>
        /// Replaced with a new collection on each successful GetRefreshLeave call; its count is
        /// what lblLeaveRequestCount shows.
        /// </summary>
        ObservableCollection<LeaveApproveModel> AllData = new ObservableCollection<LeaveApproveModel>();
        public frmMultiLeaveList()
        {
            InitializeComponent();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Stops the repeating leave-approve reminder each time this page is shown.
            IApplicationNotification.Current.CancelRepeating(NotificationServiceActions.Leave_Approve_Action);
            // The badge count is fetched only when an API URL is configured; otherwise the badge
            // keeps its current state, which starts hidden.
            if (!string.IsNullOrEmpty(htmlHandler.setAPIurl()))
            {
                decimal userID = Convert.ToDecimal(htmlHandler.GetEmpID());
                GetNotificationCount(userID);
            }
        }
        /// <summary>
        /// DataItem is the tapped row's bound model, which is handed on to the approval page.
        /// </summary>
        public async void LeaveApproveListItemTabbed(object sender , Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            LeaveApproveModel leaveApproveModel = (LeaveApproveModel)e.DataItem;

            await Navigation.PushAsync(new frmMultiLeaveApprove(leaveApproveModel));
        }
        private async void GetNotificationCount(decimal userID)
        {
            try
            {
                // OData query for active notifications in module 2100 addressed to this user,
                // newest first; only the number of rows returned is used.
                var notifictioncount = await APIServices.GetQueryTable<NotificationModel>("gettablenotificationLeavecount?$filter=(status eq true) and (moduleID eq 2100) and (userID3 eq "+userID+")&$orderby=notificationID desc");
                if (notifictioncount != null && notifictioncount.Count > 0)
                {
                    notiCount.IsVisible = true;
                    notiImg.Margin = new Thickness(0, 10, 20, 0);
                    // Caps the badge text. For example, 150 rows gives "99+ notifications" and
                    // widens the request label to 100, while 7 rows gives "7 notifications".
                    if (notifictioncount.Count > 99)
                    {
                        lblLeaveRequestText.WidthRequest = 100;
                        notiCount.Text = "99+ notifications";

                    }
                    else
                    {
                        notiCount.Text = notifictioncount.Count + " notifications";

                    }
                    notiCount.Margin = new Thickness(0);
                }
                else
                {
                    // With no notifications the badge is hidden and the bell's right margin
                    // shrinks from 20 to 10.
                    notiCount.IsVisible = false;
                    notiImg.Margin = new Thickness(0, 10, 10, 0);
                    notiCount.Margin = new Thickness(0);
                }
            }
            catch
            {

            }
        }

        private void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            htmlHandler.SettingsPage(Navigation);
        }

        /// <summary>
        /// Single-item approve: the button's CommandParameter carries the row model, and its
        /// comment text becomes the approver remarks. A non-null result refreshes the count, shows
        /// a confirmation and pops the page.
        /// </summary>
        private async void ApproveTapped(object sender, EventArgs e)
        {
            var userID = htmlHandler.GetEmpID();
            LeaveApproveModel model = (LeaveApproveModel)((Button)sender).CommandParameter;
            model.approverRemarks = model.commentsText;
            model.userID = Convert.ToInt32(userID);
            
            var IsLeaveApprove = await htmlHandler.LeaveApprove(model);

            if (IsLeaveApprove != null)
            {
                GetRefreshLeave();
                await App.Current.MainPage.DisplayAlert(AppResources.Done, AppResources.Approve, AppResources.Ok);
                await Navigation.PopAsync();
            }
        }
        /// <summary>
        /// Same flow as ApproveTapped, but through LeaveReject and with the reject message.
        /// </summary>
        private async void RejectTapped(object sender, EventArgs e)
        {
            var userID = htmlHandler.GetEmpID();
            LeaveApproveModel model = (LeaveApproveModel)((Button)sender).CommandParameter;
            model.approverRemarks = model.commentsText;
            model.userID = Convert.ToInt32(userID);

            var IsLeaveReject = await htmlHandler.LeaveReject(model);

            if (IsLeaveReject != null)
            {
                GetRefreshLeave();
                await App.Current.MainPage.DisplayAlert(AppResources.Done, AppResources.Reject, AppResources.Ok);
                await Navigation.PopAsync();
            }
        }

        private void Noti_Tabbed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Notification());
        }

        /// <summary>
        /// Keeps the button captions in step with the selection, e.g. three rows selected gives
        /// "Approve(3)" and "Reject(3)". With nothing selected the button bar and both header icons
        /// are hidden and the plain captions return.
        /// </summary>
        public void OnSelectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            int count = ListViewMultiLeaveApprove.SelectedItems.Count;
            if (count >= 1)
            {
                BtnApprove.Text = AppResources.Approve +"(" + count + ")";
                BtnReject.Text = AppResources.Reject + "(" + count + ")";
                StkApproveAndRejectButton.IsVisible = true;
                
            }
            else
            {
                StkApproveAndRejectButton.IsVisible = false;
                ImgSelectAll.IsVisible = false;
                ImgCancel.IsVisible = false;
                BtnApprove.Text = AppResources.Approve;
                BtnReject.Text = AppResources.Reject;
            }
        }
        /// <summary>
        /// Clearing the selection raises SelectionChanged, and those handlers then hide the buttons
        /// and icons.
        /// </summary>
        private void SelectionCancelTapped(object sender, EventArgs e)
        {
            ImgCancel.IsVisible = false;
            StkListViewMultiLeaveApprove.HeightRequest = 360;
            if (ListViewMultiLeaveApprove.SelectedItems.Count >0)
            {
                ListViewMultiLeaveApprove.SelectedItems.Clear();
            }
        }
        /// <summary>
        /// Adds every ItemsSource row that is not yet selected; the Contains check keeps a row from
        /// being added twice.
        /// </summary>
        private void SelectionAllTapped(object sender, EventArgs e)
        {
            ImgSelectAll.IsVisible = false; //select all hide 
            ImgCancel.IsVisible = true; // cancel show
            StkListViewMultiLeaveApprove.HeightRequest = 355;
            foreach (LeaveApproveModel item in ListViewMultiLeaveApprove.ItemsSource)
            {
                if(ListViewMultiLeaveApprove.SelectedItems.Contains(item) == false)
                ListViewMultiLeaveApprove.SelectedItems.Add(item);
            }
        }
        /// <summary>
        /// Bulk approve: each selected row gets remarks and the user ID, then is passed to
        /// LeaveApprove without awaiting. After 50 ms the continuation pops the page on the UI
        /// synchronization context captured here.
        /// </summary>
        private void SelectionApproved(object sender, EventArgs e)
        {
            var userID = htmlHandler.GetEmpID();
            foreach (LeaveApproveModel item in ListViewMultiLeaveApprove.SelectedItems)
            {
                item.approverRemarks = item.commentsText;
                item.userID = Convert.ToInt32(userID);
                 htmlHandler.LeaveApprove(item);
               

                
            }
            Task.Delay(50).ContinueWith(async t =>
            {
                
                await Navigation.PopAsync();
                
            }, TaskScheduler.FromCurrentSynchronizationContext());
     
        }
        /// <summary>
        /// Mirror of SelectionApproved that sends each selected row to LeaveReject.
        /// </summary>
        private void SelectionRejected(object sender, EventArgs e)
        {
            var userID = htmlHandler.GetEmpID();
            foreach (LeaveApproveModel item in ListViewMultiLeaveApprove.SelectedItems)
            {
                item.approverRemarks = item.commentsText;
                item.userID = Convert.ToInt32(userID);
                htmlHandler.LeaveReject(item);
                
            }
            Task.Delay(50).ContinueWith(async t =>
            {
                await Navigation.PopAsync();
               
            }, TaskScheduler.FromCurrentSynchronizationContext());

        }
        private async void GetRefreshLeave()
        {
            try
            {
              var  ID = htmlHandler.GetEmpID();
                // OData filter for requests still Pending whose approver is the current employee,
                // highest LeaveId first.
                string parameter = @"EmployeeApproveLeaveRequest?$filter=(Status eq 'Pending') and (ApprovedPersonId eq "+ Convert.ToDecimal(ID) + ")&$orderby=LeaveId desc";
                var AllAprrove = await APIServices.GetQueryTable<LeaveApproveModel>(parameter);
                if (AllAprrove != null)
                {

                    AllData = new ObservableCollection<LeaveApproveModel>(AllAprrove);

                    lblLeaveRequestCount.Text = Convert.ToString(AllData.Count);
                   
                   
                   
                }
                else
                {
                    // A null result is shown as a count of 0.
                    lblLeaveRequestCount.Text = "0";
                   
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Second SelectionChanged handler: the select-all icon shows once at least one row is
        /// selected, and it and the cancel icon hide when none are. The list container height is
        /// reset to 360 in both cases.
        /// </summary>
        private void SelectionLayoutChanged(object sender, EventArgs e)
        {
            int count = ListViewMultiLeaveApprove.SelectedItems.Count;
            if (count >= 1)
            {
                ImgSelectAll.IsVisible = true;
                StkListViewMultiLeaveApprove.HeightRequest = 360;
            }
            else
            {
                ImgSelectAll.IsVisible = false;
                ImgCancel.IsVisible = false;
                StkListViewMultiLeaveApprove.HeightRequest = 360;
            }
        }

        /// <summary>
        /// Builds the title bar (person and bell icons with the badge), the header (cancel, count,
        /// select-all), the approve/reject bar and the list view. It also assigns the fields the
        /// handlers use, which is why the constructor calls it first. The list selects by hold
        /// gesture in Multiple mode. Its HeightRequest is bound to the container's Height, so the
        /// 355/360 values set by the handlers resize the list.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Appearing += ContentPage_Appearing;

            // Navigation title bar
            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var titleTextStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            approveName = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = "Approves"
            };
            approveName.SetDynamicResource(Label.TextColorProperty, "PrimaryNavigationTitle");
            titleTextStack.Children.Add(approveName);
            titleView.Children.Add(titleTextStack);

            stkIcon = new StackLayout
            {
                Padding = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var personStack = new StackLayout { Padding = new Thickness(0, 0, 10, 0) };
            var personTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            personTap.Tapped += Person_Navigation_Tapped;
            personStack.GestureRecognizers.Add(personTap);
            personImg = new Image
            {
                HeightRequest = 23,
                Source = "person_navigation.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23
            };
            personStack.Children.Add(personImg);
            stkIcon.Children.Add(personStack);

            var notificationLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var notificationTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            notificationTap.Tapped += Noti_Tabbed;
            notificationLayout.GestureRecognizers.Add(notificationTap);
            notiImg = new Image
            {
                HeightRequest = 23,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23,
                Source = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS
                    ? ImageSource.FromFile("bell.png")
                    : null
            };
            notificationLayout.Children.Add(notiImg);
            notiCount = new ObveRia.Views.BadgeView { IsVisible = false };
            notiCount.SetDynamicResource(ObveRia.Views.BadgeView.BadgeColorProperty, "BadgeColor");
            notificationLayout.Children.Add(notiCount,
                Constraint.RelativeToView(notiImg, (parent, view) => view.X + 12),
                Constraint.RelativeToView(notiImg, (parent, view) => view.Y - 1));
            stkIcon.Children.Add(notificationLayout);
            titleView.Children.Add(stkIcon);
            NavigationPage.SetTitleView(this, titleView);

            // Page content
            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var topSpacer = new StackLayout { HeightRequest = 10 };
            topSpacer.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            contentLayout.Children.Add(topSpacer);

            var roundedView = new ObveRia.Controls.RoundedCornerView
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            roundedView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            roundedView.SetDynamicResource(ObveRia.Controls.RoundedCornerView.BorderColorProperty, "BorderColor");
            roundedView.SetValue(ObveRia.Controls.RoundedCornerView.CornerRadiusProperty, 30d);
            roundedView.SetValue(ObveRia.Controls.RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");
            roundedView.SetDynamicResource(ObveRia.Controls.RoundedCornerView.ShadowColorProperty, "ShadowColor");

            var listPanel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            listPanel.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var headerStack = new StackLayout
            {
                Padding = new Thickness(20),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            ImgCancel = new Image
            {
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                IsVisible = false,
                Source = "cross.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 15
            };
            var cancelTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            cancelTap.Tapped += SelectionCancelTapped;
            ImgCancel.GestureRecognizers.Add(cancelTap);
            headerStack.Children.Add(ImgCancel);

            var countStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            lblLeaveRequestCount = new Label
            {
                FontSize = 17,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            lblLeaveRequestCount.SetBinding(Label.TextProperty, "LblLaveRequestCount");
            lblLeaveRequestCount.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            countStack.Children.Add(lblLeaveRequestCount);
            lblLeaveRequestText = new Label
            {
                FontSize = 15,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "Leave Requested"
            };
            lblLeaveRequestText.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            countStack.Children.Add(lblLeaveRequestText);
            headerStack.Children.Add(countStack);

            ImgSelectAll = new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false,
                Source = "SelectionAllGray.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20
            };
            var selectAllTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            selectAllTap.Tapped += SelectionAllTapped;
            ImgSelectAll.GestureRecognizers.Add(selectAllTap);
            headerStack.Children.Add(ImgSelectAll);
            listPanel.Children.Add(headerStack);

            StkApproveAndRejectButton = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(10, 0),
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            StkApproveAndRejectButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            BtnApprove = new Telerik.XamarinForms.Input.RadButton
            {
                BorderWidth = 1,
                CornerRadius = 22,
                FontSize = 13,
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = true,
                Text = (string)new TranslateExtension { Text = "Approve" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            BtnApprove.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadButtonBackgroundWhiteColor");
            BtnApprove.SetDynamicResource(Button.BorderColorProperty, "RadApproveButtonGreenColor");
            BtnApprove.SetDynamicResource(Button.TextColorProperty, "LabelTextBlackColor");
            BtnApprove.Clicked += SelectionApproved;
            StkApproveAndRejectButton.Children.Add(BtnApprove);

            BtnReject = new Telerik.XamarinForms.Input.RadButton
            {
                BorderWidth = 1,
                CornerRadius = 22,
                FontSize = 13,
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = true,
                Text = (string)new TranslateExtension { Text = "Reject" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            BtnReject.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadButtonBackgroundWhiteColor");
            BtnReject.SetDynamicResource(Button.BorderColorProperty, "RadRejectButtonLightRedColor");
            BtnReject.SetDynamicResource(Button.TextColorProperty, "LabelTextBlackColor");
            BtnReject.Clicked += SelectionRejected;
            StkApproveAndRejectButton.Children.Add(BtnReject);
            listPanel.Children.Add(StkApproveAndRejectButton);

            StkListViewMultiLeaveApprove = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            ListViewMultiLeaveApprove = new Telerik.XamarinForms.DataControls.RadListView
            {
                IsItemSwipeEnabled = true,
                IsPullToRefreshEnabled = false,
                SelectionGesture = Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold,
                SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Multiple,
                SwipeOffset = new Thickness(0, 0, 210, 0)
            };
            ListViewMultiLeaveApprove.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListViewMultiLeaveApprove.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: StkListViewMultiLeaveApprove));
            ListViewMultiLeaveApprove.ItemTapped += LeaveApproveListItemTabbed;
            ListViewMultiLeaveApprove.SetBinding(Telerik.XamarinForms.DataControls.RadListView.ItemsSourceProperty, "MultiLeaveApproveSource");
            ListViewMultiLeaveApprove.SelectionChanged += OnSelectionChanged;
            ListViewMultiLeaveApprove.SelectionChanged += SelectionLayoutChanged;

            var selectedItemStyle = new Telerik.XamarinForms.DataControls.ListView.ListViewItemStyle();
            ((Xamarin.Forms.Internals.IDynamicResourceHandler)selectedItemStyle).SetDynamicResource(Telerik.XamarinForms.DataControls.ItemStyle.BackgroundColorProperty, "ListViewBackgroundLightGrayColor");
            ListViewMultiLeaveApprove.SelectedItemStyle = selectedItemStyle;

            var itemStyle = new Telerik.XamarinForms.DataControls.ListView.ListViewItemStyle();
            ((Xamarin.Forms.Internals.IDynamicResourceHandler)itemStyle).SetDynamicResource(Telerik.XamarinForms.DataControls.ItemStyle.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListViewMultiLeaveApprove.ItemStyle = itemStyle;

            ListViewMultiLeaveApprove.LayoutDefinition = new Telerik.XamarinForms.DataControls.ListView.ListViewLinearLayout
            {
                HorizontalItemSpacing = 0,
                Orientation = Telerik.XamarinForms.Common.Orientation.Vertical,
                VerticalItemSpacing = 1
            };

            ListViewMultiLeaveApprove.ItemTemplate = new DataTemplate(new ItemTemplateLoader { root = this }.LoadDataTemplate);
            ListViewMultiLeaveApprove.ItemSwipeContentTemplate = new DataTemplate(new SwipeTemplateLoader { root = this }.LoadDataTemplate);

            StkListViewMultiLeaveApprove.Children.Add(ListViewMultiLeaveApprove);
            listPanel.Children.Add(StkListViewMultiLeaveApprove);
            roundedView.Children.Add(listPanel);
            contentLayout.Children.Add(roundedView);
            Content = contentLayout;
        }
    }
}
