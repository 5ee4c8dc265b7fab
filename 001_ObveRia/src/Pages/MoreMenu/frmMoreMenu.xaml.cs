/*
 * Builds a settings-style "more" page entirely in code: a header with the user's photo, department
 * and id, a theme button and a notification bell, then a grouped menu list with a floating chat
 * button and a modal popup holding a web view. InitializeComponent creates every control once and
 * stores most of them in fields, so later handlers can change them. Each time the page appears,
 * GetCount refreshes the header from App.Current.Properties according to the current role.
 * MenuList, when its device condition holds, installs a fresh MVMMoreMenu as BindingContext, which
 * fills the list through its "_ApplicationMenuList" binding. Taps on the photo, bell, theme
 * button, chat button and list items each route to a page or popup.
 */
using ObveRia.Converters;
using ObveRia.Custom;
using ObveRia.Helpers;
using ObveRia.Pages.Auth;
using ObveRia.Pages.ChatBotNotifications;
using ObveRia.Pages.DashBoard;
using ObveRia.Pages.EmployeeSelfService.MyProfile;
using ObveRia.ViewModels;
using ImageCircle.Forms.Plugin.Abstractions;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ObveRia.Views;
using Telerik.XamarinForms.Primitives;

namespace ObveRia.Pages.MoreMenu
{
    public partial class frmMoreMenu : ContentPage
    {      
        /// <summary>
        /// Root of the whole page; the chat web view binds its height and width to this layout, so
        /// the popup sizes itself to the page content.
        /// </summary>
        StackLayout mainStk;
        Xamarin.Forms.Image TopNavBackground;
        StackLayout stkImg;
        CircleImage imgLoginUserPhoto;
        StackLayout stkLbl;
        Xamarin.Forms.Label lblDesignation;
        Xamarin.Forms.Label lblUserName;
        StackLayout stkIcon;
        Xamarin.Forms.ImageButton switchTheme;
        Xamarin.Forms.Image notiImg;
        ObveRia.Views.BadgeView notiCount;
        StackLayout moreMenuList;
        AbsoluteLayout more_menuList;
        Xamarin.Forms.ListView ListViewMenu;
        /// <summary>
        /// IOSChat is the chat button that gets added to the layout first. Its click goes to
        /// ShowPopup. AndroidChat carries the RadPopup through RadPopup.PopupProperty. Both start
        /// hidden.
        /// </summary>
        Xamarin.Forms.ImageButton IOSChat;
        Xamarin.Forms.ImageButton AndroidChat;
        RadPopup popup;
        Xamarin.Forms.WebView chatWebView;

