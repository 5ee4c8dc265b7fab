using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Threading;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace ObveRia.Pages.LeaveApprove
{
    /// <summary>
    /// The constructors the callers use (the approve lists, a notification) and the detail
    /// page's state.
    /// </summary>
    public partial class frmLeaveRequestDetail : ContentPage
    {
        ViewModels.LeaveApproveViewModel.LeaveApproveViewModel LeaveApproveViewModel;
        dynamic resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        string loadingStatus = "", titleMessage = "", message = "", LoadingMessage = "";
        string LoginUserId = "";
        string IsFinalApproverSetting = "";
        /// <summary>Set by the one-argument form: the page loads the request of this id.</summary>
        string _LEAVE_REQUESTID;
        bool ShoworNot;
        LeaveHistory par_history;
        LeaveRequest objSelectedLeaveApprove;
        LeaveRequestApprover lstEmpApprover;
        string app_req_json_string;
        JObject leaveRequestJson, objLeavesType, leave_app_json;
        List<Leave> LeaveType = new List<Leave>();
        string base64Extension = "";
        string base64_testimonial1, base64_testimonial2, base64_testimonial3;
        string[] arr_base64_testimonial = new string[3];
        byte[] byte1, byte2, byte3;
        int CurrentLeaveID;
        LabelModel selectedLabel = new LabelModel();
        string LabelName = "";
        int currentRowLabel;
        CancellationTokenSource throttleCts = new CancellationTokenSource();
        bool IsLabelBusy, _IsLoadOnDemandLabel;
        List<LabelModel> LabelList = new List<LabelModel>();
        ObservableCollection<LabelModel> LabelCollection = new ObservableCollection<LabelModel>();

        /// <summary>From a notification or a push message: the id of the request to show.</summary>
        public frmLeaveRequestDetail(string leaveRequestID) : this()
        {
            _LEAVE_REQUESTID = leaveRequestID;
            LeaveApproveViewModel = new ViewModels.LeaveApproveViewModel.LeaveApproveViewModel(this);
            selected_Leave = new LeaveHistory();
        }

        /// <summary>From the approve lists: the tapped request, its employee's name, the leave
        /// chosen for it (none: its own) and the list it came from.</summary>
        public frmLeaveRequestDetail(LeaveRequest leaveRequest, string employeeName, LeaveHistory selectedLeave, string fromSelection) : this()
        {
            this.leaveRequest = leaveRequest;
            txtEmpName.Text = employeeName;
            selected_Leave = selectedLeave ?? new LeaveHistory();
            LeaveApproveViewModel = new ViewModels.LeaveApproveViewModel.LeaveApproveViewModel(this);
            LeaveApproveViewModel.FromSelection = fromSelection;
        }
    }
}
