/*
 * Loads leave data from the server for the leave-approval screen and pushes the results into
 * view-model state the page binds to. ExecuteItemTabbed fetches the tapped request's employee
 * leave balances, selects the entry matching the request's leave name, and overwrites its Pending
 * count from the locally held request list. ExecuteMultiLeave fetches the detail rows for a
 * multi-leave approval, updates the count label and rebuilds MultiLeaveApproveSource. In both
 * methods the service returns the literal string "false" on failure, which leaves existing state
 * untouched.
 */
using ObveRia.Models.Local;
using ObveRia.Services.LeaveApproveService;
using ObveRia.Util;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Acr.UserDialogs;
using ObveRia.ViewModels;
using OBVERIA.ViewModels;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using ObveRia.Models;
using Newtonsoft.Json;
using System.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Rg.Plugins.Popup.Extensions;
using Plugin.LocalNotification;

namespace ObveRia.ViewModels.LeaveApproveViewModel
{
    public partial class LeaveApproveViewModel : BaseViewModel
    {
        async Task ExecuteItemTabbed()
        {
            try
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Clear();
                // Sent as a request header so the server evaluates the call in the context of the
                // Leave Request menu.
                headers.Add("currentMenu", "Leave Request");

                JObject param = new JObject();
                param.Add("FromDate", DateTime.Now.AddDays(-100).ToString());

                JObject Condition = new JObject();

                Condition.Add("IsInit", true);
                Condition.Add("valCri", "");
                Condition.Add("NormalView", true);

                // Asks for the first page, starting at row 1 with at most 10 rows, and excludes
                // approved entries.
                Condition.Add("Cur_Row", 1);
                Condition.Add("limitRow", 10);
                Condition.Add("showApproved", false);

                Condition.Add("EmployeeID", Tab_Request.val);

                // The balances are for the employee of the tapped request, identified by
                // Tab_Request.val.
                var resultStringHistory = await _DataClient.GetList("LeaveRequest", "GetLeaveTakenBalanceForLeaveRequest", Condition, true, headers);

                if (resultStringHistory != "false")
                {
                    this.objLeaveHistory = JObject.Parse(resultStringHistory);

                    LST_LEAVE_HISTORY = JsonConvert.DeserializeObject<List<LeaveHistory>>(this.objLeaveHistory["data"].ToString());
                }

                if (Tab_Request != null)
                {
                    // Takes the first entry whose leave name matches; if none matches,
                    // LEAVE_HISTORY keeps whatever it held before.
                    foreach (var ll in LST_LEAVE_HISTORY)
                    {
                        if (ll.LeaveName == Tab_Request.LeaveName)
                        {
                            LEAVE_HISTORY = ll;
                            break;
                        }
                    }

                    // Status is lowercased before comparing, so "Pending" and "PENDING" are both
                    // counted.
                    var query = GLOBAL_LEAVE_REQUEST_LIST.Where(o => o.LeaveName == Tab_Request.LeaveName.ToString()).Where(o => o.Status.ToLower() == "pending");

                    // The server's pending figure is replaced by this local count.
                    LEAVE_HISTORY.Pending = query.Count();
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }


        }

        async Task ExecuteMultiLeave()
        {
            UserDialogs.Instance.ShowLoading("...", MaskType.Black);

            JObject param = new JObject();

            param.Add("val", _LeaveRequest_Param.val);
            param.Add("FromDate", _LeaveRequest_Param.FromDate);
            param.Add("ToDate", _LeaveRequest_Param.ToDate);
            param.Add("LeaveId", _LeaveRequest_Param.LeaveID);
            param.Add("EnrollNumber", _LeaveRequest_Param.EnrollNumber);
            param.Add("EmployeeName", _LeaveRequest_Param.EmployeeName);
            param.Add("LeaveName", _LeaveRequest_Param.LeaveName);
            // The first call sends whatever flag the view model already held; every call after
            // this one sends true, because it is set right after the request.
            param.Add("ReloadTime_Pending", ReloadTime_Pending);
            param.Add("IncludeResign_ThisMonth", isIncludeResignthisMonth);

            var resultString = await _DataClient.GetListShare("api", "LeaveApprove", "GetLeaveMultiApproveDetailList", param, true, Headers);

            // This runs whether or not the request succeeded.
            ReloadTime_Pending = true;

            if (resultString != "false")
            {
                try
                {
                    JObject resultObj;
                    resultObj = JObject.Parse(resultString);

                    JsonMultiLeaveApproveList = JsonConvert.DeserializeObject<List<LeaveRequest>>(resultObj["data"].ToString());

                    // The label shows the count before null entries are skipped, so it can exceed
                    // the number of rows shown.
                    LblLaveRequestCount = JsonMultiLeaveApproveList.Count().ToString();

                    // The source is cleared and refilled in place, so bound lists see the changes
                    // through the same collection.
                    MultiLeaveApproveSource.Clear();

                    if (JsonMultiLeaveApproveList.Count() > 0)
                    {
                        foreach (var item in JsonMultiLeaveApproveList)
                        {
                            if (item != null)
                            {
                                MultiLeaveApproveSource.Add(item);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GlobalFunctions.SendToAppCenter(ex);
                    UserDialogs.Instance.HideLoading();
                }
            }

            // The loading overlay is hidden here on both the success path and the "false" path.
            UserDialogs.Instance.HideLoading();
        }
    }
}
