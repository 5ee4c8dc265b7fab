/*
 * Shows a paged, searchable list of visit records fetched from a web service and opens a detail
 * page for the tapped record. InitializeComponent builds the layout in code, and the page shares
 * state with FrmVisitListVM through its BindingContext, whose properties drive the list source,
 * load-on-demand, the no-record layout and the busy indicator. Typing in the search bar resets the
 * paging fields and calls GetPerformanceList, which posts the position id and filter text and then
 * appends the returned page to the view model's lists. The list's load-on-demand event moves to
 * the next page and fetches again while fewer rows are held than the total reported by the first
 * response.
 */
using ObveRia.Helpers;
using ObveRia.Interface;
using ObveRia.Models;
using ObveRia.Models.PostBackClass;
using ObveRia.Services;
using ObveRia.ViewModels;
using ObveRia.ViewModels.EmpProfile;
using ObveRia.ViewModels.GlobalSettings;
using ObveRia.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static ObveRia.ViewModels.TimeSheetVM;

namespace ObveRia.Pages.VisitApprove
{
    /// <summary>
    ///  Page to visit emp list.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmVisitEmpList : ContentPage
    {
        /// <summary>
        /// View model used as the BindingContext; the list binds to its IsEnabled, IsLoadOnDemand
        /// and VisitListSource, and GetPerformanceList and the load-on-demand handler read and fill
        /// its VisitList.
        /// </summary>
        FrmVisitListVM model = null;
        /// <summary>
        /// Collects every page received in this page's lifetime; text changes do not clear it. The
        /// same instance is handed to the view model as _normalClaimListClone.
        /// </summary>
        List<MyTemLeaveModelList> normalListTemp = new List<MyTemLeaveModelList>();

        #region Controls
        ColumnDefinition gridColumnBar;
        ColumnDefinition gridColumnIcon;
        SearchBar filterText;
        Label dutyswapListTitle;
        RelativeLayout stkIcon;
        Image searchIcon;
        CustomDatePicker_DayView cmrDatePicker;
        AbsoluteLayout attendance_request_list;
        AbsoluteLayout StkTeamMemberList;
        StackLayout NodataLabel;
        ActivityIndicator BusyLoading;
        #endregion

        #region Declaration
        /// <summary>
        /// Pagination data
        /// </summary>

        PaginationClass pagination = new PaginationClass();
        /// <summary>
        /// Total row count taken from the first response of a search. The load-on-demand handler
        /// compares it with VisitList.Count, so while it is 0 no further page is requested.
        /// </summary>
        int pageCount = 0;

        //global search

        /// <summary>
        /// text changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnTextChanged(Object sender, TextChangedEventArgs e)
        {
            var oldText = e.OldTextValue;
            var newText = e.NewTextValue;
            // Restarting the search from a fresh PaginationClass and empty list, with the paging
            // counters zeroed, makes the next response count as the first one again.
            model.VisitList.Clear();
            pagination = new PaginationClass();
            model.IsBusy = false;
            firstCountLoad = 0;
            pageCount = 0;
            // Bumping the version makes GetPerformanceList drop any response still in flight for
            // the previous text.
            searchVersion += 1;
            // Both branches issue the same request; an empty or whitespace box simply sends that
            // text as whereStr.
            if (String.IsNullOrWhiteSpace(e.NewTextValue))//if the new value is empty


                GetPerformanceList();//Search the Customer List via API
            else
            {
                GetPerformanceList();
            }
        }

        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public frmVisitEmpList()
        {
            // Builds the controls and wires their events first; the bindings set there resolve
            // once BindingContext is assigned below.
            InitializeComponent();

            model = new FrmVisitListVM();
            BindingContext = model;
        }
        #endregion

        #region Layout
        /// <summary>
        /// Builds the page layout
        /// </summary>
        void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "RobotoRegular", LabelFontStyle("RobotoRegular") },
                { "Roboto-Medium", LabelFontStyle("Roboto-Medium") },
                { "Roboto_Light", LabelFontStyle("Roboto_Light") }
            };
            Appearing += OnAppearing;

            // title bar
            gridColumnBar = new ColumnDefinition { Width = new OnPlatform<GridLength>() { Android = new GridLength(9.1, GridUnitType.Star), iOS = new GridLength(9.2, GridUnitType.Star) } };
            gridColumnIcon = new ColumnDefinition { Width = new OnPlatform<GridLength>() { Android = new GridLength(0.9, GridUnitType.Star), iOS = new GridLength(0.8, GridUnitType.Star) } };

            filterText = new SearchBar
            {
                Margin = new OnPlatform<Thickness>() { Android = new Thickness(0), iOS = new Thickness(0, -15, 0, 0) },
                CancelButtonColor = new OnPlatform<Color>() { Android = Color.Gray, iOS = Color.White },
                IsVisible = false,
                Placeholder = Translate("SearchByName"),
                PlaceholderColor = new OnPlatform<Color>() { Android = Color.Gray, iOS = Color.White },
                TextColor = new OnPlatform<Color>() { Android = Color.Gray, iOS = Color.White }
            };
            filterText.TextChanged += OnTextChanged;
            filterText.Effects.Add(new ObveRia.Effects.BorderEffect());

            StackLayout searchBarHolder = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetRow(searchBarHolder, 0);
            Grid.SetColumn(searchBarHolder, 0);
            searchBarHolder.Children.Add(filterText);

            dutyswapListTitle = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = Translate("Tasks Report")
            };
            dutyswapListTitle.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");

            StackLayout titleHolder = new StackLayout { HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(titleHolder, 0);
            Grid.SetColumn(titleHolder, 0);
            titleHolder.Children.Add(dutyswapListTitle);

            searchIcon = new Image
            {
                HeightRequest = 23,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23,
                Source = new OnPlatform<ImageSource>()
                {
                    Android = new ImageSourceConverter().ConvertFromInvariantString("searchicon.png") as ImageSource,
                    iOS = new ImageSourceConverter().ConvertFromInvariantString("searchicon.png") as ImageSource,
                }
            };

            stkIcon = new RelativeLayout { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            TapGestureRecognizer searchTapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            searchTapGesture.Tapped += SearchIconTapped;
            stkIcon.GestureRecognizers.Add(searchTapGesture);
            stkIcon.Children.Add(searchIcon);

            StackLayout iconHolder = new StackLayout { HorizontalOptions = LayoutOptions.End };
            Grid.SetColumn(iconHolder, 1);
            iconHolder.Children.Add(stkIcon);

            Grid titleGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            titleGrid.ColumnDefinitions.Add(gridColumnBar);
            titleGrid.ColumnDefinitions.Add(gridColumnIcon);
            titleGrid.Children.Add(searchBarHolder);
            titleGrid.Children.Add(titleHolder);
            titleGrid.Children.Add(iconHolder);

            StackLayout titleInner = new StackLayout
            {
                Margin = new OnPlatform<Thickness>() { Android = new Thickness(0, 0, 20, 0), iOS = new Thickness(0, 5, 5, 5) },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleInner.Children.Add(titleGrid);

            StackLayout titleView = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleView.Children.Add(titleInner);
            Shell.SetTitleView(this, titleView);

            // page content
            StackLayout pageLayout = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand };
            pageLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            StackLayout topSpacer = new StackLayout { HeightRequest = 10 };
            topSpacer.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            pageLayout.Children.Add(topSpacer);

            ObveRia.Controls.RoundedCornerView roundedView = new ObveRia.Controls.RoundedCornerView
            {
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            roundedView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            roundedView.SetDynamicResource(ObveRia.Controls.RoundedCornerView.BorderColorProperty, "BorderColor");
            roundedView.SetValue(ObveRia.Controls.RoundedCornerView.CornerRadiusProperty, 30d);
            roundedView.SetValue(ObveRia.Controls.RoundedCornerView.HorizontalShadowOffsetProperty, 5d);
            roundedView.SetValue(ObveRia.Controls.RoundedCornerView.RoundedCornersProperty, "TopLeft, TopRight");
            roundedView.SetValue(ObveRia.Controls.RoundedCornerView.VerticalShadowOffsetProperty, 5d);

            StackLayout roundedContent = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand };
            roundedContent.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            StackLayout listHolder = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            cmrDatePicker = new CustomDatePicker_DayView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            cmrDatePicker.CustomDateChangeEvent += CustomDatePickerView_CustomDateChangeEvent;
            listHolder.Children.Add(cmrDatePicker);

            attendance_request_list = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(attendance_request_list, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(attendance_request_list, AbsoluteLayoutFlags.All);

            StkTeamMemberList = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(StkTeamMemberList, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(StkTeamMemberList, AbsoluteLayoutFlags.All);

            Telerik.XamarinForms.DataControls.RadListView visitListView = new Telerik.XamarinForms.DataControls.RadListView();
            AbsoluteLayout.SetLayoutBounds(visitListView, new Rectangle(0, 1, 1, -1));
            AbsoluteLayout.SetLayoutFlags(visitListView, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            visitListView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            visitListView.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: StkTeamMemberList));
            visitListView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
            visitListView.SetBinding(Telerik.XamarinForms.DataControls.RadListView.IsLoadOnDemandEnabledProperty, new Binding("IsLoadOnDemand"));
            visitListView.IsPullToRefreshEnabled = false;
            visitListView.ItemTapped += EmpDetail_ItemTapped;
            visitListView.SetBinding(Telerik.XamarinForms.DataControls.RadListView.ItemsSourceProperty, new Binding("VisitListSource"));
            visitListView.LoadOnDemand += RadListView_LoadOnDemand;
            visitListView.LoadOnDemandBufferItemsCount = 2;
            visitListView.LoadOnDemandMode = Telerik.XamarinForms.Common.LoadOnDemandMode.Automatic;
            visitListView.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.None;
            visitListView.LayoutDefinition = new ListViewLinearLayout
            {
                HorizontalItemSpacing = 0,
                Orientation = Telerik.XamarinForms.Common.Orientation.Vertical,
                VerticalItemSpacing = 1
            };
            visitListView.ItemTemplate = new DataTemplate(new VisitItemTemplate { root = this }.LoadDataTemplate);
            StkTeamMemberList.Children.Add(visitListView);

            StackLayout noRecordLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(noRecordLayout, new Rectangle(0.5, 0.8, 300, 300));
            AbsoluteLayout.SetLayoutFlags(noRecordLayout, AbsoluteLayoutFlags.PositionProportional);
            noRecordLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("LblNoRecordVisible"));

            noRecordLayout.Children.Add(new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = new ImageSourceConverter().ConvertFromInvariantString("NoDataIcon.png") as ImageSource,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            });

            NodataLabel = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Label noRecordText = new Label
            {
                FontSize = 17,
                IsVisible = true,
                Text = Translate("You have no Tasks Report"),
                FontFamily = new OnPlatform<string>() { Android = "Roboto-Regular.ttf#Roboto-Regular", iOS = "Roboto-Regular" }
            };
            noRecordText.SetDynamicResource(Label.TextColorProperty, "NoListPrimaryLabelColor");
            NodataLabel.Children.Add(noRecordText);
            noRecordLayout.Children.Add(NodataLabel);
            StkTeamMemberList.Children.Add(noRecordLayout);

            BusyLoading = new ActivityIndicator();
            AbsoluteLayout.SetLayoutBounds(BusyLoading, new Rectangle(0.5, 0, 50, 50));
            AbsoluteLayout.SetLayoutFlags(BusyLoading, AbsoluteLayoutFlags.PositionProportional);
            BusyLoading.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("BusyIndicator", BindingMode.OneWay));
            BusyLoading.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
            StkTeamMemberList.Children.Add(BusyLoading);

            attendance_request_list.Children.Add(StkTeamMemberList);
            listHolder.Children.Add(attendance_request_list);
            roundedContent.Children.Add(listHolder);
            roundedView.Children.Add(roundedContent);
            pageLayout.Children.Add(roundedView);
            Content = pageLayout;
        }

        /// <summary>
        /// Label style with the font of the given resource key
        /// </summary>
        static Style LabelFontStyle(string fontKey)
        {
            // The font family is read from the application resources once, when the style is
            // created, so later changes to that resource are not picked up by these styles.
            Style style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources[fontKey] });
            return style;
        }

        /// <summary>
        /// Translated text of the given key
        /// </summary>
        static string Translate(string key)
        {
            // Goes through TranslateExtension directly, with no service provider, and casts the
            // provided value to string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
        #endregion

        #region Page events
        /// <summary>
        /// On appearing
        /// </summary>
        void OnAppearing(object sender, EventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Gate that lets only the first response of a search set pageCount and the no-data label;
        /// it is reset by a text change and by an empty page.
        /// </summary>
        int firstCountLoad = 0;
        /// <summary>
        /// Counts searches so that responses belonging to an earlier search are dropped.
        /// </summary>
        int searchVersion = 0;
        #region Functions
        /// <summary>
        /// Get emposcting list
        /// </summary>
        async void GetPerformanceList()
        {
            // Request body carries the user's position id and the current search text as whereStr.
            var prettyJson = JsonConvert.SerializeObject(new { positionId = Settings.UserPositionId, whereStr = filterText.Text }, Newtonsoft.Json.Formatting.Indented);
            // Page index and page size are appended as path segments, e.g. index 2 and size 10
            // give the GetVisitListSub prefix followed by "2/10".
            string url = (GlobalResource.GetVisitListSub + pagination.page_index + "/" + pagination.page_size);
            // Captures the search version before awaiting. E.g. typing "a" (version 1) then "ab"
            // (version 2): the reply for "a" returns with version 1, which no longer equals 2, so
            // it is dropped without touching the list.
            int version = searchVersion;
            var result = await ServiceConnection.PostAsync(url, prettyJson);
            if (version != searchVersion)
                return;
            // A null result, for instance from an empty response body, is handled further down by
            // stopping the busy state.
            var visitList = JsonConvert.DeserializeObject<SubordinateDataModel>(result.Response);

            // True only for the first response after a reset, since VisitList is empty and the
            // gate is still 0.
            if (model.VisitList.Count == 0 && firstCountLoad == 0)
            {
                if (visitList != null)
                {

                    if (visitList.TOTALROWS != 0)
                    {

                        NodataLabel.IsVisible = false;
                        // The reported total becomes the ceiling the load-on-demand handler pages
                        // up to.
                        pageCount = Convert.ToInt32(visitList.TOTALROWS);

                    }
                    else
                    {
                        NodataLabel.IsVisible = true;
                    }
                }
                else
                {
                    NodataLabel.IsVisible = true;
                }
                // Advanced even when the response is null or empty, so the no-data state is
                // decided once per search.
                firstCountLoad += 1;

            }

            // Nothing is appended for a null response; only the busy state is cleared.
            if (visitList == null)
            {
                BusyLoading.IsRunning = false;
                model.IsBusy = false;
                return;
            }

            // The bound source holds the rows already in VisitList followed by the latest page, so
            // earlier pages stay in the list.
            model.VisitListSource = model.VisitList.Concat(visitList.VISITLIST).ToList();
            // The accumulated list grows by this page and is reassigned to the view model each
            // time.
            normalListTemp.AddRange(visitList.VISITLIST);
            model._normalClaimListClone = normalListTemp;



        // An empty page clears VisitList and reopens the first-response gate; the bound source set
        // just above still holds the rows gathered before this page.
        if (visitList.VISITLIST.Count == 0)
            {
                model.VisitList.Clear();
                firstCountLoad = 0;
                model.VLIsVisibleList = false;
            }
            else
            {
                // Rows are added after VisitListSource was built, so that source does not contain
                // this page twice.
                foreach (MyTemLeaveModelList data in visitList.VISITLIST)
                {
                    model.VisitList.Add(data);
                }
            }
            // Busy state is cleared only after the page has been stored, on this non-null path.
            BusyLoading.IsRunning = false;
            model.IsBusy = false;
        }
        #endregion
        #region Events

        /// <summary>
        /// Raised by the list near its end. GetPerformanceList is not awaited, so this handler
        /// returns before the next page arrives.
        /// </summary>
        async void RadListView_LoadOnDemand(System.Object sender, System.EventArgs e)
        {
            // E.g. pageCount 25 and 10 rows held: the page index is advanced and the next page
            // fetched; nothing is requested once the count reaches 25.
            if (pageCount > model.VisitList.Count)
            {
                pagination.page_index += 1;
                GetPerformanceList();
            }
            // Once every reported row is held, IsBusy is set to true on the view model.
            if (pageCount == model.VisitList.Count)
            {
                model.IsBusy = true;
            }
        }
        void EmpDetail_ItemTapped(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
           
            // Taps on anything other than a MyTemLeaveModelList are ignored.
            MyTemLeaveModelList items = e.Item as MyTemLeaveModelList;
            if (items != null)
            {
                // The record id is passed on twice: as JSON in the application properties under
                // "visit_request_emp_id" and in Settings.VisitListId.
                var prettyJson = JsonConvert.SerializeObject(new
                {
                    TimesheetIdToVisit = items.ID


                }, Newtonsoft.Json.Formatting.Indented);
                Application.Current.Properties["visit_request_emp_id"] = prettyJson;
                Models.Settings.VisitListId = items.ID;
                ((Telerik.XamarinForms.DataControls.RadListView)sender).SelectedItem = null;
                // Selection is cleared before navigating, so the detail page opens for the record
                // held in those two values.
                Navigation.PushAsync(new frmVisitListDetail());
            }
        }
        #endregion
        /// <summary>
        /// cmr datepicker view_ custom date change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomDatePickerView_CustomDateChangeEvent(object sender, DateChangedEventArgs e)
        {
            // Nullable Value throws if the picker has no year, month or day selected.
            var chosenDate = new DateTime(cmrDatePicker.SelectedYear.Value, cmrDatePicker.SelectedMonth.Value, cmrDatePicker.SelectedDay.Value);
            // Each value is the page index or page size multiplied by the selected day, e.g. page
            // index 2 and day 15 give 30.
            double firstDay = Convert.ToDouble(pagination.page_index) * Convert.ToDouble(cmrDatePicker.SelectedDay.ToString());
            double lastDay = Convert.ToDouble(pagination.page_size) * Convert.ToDouble(cmrDatePicker.SelectedDay.ToString());

            int _firstDay = Convert.ToInt32(firstDay);
            int _lastDay = Convert.ToInt32(lastDay);
        }
        bool IsVisible = false;
        /// <summary>
        /// filterText_ tapped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SearchIconTapped(object sender, EventArgs e)
        {
            // This field hides the page's inherited IsVisible property, so within this class
            // IsVisible means whether the search bar is shown, not whether the page is visible.
            if (!IsVisible)
            {
                dutyswapListTitle.IsVisible = false;
               
                filterText.IsVisible = true;
                // A narrow first column and a wide icon column make room for the search bar in the
                // grid these definitions belong to.
                gridColumnBar.Width = new GridLength(0.1, GridUnitType.Star);
                gridColumnIcon.Width = new GridLength(0.8, GridUnitType.Star);
                filterText.Margin = new Thickness(0, -15, 0, 0);
                IsVisible = true;
                // A new title view is built around the same search bar, title label and icon
                // holder on each toggle.
                Shell.SetTitleView(this, new StackLayout
                {
                    Margin = new OnPlatform<Thickness>() { Android = new Thickness(0, 0, 20, 0), iOS = new Thickness(0, 5, 5, 5) },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                        {
                            new Grid{
                                // The column widths are given as star lengths, so the columns
                                // split about 9 to 1.
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                RowDefinitions=
                                {
                                    new RowDefinition { Height = GridLength.Auto }
                                },
                                ColumnDefinitions=
                                {
                                    new ColumnDefinition { Width = new OnPlatform<GridLength>(){ Android=new GridLength(9.1, GridUnitType.Star), iOS=new GridLength(9.2, GridUnitType.Star) } },
                                    new ColumnDefinition { Width = new OnPlatform<GridLength>(){ Android=new GridLength(0.9, GridUnitType.Star), iOS=new GridLength(0.8, GridUnitType.Star) } },
                                },
                                Children={
                                     {
                                      new StackLayout{ Margin = new OnPlatform<Thickness>(){ Android=new Thickness(0, 0, 0, 0), iOS=new Thickness(0, 0, 0, 0) },HorizontalOptions = LayoutOptions.FillAndExpand ,Orientation = StackOrientation.Vertical,VerticalOptions = LayoutOptions.CenterAndExpand ,
                                      Children={filterText,
                                        new StackLayout{Orientation = StackOrientation.Horizontal,
                                        HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Children={
                                                    dutyswapListTitle
                                                }
                                        }
                                        }
                                      }
                                    },
                                     {
                                      new StackLayout{
                                            // Icon column content is right-aligned so the search
                                            // icon stays at the trailing edge in both states.
                                            HorizontalOptions=LayoutOptions.End,
                                            Children={ new StackLayout{  BackgroundColor=Color.Transparent , Children={ stkIcon }  ,VerticalOptions = LayoutOptions.Center,HorizontalOptions = LayoutOptions.Center, Orientation=StackOrientation.Horizontal,}}
                                      }
                                    },
                                 }
                                }
                        }
                });
            }
            else
            {
                dutyswapListTitle.IsVisible = true;
                filterText.IsVisible = false;
                // Restores a wide first column for the title; besides the visibility flags this
                // width is the only thing the two branches set differently.
                gridColumnBar.Width = new GridLength(9.2, GridUnitType.Star);
                gridColumnIcon.Width = new GridLength(0.8, GridUnitType.Star);
                filterText.Margin = new Thickness(0, -15, 0, 0);
                IsVisible = false;
                Shell.SetTitleView(this, new StackLayout
                {
                    Margin = new OnPlatform<Thickness>() { Android = new Thickness(0, 0, 20, 0), iOS = new Thickness(0, 5, 5, 5) },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                        {
                            new Grid{
                                // Same grid layout as in the show branch; the visible control is
                                // chosen by the flags above.
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                RowDefinitions=
                                {
                                    new RowDefinition { Height = GridLength.Auto }
                                },
                                ColumnDefinitions=
                                {
                                    new ColumnDefinition { Width = new OnPlatform<GridLength>(){ Android=new GridLength(9.1, GridUnitType.Star), iOS=new GridLength(9.2, GridUnitType.Star) } },
                                    new ColumnDefinition { Width = new OnPlatform<GridLength>(){ Android=new GridLength(0.9, GridUnitType.Star), iOS=new GridLength(0.8, GridUnitType.Star) } },
                                },
                                Children={
                                     {
                                      new StackLayout{ Margin = new OnPlatform<Thickness>(){ Android=new Thickness(0, 0, 0, 0), iOS=new Thickness(0, 0, 0, 0) },HorizontalOptions = LayoutOptions.FillAndExpand ,Orientation = StackOrientation.Vertical,VerticalOptions = LayoutOptions.CenterAndExpand ,
                                      Children={filterText,
                                        new StackLayout{Orientation = StackOrientation.Horizontal,
                                        HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Children={
                                                    dutyswapListTitle
                                                }
                                        }
                                        }
                                      }
                                    },
                                     {
                                      new StackLayout{
                                            // Same trailing icon holder as in the show branch,
                                            // reusing the stkIcon layout and its tap handler.
                                            HorizontalOptions=LayoutOptions.End,
                                            Children={ new StackLayout{  BackgroundColor=Color.Transparent , Children={ stkIcon }  ,VerticalOptions = LayoutOptions.Center,HorizontalOptions = LayoutOptions.Center, Orientation=StackOrientation.Horizontal,}}
                                      }
                                    },
                                 }
                                }
                        }
                });
            }
        }
    }
}