        public frmMoreMenu()
        {
            InitializeComponent();
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// The ItemsSource binding is set here before any BindingContext exists, so the list stays
        /// empty until MenuList supplies MVMMoreMenu. The chat web view and the close button share
        /// grid row 0, so the button is drawn over the top-right of the web view.
        /// </summary>
        private void InitializeComponent()
        {
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            this.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            Shell.SetNavBarIsVisible(this, false);
            Resources.Add("dynamicResourceConverter", new DynamicResourceConverter());

            mainStk = new StackLayout();

            // Header with background image, user details and icons
            var headerStk = new StackLayout { HeightRequest = 180 };
            var headerLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            TopNavBackground = new Xamarin.Forms.Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = "moreMenuBackground.png"
            };
            headerLayout.Children.Add(TopNavBackground);

            var headerContentStk = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(headerContentStk, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(headerContentStk, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.HeightProportional);

            var headerRowStk = new StackLayout
            {
                Padding = new Thickness(0, 25, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            stkImg = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            imgLoginUserPhoto = new CircleImage
            {
                BorderThickness = 0,
                HeightRequest = 57,
                WidthRequest = 57,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = "maleDefault"
            };
            imgLoginUserPhoto.SetDynamicResource(CircleImage.BorderColorProperty, "CircelImageBorderGrayColor");
            var photoTap = new TapGestureRecognizer();
            photoTap.Tapped += Profile;
            imgLoginUserPhoto.GestureRecognizers.Add(photoTap);
            stkImg.Children.Add(imgLoginUserPhoto);
            headerRowStk.Children.Add(stkImg);

            stkLbl = new StackLayout
            {
                Padding = new Thickness(0, 2, 0, 0),
                Orientation = StackOrientation.Vertical
            };
            lblDesignation = new Xamarin.Forms.Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label))
            };
            lblDesignation.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "LabelTextWhiteColor");
            stkLbl.Children.Add(lblDesignation);
            lblUserName = new Xamarin.Forms.Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Xamarin.Forms.Label))
            };
            lblUserName.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "LabelTextWhiteColor");
            stkLbl.Children.Add(lblUserName);
            headerRowStk.Children.Add(stkLbl);

            stkIcon = new StackLayout
            {
                Padding = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            switchTheme = new Xamarin.Forms.ImageButton
            {
                Margin = new Thickness(0, 3, 15, 0),
                HeightRequest = 30,
                WidthRequest = 30,
                Source = "logout.png"
            };
            switchTheme.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "TransparentColor");
            switchTheme.Clicked += switchTheme_Clicked;
            stkIcon.Children.Add(switchTheme);

            var notiLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var notiTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            notiTap.Tapped += OnTapGestureRecognizerTapped;
            notiLayout.GestureRecognizers.Add(notiTap);
            notiImg = new Xamarin.Forms.Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = "bell.png"
            };
            notiLayout.Children.Add(notiImg);
            notiCount = new ObveRia.Views.BadgeView { IsVisible = false };
            notiCount.SetDynamicResource(ObveRia.Views.BadgeView.BadgeColorProperty, "BadgeColor");
            notiLayout.Children.Add(notiCount,
                Constraint.RelativeToView(notiImg, (parent, view) => view.X + 15),
                Constraint.RelativeToView(notiImg, (parent, view) => view.Y - 5));
            stkIcon.Children.Add(notiLayout);
            headerRowStk.Children.Add(stkIcon);

            headerContentStk.Children.Add(headerRowStk);
            headerLayout.Children.Add(headerContentStk);
            headerStk.Children.Add(headerLayout);
            mainStk.Children.Add(headerStk);

            // Menu list area
            moreMenuList = new StackLayout
            {
                Margin = new Thickness(0, -5, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            moreMenuList.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            more_menuList = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(more_menuList, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(more_menuList, AbsoluteLayoutFlags.All);
            more_menuList.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            ListViewMenu = new Xamarin.Forms.ListView
            {
                GroupDisplayBinding = new Binding("GroupMenuName"),
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate),
                ItemTemplate = new DataTemplate(LoadMenuItemTemplate)
            };
            AbsoluteLayout.SetLayoutBounds(ListViewMenu, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ListViewMenu, AbsoluteLayoutFlags.All);
            ListViewMenu.ItemSelected += ListViewMenu_ItemSelected;
            ListViewMenu.SetBinding(Xamarin.Forms.ListView.ItemsSourceProperty, "_ApplicationMenuList");
            ListViewMenu.SetDynamicResource(Xamarin.Forms.ListView.SeparatorColorProperty, "SecondaryBackgroundColor");
            more_menuList.Children.Add(ListViewMenu);

            IOSChat = new Xamarin.Forms.ImageButton
            {
                IsVisible = false,
                Margin = new Thickness(0, 5, 10, 5),
                BackgroundColor = Color.Transparent,
                HeightRequest = 85,
                WidthRequest = 85,
                Source = "chaticon.png"
            };
            AbsoluteLayout.SetLayoutBounds(IOSChat, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(IOSChat, AbsoluteLayoutFlags.PositionProportional);
            IOSChat.Clicked += ShowPopup;
            more_menuList.Children.Add(IOSChat);

            AndroidChat = new Xamarin.Forms.ImageButton
            {
                IsVisible = false,
                Margin = new Thickness(0, 5, 10, 5),
                BackgroundColor = Color.Transparent,
                HeightRequest = 85,
                WidthRequest = 85,
                Source = "chaticon.png"
            };
            AbsoluteLayout.SetLayoutBounds(AndroidChat, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(AndroidChat, AbsoluteLayoutFlags.PositionProportional);
            AndroidChat.Clicked += ShowAndroidPopup;

            // Chatbot popup
            popup = new RadPopup
            {
                IsModal = true,
                Placement = PlacementMode.Center,
                OutsideBackgroundColor = Color.FromHex("#6F000000")
            };
            var popupBorder = new RadBorder
            {
                Padding = 10,
                CornerRadius = new Thickness(8),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            popupBorder.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            popupBorder.SetDynamicResource(RadBorder.BorderColorProperty, "FrameBorderColor");

            var popupGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            chatWebView = new Xamarin.Forms.WebView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(chatWebView, 0);
            chatWebView.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            chatWebView.SetBinding(Xamarin.Forms.VisualElement.HeightRequestProperty, new Binding("Height", source: mainStk));
            chatWebView.SetBinding(Xamarin.Forms.VisualElement.WidthRequestProperty, new Binding("Width", source: mainStk));
            popupGrid.Children.Add(chatWebView);

            var btnClosePopup = new Xamarin.Forms.ImageButton
            {
                Margin = new Thickness(0, 20, 10, 0),
                HeightRequest = 35,
                WidthRequest = 35,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = "BackButton.png"
            };
            btnClosePopup.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "FrameBackgroundWhiteColor");
            Grid.SetRow(btnClosePopup, 0);
            btnClosePopup.Clicked += ClosePopup;
            popupGrid.Children.Add(btnClosePopup);

            popupBorder.Content = popupGrid;
            popup.Content = popupBorder;
            AndroidChat.SetValue(RadPopup.PopupProperty, popup);
            more_menuList.Children.Add(AndroidChat);

            moreMenuList.Children.Add(more_menuList);
            mainStk.Children.Add(moreMenuList);

            Content = mainStk;
        }

        /// <summary>
        /// Runs on every appearance, not only the first one, so header details changed while away
        /// show when the user comes back.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            GetCount();

            // The menu view model is rebuilt only when checkforthous is 0 and id is not the fixed
            // identifier; otherwise any existing BindingContext is kept unchanged.
            if(PointOfSales.Device.RunTimeDevice.checkforthous == 0 &&( PointOfSales.Device.RunTimeDevice.id != "5d20cc38-b3b6-4ebc-8230-0f7226b2778d"))
                MenuList();
        }        

        /// <summary>
        /// Replaced with a new instance on every MenuList call, so menu state is not carried over
        /// between appearances.
        /// </summary>
        MVMMoreMenu _moreMenu;
        private void MenuList()
        {
            _moreMenu = new MVMMoreMenu();
            this.BindingContext = _moreMenu;
            // Sets the binding again because ListViewMenu_ItemSelected can assign ItemsSource
            // directly, and a direct assignment replaces the binding.
            ListViewMenu.SetBinding(Xamarin.Forms.ListView.ItemsSourceProperty, "_ApplicationMenuList");

            // Keeps the icon in step with switchTheme_Clicked: "sun.png" while the theme is dark,
            // "logout.png" otherwise.
            switchTheme.Source = (ApplicationHelper.baseTheme == Theme.Dark) ? "sun.png" : "logout.png";

            // The flag is checked without regard to platform: when it is true, IOSChat is shown
            // and AndroidChat stays hidden; when it is false, both keep their current visibility.
            if (CGlobalVariables.is_interactive)
            {
                IOSChat.IsVisible = true;
                AndroidChat.IsVisible = false;
            }
        }       

        /// <summary>
        /// Same routing as the "My Details" menu entry: employees open their profile on the
        /// app-level navigation stack, and every other role gets frmMyAccount_V2 on this page's
        /// stack.
        /// </summary>
        public void Profile(object sender, EventArgs e)
        {
            if(ApplicationHelper.role == RoleType.Employee)
            {
                myProfileClick();
            }
            else
            {
                Navigation.PushAsync(new frmMyAccount_V2());
            }
        }

        /// <summary>
        /// Fills the header photo and labels, not a count. In each role branch a missing key gives
        /// the "maleDefault" image, the value "noimage" gives a fixed placeholder under
        /// getUserDetailsCTAURL, and any other value becomes a URL. Example: an EmployeeImage of
        /// "a1.png" yields PushnotificationUserApi + "Images/a1.png". Manager images instead get
        /// ".jpg" appended under GetUsersDataUrlMaleEmp.
        /// </summary>
        public void GetCount()
        {
            if(ApplicationHelper.role == RoleType.Manager)
            {
                imgLoginUserPhoto.Source = (PointOfSalesHelpers.App.Current.Properties.ContainsKey("ManagerImage")) ?
                (string)PointOfSalesHelpers.App.Current.Properties["ManagerImage"] == "noimage" ? CGlobalVariables.getUserDetailsCTAURL + "Images/20200720110401116.png" :
                 CGlobalVariables.GetUsersDataUrlMaleEmp + (string)PointOfSalesHelpers.App.Current.Properties["ManagerImage"] + ".jpg" : "maleDefault";
            }
            else if(ApplicationHelper.role == RoleType.Employee)
            {
                // For employees, EmployeeImage is used while SwitchProfile.Instance is null;
                // otherwise SupervisorImage is used.
                imgLoginUserPhoto.Source = SwitchProfile.Instance == null ? PointOfSalesHelpers.App.Current.Properties.ContainsKey("EmployeeImage") ?
                (string)PointOfSalesHelpers.App.Current.Properties["EmployeeImage"] == "noimage" ? CGlobalVariables.getUserDetailsCTAURL + "Images/20200720110401116.png" :
                CGlobalVariables.PushnotificationUserApi + "Images/" + (string)PointOfSalesHelpers.App.Current.Properties["EmployeeImage"] : "maleDefault" : 
                PointOfSalesHelpers.App.Current.Properties.ContainsKey("SupervisorImage")?
                (string)PointOfSalesHelpers.App.Current.Properties["SupervisorImage"] == "noimage" ? CGlobalVariables.getUserDetailsCTAURL + "Images/20200720110401116.png" :
                CGlobalVariables.PushnotificationUserApi + "Images/" + (string)PointOfSalesHelpers.App.Current.Properties["SupervisorImage"] : "maleDefault";

                if (PointOfSalesHelpers.App.Current.Properties.ContainsKey("Empid"))
                    lblUserName.Text = (string)PointOfSalesHelpers.App.Current.Properties["Empid"];
            }
            else
            {
                imgLoginUserPhoto.Source = (PointOfSalesHelpers.App.Current.Properties.ContainsKey("Image")) ?
                (string)PointOfSalesHelpers.App.Current.Properties["Image"] == "noimage" ? CGlobalVariables.getUserDetailsCTAURL + "Images/20200720110401116.png" :
                 CGlobalVariables.PushnotificationUserApi + "Images/" + (string)PointOfSalesHelpers.App.Current.Properties["Image"] : "maleDefault";
            }

            // When the key is missing, the label is set to null, which clears any text left from
            // an earlier appearance.
            lblDesignation.Text = PointOfSalesHelpers.App.Current.Properties.ContainsKey("Department") ? (string)PointOfSalesHelpers.App.Current.Properties["Department"] : null;
            lblUserName.Text = PointOfSalesHelpers.App.Current.Properties.ContainsKey("Empid") ? (string)PointOfSalesHelpers.App.Current.Properties["Empid"] : null;
        }



        /// <summary>
        /// Pushes without animation onto PointOfSalesHelpers.App.frmNavigation rather than this
        /// page's Navigation.
        /// </summary>
        async void myProfileClick()
        {
            await PointOfSalesHelpers.App.frmNavigation.PushAsync(new frmMyProfileEntry(), false);
        }
        async void notificationClick()
        {
            // Which notification page opens depends only on whether the API URL contains a fixed
            // marker substring.
            if (CGlobalVariables.webviewAPIURL.Contains("nordarex"))
                await PointOfSalesHelpers.App.frmNavigation.PushAsync(new frm_Notification(), false);
            else
                await PointOfSalesHelpers.App.frmNavigation.PushAsync(new frmNotification(), false);
        }


        /// <summary>
        /// Any theme other than Light switches to Light, so the button flips between exactly two
        /// states. The icon is changed before UpdateTheme is called.
        /// </summary>
        void switchTheme_Clicked(object sender, EventArgs e)
        {
            if(ApplicationHelper.baseTheme == Theme.Light)
            {
                switchTheme.Source = "sun.png";
                ApplicationHelper.UpdateTheme(Theme.Dark);
            }
            else
            {
                switchTheme.Source = "logout.png";
                ApplicationHelper.UpdateTheme(Theme.Light);
            }
        }
        
        public void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            Navigation.PushAsync(new frmModuleNotification(), true);
        }


        void ListViewMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Null selections and items marked IsPassword are ignored. The remaining checks
                // run in this order: price enquiry, "My Details", notification, loan letter, and
                // finally the default path.
                if (e.SelectedItem == null || (MenuModel)e.SelectedItem == null || ((MenuModel)e.SelectedItem).IsPassword)
                {
                }
                else
                {
                    MenuModel _itm;
                     _itm = (MenuModel)e.SelectedItem;

                    if (_itm.IsPriceEnquiry)
                    {
                        // A price-enquiry item does nothing unless "user_type_id" is stored in the
                        // properties.
                        if (App.Current.Properties.ContainsKey("user_type_id"))
                        {
                            object user_type_statusid;
                            // The iOS and other-platform branches route the same way and differ
                            // only in how they read the value. A status whose text is "7" or "8"
                            // opens the details view for the item; any other status opens
                            // frmApplicationMenu.
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                App.Current.Properties.TryGetValue("user_type_statusid", out user_type_statusid);

                                if (user_type_statusid.ToString() == "7" || user_type_statusid.ToString() == "8")
                                {
                                    Navigation.PushAsync(new ApplicationMenuDetailsView(_itm), false);
                                }
                                else
                                {
                                    Navigation.PushAsync(new frmApplicationMenu());
                                }
                            }
                            else
                            {
                                user_type_statusid = App.Current.Properties["user_type_statusid"];

                                if (user_type_statusid.ToString() == "7" || user_type_statusid.ToString() == "8")
                                {
                                    Navigation.PushAsync(new ApplicationMenuDetailsView(_itm), false);
                                }
                                else
                                {
                                    Navigation.PushAsync(new frmApplicationMenu());
                                }
                            }
                        } 
                    }
                    else if (_itm.Application_Menu == "My Details")
                    {
                        if (ApplicationHelper.role == RoleType.Employee)
                        {
                            myProfileClick();
                        }
                        else
                        {
                            Navigation.PushAsync(new frmMyAccount_V2());
                        }
                    }
                    else if (_itm.IsNotification)
                        notificationClick();

                    else if (((MenuModel)e.SelectedItem).Application_Menu == "Generate Letter Loan")
                    {
                        PointOfSalesHelpers.App.frmNavigation.PushAsync(new frmLoanRequestApp(), false);
                    }
                    else
                    {
                        // When ItemsSource is not an ApplicationMenu, list is null and the tap
                        // opens the entry's detail page.
                        var list = ((Xamarin.Forms.ListView)sender).ItemsSource as ApplicationMenu;
                        // The list switches to Menu_1 only for an ApplicationMenu source with more
                        // than 3 entries in total, once the current count has reached that total.
                        // For example, total 5 and current 5 switches the list, while a total of 3
                        // opens the details page instead.
                        if (list != null && list.TotalApplicationMenuCount > 3 && list.CurrentApplicationMenuCount >= list.TotalApplicationMenuCount)
                        {
                            // "SelectedMenu" is stored on both paths, so the next page or the
                            // submenu can read which entry was chosen.
                            App.Current.Properties["SelectedMenu"] = ((MenuModel)e.SelectedItem).Application_Menu;
                            ListViewMenu.ScrollTo(((Xamarin.Forms.ListView)sender).ItemsSource.OfType<MenuModel>().First(), ScrollToPosition.Start, true);
                            ListViewMenu.ItemsSource = ((ApplicationMenu)((Xamarin.Forms.ListView)sender).ItemsSource).Menu_1;
                        }
                        else
                        {
                            App.Current.Properties["SelectedMenu"] = ((MenuModel)e.SelectedItem).Application_Menu;
                            Navigation.PushAsync(new ApplicationMenuDetailsView((MenuModel)e.SelectedItem), false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during routing is shown to the user as an alert containing the full
                // exception text.
                UserDialogs.Instance.Alert(ex.ToString());
            }
        }

        /// <summary>
        /// Hides the chatbot popup opened by ShowPopup; it is wired to the close button drawn over
        /// the web view.
        /// </summary>
        public void ClosePopup(object sender, EventArgs e)
        {
            popup.DismissAsync();
        }

        /// <summary>
        /// Removes every child of mainStk, which empties the whole visible page, header and list
        /// included.
        /// </summary>
        public void Back(object sender, EventArgs e)
        {
            mainStk.Children.Clear();
        }

        public void ShowPopup(object sender, EventArgs e)
        {
            // The role check ignores case. For example, "Employee" alone goes to the face chatbot
            // page, while "Employee,Approver" contains both words and gets the web popup instead.
            if (PointOfSales.Device.RunTimeDevice.rolenames.ToLower().Contains("employee") && PointOfSales.Device.RunTimeDevice.rolenames.ToLower().Contains("approver") == false)
            {
                PointOfSalesHelpers.App.frmNavigation.PushAsync(new Employee_FaceChatbotNotification(), false);
            }
            
            else
            {
            // The web view source is chosen before ShowAsync, so the popup opens already pointed
            // at the chosen address: a fixed chatbot address when W_Url1 ends with the marker
            // suffix, otherwise Chatbot_url.
            if (ApplicationHelper.W_Url1.EndsWith("/nordarex"))
                chatWebView.Source = "https://chatbot.example/chatclient/";
            else
                chatWebView.Source = CGlobalVariables.Chatbot_url;


                popup.ShowAsync();
            }
            }

        public void Profile1(object sender, EventArgs e)
        {

        }
    }
}
