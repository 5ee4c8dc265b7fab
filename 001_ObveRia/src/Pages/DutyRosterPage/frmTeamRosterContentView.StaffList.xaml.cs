/*
 * Shows the staff list on the team roster view and moves the selected staff member into shared
 * state so a monthly roster sheet can open. The constructor builds the row template for the
 * Telerik RadListView and then fills the list from collections already held in
 * StaticContainerClass. Tapping a row checks the "viewMonthlyRooster" permission codes and the
 * member's three pending counts. Only if that check passes, and the internet check runs its
 * callback, does NextJob copy the member's details and the month permission arrays into
 * StaticContainerClass. NextJob then opens a bottom sheet titled with the current month and year,
 * laid out right to left for the "ar-AE" culture.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Acr.UserDialogs;
using ObveRia.Services;
using ObveRia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Converters;
using Telerik.XamarinForms.Input.AutoCompleteView;
using Telerik.XamarinForms.Primitives;
using System.Linq;
using ObveRia.ViewModels;
using Plugin.Multilingual;

namespace ObveRia.Pages.DutyRosterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmTeamRosterContentView : ContentView
    {
        /// <summary>
        /// The order matters: InitializeComponent creates EmployeeListView, which both later calls
        /// use, and the row template is set before ItemsSource so rows are built with it.
        /// </summary>
        public frmTeamRosterContentView()
            {   
                InitializeComponent();
                ManagerStr();
                LoadStaffList();
            }

            // All Name Binding
            public void ManagerStr()
            {
                // The factory runs once for each row, so every row gets its own views, and
                // bindings with no Source resolve against that row's item.
                DataTemplate template = new DataTemplate(() =>
                {   
                    StackLayout layout = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    };
                    // A dynamic resource stays linked to the resource dictionary, so a later
                    // change to SecondaryBackgroundColor also recolors rows that already exist.
                    layout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                    StackLayout stack = new StackLayout
                    {
                        Margin = new Thickness(10),
                        Padding = new Thickness(0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    // The staff photo is drawn as a 40 by 40 circle at the start of the horizontal
                    // row.
                    ImageCircle.Forms.Plugin.Abstractions.CircleImage managerImage = new ImageCircle.Forms.Plugin.Abstractions.CircleImage
                    {
                        Aspect = Aspect.AspectFill,
                        HeightRequest = 40,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        WidthRequest = 40,
                    };
                    managerImage.SetDynamicResource(ImageCircle.Forms.Plugin.Abstractions.CircleImage.BorderColorProperty, "CircelImageBorderColor");
                    // The image source comes from the row item's EmployeeDefaultImage.
                    managerImage.SetBinding(Image.SourceProperty, new Binding("EmployeeDefaultImage", BindingMode.TwoWay));
                    stack.Children.Add(managerImage);

                    StackLayout stackLayout = new StackLayout
                    {
                        Margin = new Thickness(10, 0, 0, 0),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.Start
                    };
                    // This label shows the staff name and highlights the part of it that matches
                    // the search text.
                    SuggestionItemLabel number = new SuggestionItemLabel
                    {
                        Padding = new Thickness(0, 0, 0, 0),
                        FontSize = Convert.ToDouble("15"),
                    };
                    // The last Binding argument is the source, so HighlightText reads the Text
                    // path on EmployeeListView rather than on the row item.
                    number.SetBinding(RadHighlightLabel.HighlightTextProperty, new Binding("Text", BindingMode.Default, null, null, null, EmployeeListView));
                    number.SetDynamicResource(RadHighlightLabel.HighlightTextColorProperty, "SuggestionItemLabelRedColor");
                    number.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                    // UnformattedText holds the full name, and HighlightText picks out the part
                    // drawn in SuggestionItemLabelRedColor.
                    number.SetBinding(RadHighlightLabel.UnformattedTextProperty, new Binding("SelectEmpName", BindingMode.Default, null, null, null, null));
                    stackLayout.Children.Add(number);

                    Label name = new Label
                    {
                        Padding = new Thickness(0, 0, 0, 0),
                        FontSize = Convert.ToDouble("13")
                    };
                    // The second, smaller gray line shows the member's EnrollNumber under the
                    // name.
                    name.SetBinding(Label.TextProperty, new Binding("EnrollNumber", BindingMode.Default, null, null, null, null));
                    name.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                    name.VerticalOptions = LayoutOptions.Center;

                    stackLayout.Children.Add(name);

                    stack.Children.Add(stackLayout);
                    
                    layout.Children.Add(stack);
                    // A 1-unit-high BoxView with a 10-unit top margin serves as the divider under
                    // each row.
                    BoxView boxView = new BoxView()
                    {
                        Margin = new Thickness(0, 10, 0, 0),
                        HeightRequest = 1,
                    };
                    boxView.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
                    layout.Children.Add(boxView);
                    // Return the StackLayout as a bind-able View from our DataTemplate
                    return new Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell { View = layout };
                });

            // Set our DataTemplate to our RadListView
            EmployeeListView.ItemTemplate = template;
            }


            // Staff Name List
            IEnumerable<StaffDetailsItemsModel> staffDetailItems = null;
            /// <summary>
            /// The method is async void, so callers cannot await it, and the constructor returns
            /// before any dialog it shows has closed. The loading overlay is hidden on both the
            /// success path and the HttpRequestException path.
            /// </summary>
            public async void LoadStaffList()
            {
                RootCheck.RootCheck Obj = new RootCheck.RootCheck();
                var IsDetached = Obj.IsDeviceJailBroken();
                UserDialogs.Instance.ShowLoading();
                try
                {
                    // The field and the list read two separate static collections,
                    // getListModelItems and storeStaffListModalItems.
                    staffDetailItems = StaticContainerClass.getListModelItems;

                    // The list shows whatever storeStaffListModalItems holds at construction time.
                    // It is not reloaded here later.
                    EmployeeListView.ItemsSource = StaticContainerClass.storeStaffListModalItems;

                    UserDialogs.Instance.HideLoading();
                }
                catch (HttpRequestException ex)
                {
                    UserDialogs.Instance.HideLoading();
                    await Utils._DisplayTopNotificationUserDialog(AppResources.Warning, "AppResources.Meesage_NetworkConnectionRequired", AppResources.Ok, () => { });
                }
            }

            // This is used for selecting the Staff Name and Setting the Staff Name In Labels

            protected async void SelectStaffListPageData(object sender, Telerik.XamarinForms.DataControls.ListView.ListViewItemEventArgs e)
            {
                RootCheck.RootCheck Obj = new RootCheck.RootCheck();
                var IsDetached = Obj.IsDeviceJailBroken();
                // The tapped item is read from the sender's SelectedItem, and the cast below
                // expects a StaffDetailsItemsModel.
                var selectedItem = ((Telerik.XamarinForms.DataControls.ListView.RadListView)sender).SelectedItem;

                if (selectedItem != null)
                {
                    StaffDetailsItemsModel details = (StaffDetailsItemsModel)selectedItem;
                    // The list is disabled while the selection is being handled. Each branch that
                    // stops here hides the loader and enables it again before showing its warning.
                    UserDialogs.Instance.ShowLoading();
                    EmployeeListView.IsEnabled = false;
                try
                {
                    var dependentLookup = StaticContainerClass.dependentLookup;
                    // This finds the lookup entry whose ItemCode is "viewMonthlyRooster" and
                    // flattens its Exemplar values into a static int array. NextJob builds the
                    // same array again.
                    var viewMonthlyRosterItems = dependentLookup.Where(d => d.ItemCode == "viewMonthlyRooster").FirstOrDefault();
                    var viewMonthlyRosterExemplars = viewMonthlyRosterItems.Exemplars;

                    StaticContainerClass.viewMonthlyRosterExemplarsArry = new int[viewMonthlyRosterExemplars.Count];

                    for (int i = 0; i < viewMonthlyRosterExemplars.Count; i++)
                    {
                        StaticContainerClass.viewMonthlyRosterExemplarsArry[i] = viewMonthlyRosterExemplars[i].Exemplar;
                    }

                    // Code 2 must be among the exemplars. For example, [1, 2, 5] goes on, while
                    // [1, 3] shows the Message_14 warning.
                    if (StaticContainerClass.viewMonthlyRosterExemplarsArry.Contains(2))
                    {
                        // Each of the three pending counts must be null or 0. For example,
                        // regularisation 0, leave null and approvals 3 fails, and the
                        // pending-approval warning is shown.
                        if ((details.PendingRegularisation == null || details.PendingRegularisation == 0) && (details.PendingLeaveTickets == null || details.PendingLeaveTickets == 0) && (details.PendingTicketApprovals == null || details.PendingTicketApprovals == 0))
                        {
                            // NextJob runs only inside the callback of the internet check, and
                            // NextJob hides the loading overlay.
                            Utils.CheckInternetConnection(() => {
                                NextJob(details);
                            });
                        }
                        else
                        {
                            // The loader is hidden and the list enabled before the await, so they
                            // are not held while the dialog is open.
                            UserDialogs.Instance.HideLoading();
                            EmployeeListView.IsEnabled = true;
                            await Utils._DisplayTopNotificationUserDialog(AppResources.Warning, AppResources.Message_WarnignApprovalPendingIndividual, AppResources.Ok, () => { });
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        EmployeeListView.IsEnabled = true;
                        await Utils._DisplayTopNotificationUserDialog(AppResources.Warning, AppResources.Message_14, AppResources.Ok, () => { });
                    }
                }
                catch (HttpRequestException ex)
                {
                    UserDialogs.Instance.HideLoading();
                    await Utils._DisplayTopNotificationUserDialog(AppResources.Warning, "AppResources.Meesage_NetworkConnectionRequired", AppResources.Ok, () => { });
                }

            }

        }

        /// <summary>
        /// Copies the selected member into StaticContainerClass fields so screens opened next can
        /// read them. It then rebuilds the month permission arrays and opens the roster bottom
        /// sheet.
        /// </summary>
        private async void NextJob(StaffDetailsItemsModel details)
        {
            try
            {
                var dependentLookup = StaticContainerClass.dependentLookup;
                // The overlay shown during selection is hidden here, before the bottom sheet
                // opens.
                UserDialogs.Instance.HideLoading();
                StaticContainerClass.itemsDetails = details;
                StaticContainerClass.pendingRegularisation = details.PendingRegularisation;
                StaticContainerClass.pendingLeaveTickets = details.PendingLeaveTickets;
                StaticContainerClass.pendingTicketApprovals = details.PendingTicketApprovals;
                // EmployeeRef and EmployeeRefStaff both get the selected member's reference, and
                // EmployeeRefIsForStaffTeamRosterId is set to false.
                StaticContainerClass.EmployeeRef = details.EmployeeRef;
                StaticContainerClass.EmployeeRefIsForStaffTeamRosterId = false;
                StaticContainerClass.EmployeeRefStaff = details.EmployeeRef;
                StaticContainerClass.SelectEmpName = details.SelectEmpName;
                StaticContainerClass.EnrollNumber = details.EnrollNumber;
                StaticContainerClass.EmployeeDefaultImage = details.EmployeeDefaultImage;
                // The currentMonth, previousMonth, nextMonth and viewMonthlyRooster lookup entries
                // are each turned into a matching static int array of their Exemplar codes, in the
                // same way.
                var currentMonthLookupItems = dependentLookup.Where(x => x.ItemCode == "currentMonth").FirstOrDefault();
                var currentMonthLookupPermissions = currentMonthLookupItems.Exemplars;
                StaticContainerClass.currentMonthLookupPermissionsArry = new int[currentMonthLookupPermissions.Count];
                for (int i = 0; i < currentMonthLookupPermissions.Count; i++)
                {
                    StaticContainerClass.currentMonthLookupPermissionsArry[i] = currentMonthLookupPermissions[i].Exemplar;
                }

                // The time is read once, so the month name and the year in the title come from the
                // same moment.
                System.DateTime d = System.DateTime.Now;

                var previousMonthLookupItems = dependentLookup.Where(x => x.ItemCode == "previousMonth").FirstOrDefault();
                var previousMonthLookupPermissions = previousMonthLookupItems.Exemplars;

                StaticContainerClass.previousMonthLookupPermissionsArry = new int[previousMonthLookupPermissions.Count];
                for (int i = 0; i < previousMonthLookupPermissions.Count; i++)
                {
                    StaticContainerClass.previousMonthLookupPermissionsArry[i] = previousMonthLookupPermissions[i].Exemplar;
                }

                var nextMonthLookupItems = dependentLookup.Where(x => x.ItemCode == "nextMonth").FirstOrDefault();
                var nextMonthLookupPermissions = nextMonthLookupItems.Exemplars;

                StaticContainerClass.nextMonthLookupPermissionsArry = new int[nextMonthLookupPermissions.Count];
                for (int i = 0; i < nextMonthLookupPermissions.Count; i++)
                {
                    StaticContainerClass.nextMonthLookupPermissionsArry[i] = nextMonthLookupPermissions[i].Exemplar;
                }

                var viewMonthlyRosterItems = dependentLookup.Where(x => x.ItemCode == "viewMonthlyRooster").FirstOrDefault();
                var viewMonthlyRosterExemplars = viewMonthlyRosterItems.Exemplars;

                StaticContainerClass.viewMonthlyRosterExemplarsArry = new int[viewMonthlyRosterExemplars.Count];
                for (int i = 0; i < viewMonthlyRosterExemplars.Count; i++)
                {
                    StaticContainerClass.viewMonthlyRosterExemplarsArry[i] = viewMonthlyRosterExemplars[i].Exemplar;
                }



                // monthOptionNextValue is passed to the helper as false.
                bool monthOptionNextValue = false;
                var monthLookup = StaticContainerClass.monthLookup;
                // A fresh horizontal RadListView is created and handed to the bottom sheet helper.
                // Its flow direction follows the culture branch below.
                Telerik.XamarinForms.DataControls.ListView.RadListView BottomcrollView = new Telerik.XamarinForms.DataControls.ListView.RadListView();
                // Only the exact culture name "ar-AE" takes the right-to-left path. Any other
                // culture uses the left-to-right helper.
                if (CrossMultilingual.Current.CurrentCultureInfo.ToString() == "ar-AE")
                {
                    // App has been launched from Right To Left Language In Arabic

                    BottomcrollView.ScrollMode = Telerik.XamarinForms.DataControls.Primitives.ScrollMode.Horizontal;
                    BottomcrollView.FlowDirection = FlowDirection.RightToLeft;
                    // monthLookup is indexed with Month - 1 because DateTime.Month runs from 1 to
                    // 12, so March reads index 2. The title is that entry, a comma, two spaces and
                    // the year.
                    await Helpers.Utils.rightToleftNavigateToBottomSheetView(this, true, false, false, -1, -1, monthLookup[d.Month - 1] + ",  " + d.Year.ToString(), BottomcrollView, monthOptionNextValue, AppResources.People, AppResources.Roster, true, true);
                }
                else
                {
                    // App has been launched from Left To Right Language In English
                    BottomcrollView.ScrollMode = Telerik.XamarinForms.DataControls.Primitives.ScrollMode.Horizontal;
                    BottomcrollView.FlowDirection = FlowDirection.LeftToRight;
                    // The arguments match the right-to-left call. Only the helper method and the
                    // list's FlowDirection differ.
                    await Helpers.Utils.NavigateToBottomSheetView(this, true, false, false, -1, -1, monthLookup[d.Month - 1] + ",  " + d.Year.ToString(), BottomcrollView, monthOptionNextValue, AppResources.People, AppResources.Roster, true, true);
                }
            }
            catch (InvalidCastException ex)
            {

            }
        }
    }
}
