/*
 * Loads pages of overtime requests awaiting a superior's approval into a Telerik list view, and
 * opens a detail page when a request is tapped. Pull-to-refresh, the filter menu, the month picker
 * and scrolling to the end each build a JObject request body with FromDate, ToDate, valCri, RType,
 * Cur_Row, limitRow and showApproved, plus a currentMenu header. Each path hands that body and
 * header to OvertimeApproveViewModel, sets IsFirstTimeFunction, runs LoadRefreshCommand and copies
 * the view model's OvertimeApproveSource back into the page. Every reload reads the dateselection
 * field set by the month picker. All of them except onrefreshingview also read the filter value
 * stored in App.Overtime_Superior_Approve_Val_Cri.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.CommonFunction;
using Newtonsoft.Json.Linq;
using PCLStorage;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FileSystem = PCLStorage.FileSystem;
using Telerik.XamarinForms.DataControls.ListView;

namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApprove : ContentPage
    {
        #region Refresh Command View
        /// <summary>
        /// Pull-to-refresh handler; the whole reload is done by GetApproveOvertimeAsync.
        /// </summary>
        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            await GetApproveOvertimeAsync();
        }
        /// <summary>
        /// Reloads the list from the first row for the selected month and the current filter.
        /// IsFirstTimeFunction is true and limitRow is 0 here, while the load-more path sends false
        /// and 10. After the command runs, the refresh indicator is ended and both list controls
        /// are enabled again. Any exception is caught here, so the pull-to-refresh handler never
        /// sees a failure.
        /// </summary>
        private async Task GetApproveOvertimeAsync()
        {
            try
            {
                DateTime curr = DateTime.Now;
                var CurrentMonth = curr.Month;
                // Resetting currentRow to 1 makes Cur_Row below ask for the top of the result set,
                // whatever page was loaded before.
                OvertimeApproveViewModel.currentRow = 1;
                var currentDate = DateTime.Now;
                // For the current month the range is the whole calendar month: the first day, then
                // one month ahead minus one day, so a 30-day month ends on the 30th.
                DateTime firstDate = new DateTime(currentDate.Year, currentDate.Month, 1);
                DateTime lastDate = firstDate.AddMonths(1).AddDays(-1);

                JObject value;
                Dictionary<string, string> headers;
                var Refresh = new JObject();

                // The month and the year are compared with today. When either differs, the range
                // starts at dateselection and ends one day before the same date next month.
                if (dateselection.Month != CurrentMonth || dateselection.Year != curr.Year)
                {
                    DateTime FirstDatee = dateselection;
                    DateTime LastDatee = FirstDatee.AddMonths(1).AddDays(-1);

                    Refresh.Add("FromDate", FirstDatee);
                    Refresh.Add("ToDate", LastDatee);
                }
                else
                {
                    Refresh.Add("FromDate", firstDate);
                    Refresh.Add("ToDate", lastDate);
                }
                // valCri is the filter value that FilterClicked last stored.
                Refresh.Add("valCri", App.Overtime_Superior_Approve_Val_Cri);
                Refresh.Add("RType", "1");
                Refresh.Add("Cur_Row", OvertimeApproveViewModel.currentRow);
                Refresh.Add("limitRow", 0);
                Refresh.Add("showApproved", "0");

                Dictionary<string, string> tmpheader = new Dictionary<string, string>
                {
                    {"currentMenu", "OT Approve"}
                };
                value = Refresh;
                headers = tmpheader;

                OvertimeApproveViewModel.PostDataObject = value;
                OvertimeApproveViewModel.Headers = headers;
                OvertimeApproveViewModel.IsFirstTimeFunction = true;

                // Execute returns nothing to await, so the next line reads whatever source the
                // view model holds when Execute returns.
                OvertimeApproveViewModel.LoadRefreshCommand.Execute(null);
                OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
                ListViewOvertimeRequest.EndRefresh();
                overtime_request_list.IsEnabled = true;
                ListViewOvertimeRequest.IsEnabled = true;
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Item Click Open Detail View
        /// <summary>
        /// Opens the detail page for a tapped row, but only when there is a connection; otherwise
        /// an alert is shown. The _isDisplayed flag, checked and set under a lock, makes a second
        /// tap return at once while a page is being opened. The flag is cleared after the push and
        /// also in the catch, so a failure does not leave later taps blocked.
        /// </summary>
        async void TaDataGrid_ItemSelected(object sender, ListViewItemEventArgs e)
        {
            try
            {
                if (GlobalResources.hasInternet())
                {
                    lock (this)
                    {
                        if (_isDisplayed) return;
                        _isDisplayed = true;
                    }

                    // get the application folder
                    IFolder rootFolder = FileSystem.Current.LocalStorage;
                    string folderName = "OTEmployeeImage";

                    // create a folder
                    IFolder pictureFolder = rootFolder.CreateFolderAsync(folderName,
                        CreationCollisionOption.OpenIfExists).Result;
                    // Every file in the OTEmployeeImage folder is deleted before the detail page
                    // opens, so the folder starts empty. OpenIfExists creates the folder if it is
                    // absent, and .Result blocks until that is done.
                    string[] files = Directory.GetFiles(pictureFolder.Path);
                    foreach (var item in files)
                    {
                        File.Delete(item);
                    }

                    // An explicit cast, so an item of any other type throws and is handled by the
                    // catch, which hides the loading dialog.
                    var enObj = (OvertimeApproveModels)e.DataItem;
                    UserDialogs.Instance.ShowLoading(GlobalResources.Loading, MaskType.Gradient);
                    var ApproveUID = enObj.UID;

                    // The row's UID and COL3 as text are the only values passed to the detail
                    // page.
                    var RequestValue = enObj.COL3.ToString();

                    await Navigation.PushModalAsync(new frmOvertimeApproveDetailNav(ApproveUID, RequestValue));
                    OvertimeApproveSource.SelectedItem = null;

                    UserDialogs.Instance.HideLoading();
                    lock (this)
                    {
                        _isDisplayed = false;
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", GlobalResources.NoInternetConnection, "Ok");
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                lock (this)
                {
                    _isDisplayed = false;
                }
            }
        }
        #endregion

        #region Loadmore  
        /// <summary>
        /// Loads the next page of ten rows when the list reaches its end. While HasloadItem is
        /// true, further events return at once. The page number is advanced first, and a request is
        /// sent only if that number does not exceed pageCount.
        /// </summary>
        async void OTApproveDataGrid_LoadMoreOccurring(object sender, Telerik.XamarinForms.DataControls.ListView.ListViewLoadMoreEventArgs e)
        {
            e.Handled = true;
            if (HasloadItem == true)
            {
                return;
            }
            HasloadItem = true;
            LoadMoreGrid.IsVisible = true;
            // A 500 ms pause keeps the load-more indicator on screen before the request is built.
            await Task.Delay(500);

            OvertimeApproveViewModel.currentPage = OvertimeApproveViewModel.currentPage + 1;
            var currentPagee = OvertimeApproveViewModel.currentPage;
            if (pageCount >= currentPagee)
            {
                #region Value Variable
                // Rows are counted from 1 in steps of ten per page: currentPage 1 gives Cur_Row 11
                // and currentPage 2 gives Cur_Row 21, each with limitRow 10.
                myNumber = (currentPagee * 10) + 1;

                DateTime curr = DateTime.Now;
                var CurrentMonth = curr.Month;
                OvertimeApproveViewModel.currentRow = myNumber;
                var currentDate = DateTime.Now;
                DateTime firstDate = new DateTime(currentDate.Year, currentDate.Month, 1);
                DateTime lastDate = firstDate.AddMonths(1).AddDays(-1);

                JObject value1;
                Dictionary<string, string> tmpheader;
                var Refresh = new JObject();

                if (dateselection.Month != CurrentMonth || dateselection.Year != curr.Year)
                {
                    DateTime FirstDatee = dateselection;
                    DateTime LastDatee = FirstDatee.AddMonths(1).AddDays(-1);

                    Refresh.Add("FromDate", FirstDatee);
                    Refresh.Add("ToDate", LastDatee);
                }
                else
                {
                    Refresh.Add("FromDate", firstDate);
                    Refresh.Add("ToDate", lastDate);
                }
                // Paged requests use the stored filter value, so later pages match the first.
                Refresh.Add("valCri", App.Overtime_Superior_Approve_Val_Cri);
                Refresh.Add("RType", "1");
                Refresh.Add("Cur_Row", OvertimeApproveViewModel.currentRow);
                Refresh.Add("limitRow", 10);
                Refresh.Add("showApproved", "0");

                Dictionary<string, string> tmpheader1 = new Dictionary<string, string>
                {
                    {"currentMenu", "OT Approve"}
                };
                value1 = Refresh;
                tmpheader = tmpheader1;
                #endregion
                OvertimeApproveViewModel.PostDataObject = value1;
                OvertimeApproveViewModel.Headers = tmpheader;
                // This is the only reload path here that sends IsFirstTimeFunction as false.
                OvertimeApproveViewModel.IsFirstTimeFunction = false;
                OvertimeApproveViewModel.LoadRefreshCommand.Execute(null);
                OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
                LoadMoreGrid.IsVisible = false;
            }
            else
            {
                // Past the last page the increment is undone, so currentPage stays at the last
                // page that was loaded.
                OvertimeApproveViewModel.currentPage = OvertimeApproveViewModel.currentPage - 1;
                LoadMoreGrid.IsVisible = false;
                return;
            }
        }
        #endregion

        #region Filter click
        /// <summary>
        /// Lets the user choose between all approvals and those waiting, and shows the choice on
        /// the sender button and on FirstApproveButton. The button text is turned into a filter
        /// value by GetOvertimeSuperiorApproveValCri, which is stored in
        /// App.Overtime_Superior_Approve_Val_Cri before a reload from the first row. A choice that
        /// matches no branch leaves the button text as it was, and that text is still used to build
        /// the filter.
        /// </summary>
        private async void FilterClicked(object sender, EventArgs e)
        {
            List<string> actionsheethead = new List<string>
            {
                GlobalResources.Cancel,
                GlobalResources.STR_AllApprovesTitle,
                GlobalResources.STR_ApprovesWaitingText,
            };

            // Under the km-KH culture the Cancel entry and the waiting entry swap places, so the
            // waiting entry comes first and Cancel comes last.
            if (CrossMultilingual.Current.CurrentCultureInfo.Name == "km-KH")
            {
                var item = actionsheethead[0];
                actionsheethead[0] = actionsheethead[2];
                actionsheethead[2] = item;
            }

            // Any popups already open are closed before the menu is shown; this call is not
            // awaited.
            PopupNavigation.Instance.PopAllAsync(true);
            
            var action = await GlobalResources.DisplayPopupMenu(actionsheethead);

            // The next three branches return without changing the filter: for a fixed localized
            // literal, for the Cancel text, or for a first-position entry that is not the waiting
            // text. After the swap, index 0 holds the waiting text, which goes on to its own
            // branch below.
            if (action is "លប់ចោល")
            {
                return;
            }
            else if (action == GlobalResources.Cancel)
            {
                return;
            }
            else if (action != GlobalResources.STR_ApprovesWaitingText && actionsheethead.IndexOf(action) == 0)
            {
                return;
            }
            else if (actionsheethead.IndexOf(action) == 1)
            {
                ((Button)sender).Text = GlobalResources.Filter + ": " + GlobalResources.STR_AllApprovesTitle;
                ((Button)sender).TextColor = Color.FromHex("#155cad");
                FirstApproveButton.Text = GlobalResources.STR_AllApprovesTitle;
            }
            else if (action == GlobalResources.STR_ApprovesWaitingText)
            {
                ((Button)sender).Text = GlobalResources.Filter + ": " + GlobalResources.STR_ApprovesWaitingText;
                ((Button)sender).TextColor = Color.FromHex("#155cad");
                FirstApproveButton.Text = GlobalResources.STR_ApprovesWaitingText;
            }

            // The whole button text, including the Filter prefix, is passed to build the filter
            // value.
            var stringselected = ((Button)sender).Text;

            App.Overtime_Superior_Approve_Val_Cri = await GlobalResources.GetOvertimeSuperiorApproveValCri(false, stringselected);

            #region Get Data List Overtime Approve
            // The reload is posted to the main thread and not awaited, so FilterClicked returns
            // before the list is fetched.
            Device.BeginInvokeOnMainThread(async () => await GetApproveOvertimeAsync());
            #endregion
        }
        #endregion

        #region Refresh in this page function
        /// <summary>
        /// Public reload from the first row that ignores the chosen filter. valCri is the fixed
        /// RefreshAllEmployee and limitRow is 10, whereas GetApproveOvertimeAsync sends the stored
        /// filter and limitRow 0. The range still follows dateselection, and any exception is
        /// swallowed.
        /// </summary>
        public async void onrefreshingview()
        {
            #region Get Data List Overtime Approve
            try
            {
                DateTime now = DateTime.Now;
                var thisMonth = now.Month;
                OvertimeApproveViewModel.currentRow = 1;
                var today = DateTime.Now;
                DateTime monthStart = new DateTime(today.Year, today.Month, 1);
                DateTime monthEnd = monthStart.AddMonths(1).AddDays(-1);

                JObject postData;
                Dictionary<string, string> requestHeaders;
                var Refresh = new JObject();

                if (dateselection.Month != thisMonth || dateselection.Year != now.Year)
                {
                    DateTime selectedStart = dateselection;
                    DateTime selectedEnd = selectedStart.AddMonths(1).AddDays(-1);

                    Refresh.Add("FromDate", selectedStart);
                    Refresh.Add("ToDate", selectedEnd);
                }
                else
                {
                    Refresh.Add("FromDate", monthStart);
                    Refresh.Add("ToDate", monthEnd);
                }
                Refresh.Add("valCri", "RefreshAllEmployee");
                Refresh.Add("RType", "1");
                Refresh.Add("Cur_Row", OvertimeApproveViewModel.currentRow);
                Refresh.Add("limitRow", 10);
                Refresh.Add("showApproved", "0");

                var menuHeader = new Dictionary<string, string>
                {
                    {"currentMenu", "OT Approve"}
                };
                postData = Refresh;
                requestHeaders = menuHeader;

                OvertimeApproveViewModel.PostDataObject = postData;
                OvertimeApproveViewModel.Headers = requestHeaders;
                OvertimeApproveViewModel.IsFirstTimeFunction = true;

                OvertimeApproveViewModel.LoadRefreshCommand.Execute(null);
                OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
                ListViewOvertimeRequest.EndRefresh(false);
                overtime_request_list.IsEnabled = true;
                ListViewOvertimeRequest.IsEnabled = true;
            }
            catch (Exception)
            {
            }
            #endregion
        }
        #endregion

        #region Return date
        /// <summary>
        /// Shows the month list from GlobalResources.GetMonth and writes the pick to btn_date and,
        /// through getDate, to dateselection. It then reloads from row 1 with the stored filter and
        /// limitRow 0. The empty-list grid is hidden before the sheet appears.
        /// </summary>
        private async void dateselectionclicked(object sender, EventArgs e)
        {
            EmployeeBlankListGrid.IsVisible = false;

            var action = await App.Current.MainPage.DisplayActionSheet(GlobalResources.SelectMonth + ":", GlobalResources.ShortCancel, null, GlobalResources.GetMonth());

            // Two cancel literals and an empty string each return, leaving the selection and the
            // list unchanged.
            if (action == "លប់ចោល")
            {
                return;
            }
            else if (action == "Cancel")
            {
                return;
            }
            else if (action == "")
            {
                return;
            }
            else
            {
                btn_date.Text = action;
                dateselection = GlobalResources.getDate(action);
            }
            JObject value;
            Dictionary<string, string> headers;
            var Refresh = new JObject();
            // Only the month number is compared with today here, not the year. The range starts on
            // the first of the selected month rather than at dateselection itself, so a selected
            // 30-day month runs from its 1st to its 30th.
            if (dateselection.Month != DateTime.Now.Month)
            {
                DateTime firstDay = new DateTime(dateselection.Year, dateselection.Month, 1);
                DateTime lastDay = firstDay.AddMonths(1).AddDays(-1);
                Refresh.Add("FromDate", firstDay);
                Refresh.Add("ToDate", lastDay);
            }
            else
            {
                var currentDate = DateTime.Now;
                DateTime firstDay = new DateTime(currentDate.Year, currentDate.Month, 1);
                DateTime lastDay = firstDay.AddMonths(1).AddDays(-1);

                Refresh.Add("FromDate", firstDay);
                Refresh.Add("ToDate", lastDay);

            }
            OvertimeApproveViewModel.currentRow = 1;
            Refresh.Add("valCri", App.Overtime_Superior_Approve_Val_Cri);
            Refresh.Add("RType", "1");
            Refresh.Add("Cur_Row", OvertimeApproveViewModel.currentRow);
            Refresh.Add("limitRow", 0);
            Refresh.Add("showApproved", "0");

            Dictionary<string, string> tmpheader = new Dictionary<string, string>
            {
                {"currentMenu", "OT Approve"}
            };

            value = Refresh;
            headers = tmpheader;

            OvertimeApproveViewModel.PostDataObject = value;
            OvertimeApproveViewModel.Headers = headers;
            OvertimeApproveViewModel.IsFirstTimeFunction = true;
            OvertimeApproveViewModel.LoadRefreshCommand.Execute(null);
            // Unlike the other reload paths, this one leaves the refresh indicator and the list
            // controls' enabled state as they are.
            OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
        }
        #endregion
    }
}
