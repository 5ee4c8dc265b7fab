/*
 * Holds the list cell template and the tap handlers for applying for and cancelling a leave
 * request in this detail view. Cancelling runs in a fixed order: an offline check, a user
 * confirmation, a delete call to the service, a mobile log entry, and then, only if the delete
 * succeeded, a status update and a ChangeStatus post. The handlers share the itmRequest item, the
 * view's date pickers and labels, and the logged-in user kept in Application.Current.Properties.
 */
using System;
using Acr.UserDialogs;
using ObveRia.Models;
using ObveRia.Resources;
using ObveRia.Services;
using ObveRia.Services.DataService;
using ObveRia.Statics;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Extensions;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove;

public partial class frmLeaveRequestDetail
{
    /// <summary>
    /// Builds a Telerik list cell that shows the bound LabelName text with a one-unit-high
    /// separator line beneath it. Colours are set through dynamic resources, so the cell follows
    /// theme changes at runtime.
    /// </summary>
    static DataTemplate methCreateLabelItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var cell = new ListViewTemplateCell();

            var rootLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            rootLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var rowLayout = new StackLayout
            {
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rowLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var labelLayout = new StackLayout
            {
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };

            var label = new Label();
            label.SetBinding(Label.TextProperty, "LabelName");
            label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            labelLayout.Children.Add(label);
            rowLayout.Children.Add(labelLayout);
            rootLayout.Children.Add(rowLayout);

            var separator = new BoxView
            {
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 1
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
            rootLayout.Children.Add(separator);

            cell.View = rootLayout;
            return cell;
        });
    }

    async void methLeaveAppTapped()
    {
        // Returns early while a UserDialogs dialog is showing, so a tap cannot open the popup on
        // top of it.
        if (UserDialogs.Instance.IsShowing) return;
        var filterPage = new PopupViews.popLeaveApp();
        // The current request is handed to the popup before it is pushed, so the popup has it from
        // the start.
        filterPage.methPassedItem(itmRequest);
        await Navigation.PushPopupAsync(filterPage);
    }

    async void methLeaveCancelTapped()
    {
        // Cancelling needs the server, so in offline mode the handler only shows a message and
        // stops.
        if (App.isOfflineMode)
        {
            await UserDialogs.Instance.AlertAsync(ConstantResources.txtOfflineModeMessage,
                AppResource.strApplicationTitle, AppResource.txt_GeneralBtnOk);
            return;
        }
        bool result = await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.ConfirmAsync("คุณต้องการยกเลิกใบลาหรือไม่?",
            "Confirmation Dialog", "ตกลง", "ยกเลิก");

        if (result != true)
        {
            return;
        }
        // From here on, the loading overlay must be hidden and disposed on every exit. Both the
        // status failure branch and the end of the method do this.
        var loading = UserDialogs.Instance.Loading(AppResource.txt_Loading, null, "", true, MaskType.Black);
        double wkg = 0;
        double llh = 0;
        // Works out the two hour values sent with the delete. For example, a STRING1 of "3" gives
        // wkg 3 and llh 5 (8 minus 3). An empty or unparseable STRING1 leaves both at 0, because
        // TryParse writes 0 on failure and llh is never set.
        if (!string.IsNullOrEmpty(itmRequest.STRING1))
        {
            if (double.TryParse(itmRequest.STRING1.ToString(), out wkg))
                llh = 8 - wkg;
        }

        // The reference id is the displayed id with the cmnLeaveReq text removed. The dates are
        // rebuilt from yyyy-MM-dd strings, so they carry midnight. The year falls back to the
        // current year when no ItmUsers is stored.
        var boolResult = await ServiceActions.Instance.methDeleteLeaveRequest(
            externalIdItmLeaveReq.Text?.Replace(AppResource.cmnLeaveReq, ""),
            DateTime.Parse(datePickerDateFrom.Date.ToString("yyyy-MM-dd")),
            DateTime.Parse(datePickerDateTo.Date.ToString("yyyy-MM-dd")),
            Application.Current.Properties[ConstantSettings.ItmUserLogIn] is ItmUsers us ? us.ITM_YEAR : DateTime.Now.Year,
            wkg, llh);

        #region Mobile Logs

        // The log entry is built and stored whether or not the delete succeeded. The user name
        // falls back to a fixed label when no ItmUsers is stored.
        var strUName = Application.Current.Properties[ConstantSettings.ItmUserLogIn] is not ItmUsers us1
            ? "mobile user"
            : us1.NAME;

        var logs = new MobileLogs
        {
            LateReason = "",
            LateTime = DateTime.Now.ToString("hh:mm:ss"),
            AppVersion = CrossLatestVersion.Current.InstalledVersionNumber,
            DeviceSerialId = Preferences.Get(ConstantSettings.PrefUuid, string.Empty),
            LocationName = "",
            LocationAddress = null,
            LocationLat = null,
            LocationLong = null,
            ReasonReject = null,
            DocumentNumber = DateTime.Parse(datePickerDateFrom.Date.ToString("yyyy-MM-dd")).ToString("dd/MM/yyyy"),
            RejectedDate = null,
            RegisterSerialNumber = Preferences.Get(ConstantSettings.PrefUuid, string.Empty),
            VerifyDeviceCheck = null,
            DocumentType = AppResource.strReqLeave,
            MobileLogsDesc =
                $" {AppResource.txt_ReqtedLeaveFrom}  {strUName},  From  {DateTime.Parse(datePickerDateFrom.Date.ToString("yyyy-MM-dd"))} " +
                $"{AppResource.txt_To} {DateTime.Parse(datePickerDateTo.Date.ToString("yyyy-MM-dd"))}",
            RefId = externalIdItmLeaveReq.Text?.Replace(AppResource.cmnLeaveReq, ""),
            DocumentStatus = labelLeaveStatus.Text,
            ActionTaken = AppResource.txt_Leave_Cancel,
            SubmittedBy = strUName,
            ActionTime = DateTime.Now.ToString("hh:mm:ss"),
            DocumentDate = DateTime.Parse(datePickerDateFrom.Date.ToString("yyyy-MM-dd")).ToString("dd/MM/yyyy"),
            EmployeeId = Application.Current.Properties[ConstantSettings.PrefUserId] is string s
                ? int.Parse(s)
                : 0,
            ActionDay = DateTime.Now.ToString("dd-MM-yyyy"),
            MobileLogId = 0,
            StatusCode = 0
        };

        // The log is awaited before the result is checked, so it is stored before any alert
        // appears.
        await methMobileLogStore(logs);

        #endregion



        // After a successful delete, the leave status is set to cancelled. If that call fails, the
        // method ends without showing an alert.
        if (boolResult)
        {
            boolResult = await ServiceActions.Instance.methLeaveAppStatus(
                                       itmRequest.ID, AppResource.txt_Leave_Cancel, "");
            if (!boolResult)
            {
                loading?.Hide();
                loading?.Dispose();
                return;
            }

            // The ChangeStatus payload is keyed by the request's ID_USER and uses the from-date in
            // dd/MM/yyyy form as its document number.
            var jsonData = JsonConvert.SerializeObject(new
            {
                RefId = itmRequest.ID_USER,
                DocumentNo = DateTime.Parse(datePickerDateFrom.Date.ToString("yyyy-MM-dd")).ToString("dd/MM/yyyy"),
                Status = AppResource.txt_Leave_Cancel,
                DocumentType = AppResource.strReqLeave
            });

            var postResponse = await ServiceActions.Instance.methPostService(jsonData, "ChangeStatus");

            // Any non-null response from the post counts as success for this alert.
            await UserDialogs.Instance.AlertAsync(postResponse != null ? AppResource.txtSaveSuccessMessage : ConstantResources.txtStatusErrorMessage,
                AppResource.strApplicationTitle, AppResource.txt_GeneralBtnOk);


        }
        else
            await UserDialogs.Instance.AlertAsync(ConstantResources.txtStatusErrorMessage,
                AppResource.strApplicationTitle, AppResource.txt_GeneralBtnOk);

        // Reached on both the success path and the failed-delete path. Only the status failure
        // branch leaves earlier.
        var loadingDialog = loading;
        loadingDialog?.Hide();
        loadingDialog?.Dispose();
    }
}
