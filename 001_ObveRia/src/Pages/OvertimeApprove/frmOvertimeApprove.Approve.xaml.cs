/*
 * Approve and reject both run DecideAsync, passing 1 or 0. DecideAsync takes either the row handed
 * over through approverejectvalues or the current multi-selection. It asks for confirmation or an
 * approve type, posts all rows in one body, turns the server's data code into a localized message
 * and calls OnAppearing to reload the page. approverejectvalues has to be set by the tap handler
 * before DecideAsync runs, and it is cleared on every call. The nested static classes hold the GPS
 * approval's shared location fields, its single-request post and the permission fallback used
 * after that post fails.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Models.Local;
using ObveRia.Pages.OvertimeApprove.SingleorDoubleOT;
using ObveRia.Util;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace ObveRia.Pages.OvertimeApprove
{
    /// <summary>
    /// Deciding overtime requests from the approve list: the row swiped open (its
    /// tap carries the row) or, in multi-select mode, the selected rows are decided in one
    /// api/OTApprove/SaveMultiOTApprove call; where the setting asks (App._OtApproveType "1") the
    /// single/double OT popup picks the approve type.
    /// </summary>
    public partial class frmOvertimeApprove : ContentPage
    {
        static class ServiceURI
        {
            public const int RecordPerPage = 10;
        }

        /// <summary>The approver's place sent with a GPS approval (btnGPS_Approve_Click).</summary>
        static class LocationApproveHandling
        {
            public static string CurrentLocationId = "";
            public static string StrCurrentDevice = "";
            public static string CurrentDeviationReason = "";
            public static bool CurrentIsDeviated;
        }

        /// <summary>
        /// The GPS approval of one request (btnGPS_Approve_Click): approved with its GPS check-in
        /// and check-out times as the approved span through api/OTApprove/SaveOTApprove. The answer
        /// is the success message when the server accepts it, else the server's answer.
        /// </summary>
        static class OvertimeApproveTransactions
        {
            public static async Task<string> OvertimeDoApprovedAsync(JObject item, bool isApprove)
            {
                var body = new JObject
                {
                    { "IsApprove", isApprove ? 1 : 0 },
                    { "AttendanceRequestIDval", item["AttendanceRequestIDval"] },
                    { "ApproveFrom", item["ApproveFrom"] },
                    { "ApproveTo", item["ApproveTo"] },
                    { "ApproveReason", item["OT_COMMENT"] },
                };
                var headers = new Dictionary<string, string> { { "currentMenu", "OT Approve" } };
                string result = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveOTApprove", body, true, headers);
                // A response of exactly "false" is treated as code "0" without parsing. Otherwise
                // the JSON's "data" value is read as text, and a missing "data" gives null.
                string code = result == "false" ? "0" : JObject.Parse(result).GetValue("data")?.ToString();
                // Only "1" becomes the success message. A "false" response therefore comes back as
                // "0", and any other code, or null, is handed back unchanged.
                return code == "1" ? ObveRia.Resources.AppResources.Success_ShowRequestID_Mess : code;
            }
        }

        /// <summary>After a failed GPS approval: without location permission the user starts again.</summary>
        class ServiceCommon
        {
            public static readonly ServiceCommon _serviceCommon = new ServiceCommon();

            /// <summary>
            /// A null error, or one whose text lacks "PermissionException", leaves the current page
            /// in place. A match replaces the whole MainPage with the splash page.
            /// </summary>
            public void RedirectLoginPageNoLocationPermission(string error)
            {
                if (error != null && error.Contains("PermissionException"))
                    Application.Current.MainPage = new ObveRia.Pages.Splash.SplashPage();
            }
        }

        int ReCalApprove, DivApprove, calwhile, calwhileResult, wloopCount;
        bool FirstOnLoad;

        /// <summary>
        /// Each read copies the selection into a new list and keeps only OvertimeRequest rows, so
        /// later selection changes don't alter a list already taken.
        /// </summary>
        IEnumerable<OvertimeRequest> SelectedOvertimeApproveItems =>
            ListViewOvertimeRequest.SelectedItems.OfType<OvertimeRequest>().ToList();

        Task LoadApproveAsync() => DecideAsync(1);

        Task LoadRejectAsync() => DecideAsync(0);

        async Task DecideAsync(int isApprove)
        {
            // The tap's parameter is the swiped row. Clearing the field right after reading it
            // means a later press without a new tap falls back to the multi-selection.
            var swiped = (approverejectvalues as TappedEventArgs)?.Parameter as OvertimeRequest;
            approverejectvalues = null;
            // A swiped row takes precedence, so the selection is ignored whenever a tap handed one
            // over.
            var items = swiped != null ? new List<OvertimeRequest> { swiped } : SelectedOvertimeApproveItems.ToList();
            titleMessage = resmgr.GetString("OvertimeApprove", ci);
            // With nothing chosen, the user is told to select an item and no request is sent.
            if (items.Count == 0)
            {
                await DisplayAlert(titleMessage, resmgr.GetString("SelectItem", ci), "OK");
                return;
            }
            string verb = isApprove == 1 ? "approve" : "reject";
            // The English sentence itself is the resource key. For example, approving two rows
            // looks up "Are you sure you want to approve these requests?".
            ConfirmMessage = resmgr.GetString("Are you sure you want to " + verb + (items.Count == 1 ? " this request?" : " these requests?"), ci);
            int? approveType = null;
            // Only approving with the setting "1" goes through the popup. Rejects and other
            // settings use the plain confirmation dialog.
            if (isApprove == 1 && App._OtApproveType == "1")
            {
                // The completion source turns either the popup's message or its closing into one
                // awaitable result. TrySetResult keeps whichever comes first, so a pick followed
                // by the popup closing still yields the picked type.
                var picked = new TaskCompletionSource<int?>();
                var popup = new SingleorDoubleOTPopupPage(swiped != null ? "Swap" : "Multi", ConfirmMessage);
                // The argument is read dynamically, so its otapprovetype member must exist and
                // convert to int.
                MessagingCenter.Subscribe<SingleorDoubleOTPopupPage, object>(this, "OTApproveType", (s, arg) => picked.TrySetResult((int)((dynamic)arg).otapprovetype));
                popup.Disappearing += (s, e) => picked.TrySetResult(null);
                await PopupNavigation.Instance.PushAsync(popup, true);
                approveType = await picked.Task;
                MessagingCenter.Unsubscribe<SingleorDoubleOTPopupPage, object>(this, "OTApproveType");
                // Closing the popup without a pick gives null, which cancels the whole decision.
                if (approveType == null)
                    return;
            }
            else if (!await DisplayAlert(resmgr.GetString("Confirmation", ci), ConfirmMessage,
                resmgr.GetString(isApprove == 1 ? "Approve" : "Reject", ci), resmgr.GetString("Cancel", ci)))
            {
                return;
            }

            // The image fields are cleared on the listed rows themselves, so they are posted as
            // nulls instead of image data and stay cleared afterwards.
            foreach (var item in items)
            {
                item.EmployeeImage = null;
                item.EmployeeDefaultImage = null;
                if (approveType != null)
                    item.ApproveType = approveType.Value;
            }
            // The body is {"data": [rows], "IsApprove": 0 or 1}, plus a top-level ApproveType when
            // one was picked; each row carries that type as well.
            var body = new JObject { { "data", JToken.Parse(JsonConvert.SerializeObject(items)) }, { "IsApprove", isApprove } };
            if (approveType != null)
                body.Add("ApproveType", approveType.Value);
            var headers = new Dictionary<string, string> { { "currentMenu", "OT Approve" } };
            string result = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveMultiOTApprove", body, true, headers);
            string code = result == "false" ? "0" : JObject.Parse(result).GetValue("data")?.ToString();
            // Codes "1", "2", "0" and "3" map to localized texts. Any other value, including null
            // from a missing data field, is shown as the message itself.
            if (code == "1")
                message = resmgr.GetString(isApprove == 1 ? "ApproveSuccess" : "RejectSuccess", ci);
            else if (code == "2")
                message = resmgr.GetString("NotificationMail", ci);
            else if (code == "0" || code == "3")
                message = resmgr.GetString(isApprove == 1 ? "ApproveFail" : "RejectFail", ci);
            else
                message = code;
            await DisplayAlert(titleMessage, message, "OK");
            // OnAppearing is called directly so the page reloads after every outcome.
            OnAppearing();
        }
    }
}
