/*
 * Fetches and shows the approver status list for one overtime request. Appearing triggers the
 * load, which posts the two constructor values with an "OT Request" menu header to the shared API.
 * A reply other than "false" is parsed, and its "data" array becomes the list shown, or a
 * localized "no approver" message when it is empty. The result is also stored in a static list
 * shared by every instance.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewApproverStatusPage : ContentPage
    {

        private List<OvertimeRequest> ReviewApproverStatusList = new List<OvertimeRequest>();
        public string AttendanceRequestIDval;
        public string val;
        private JObject reviewapproverstatus_req_json;
        private ObservableCollection<OvertimeRequest> reviewapproverstatus_req;
        public int leveldata;
        /// <summary>
        /// Replaced by the latest successful load on any instance of this page, not added to.
        /// </summary>
        public static List<OvertimeRequest> GLOBAL_APPROVER_LIST = new List<OvertimeRequest>();
        public ReviewApproverStatusPage(string attRequestIDval, string Val)
        {
            InitializeComponent();
            AttendanceRequestIDval = attRequestIDval;
            val = Val;
        }

        /// <summary>
        /// Runs on every appearance, so the request is sent again each time the page is shown.
        /// </summary>
        void ContentPage_Appearing(System.Object sender, System.EventArgs e)
        {
            base.OnAppearing();

            LoadReviewApproverStatus();
        }

        private async void LoadReviewApproverStatus()
        {

            // The resource manager and culture are used only for the empty-list message.
            var resmgr = new System.Resources.ResourceManager("ObveRia.Resources.AppResources",
            typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("currentMenu", "OT Request");
            JObject request_json = new JObject();
            request_json.Add("AttendanceRequestIDval", AttendanceRequestIDval);
            request_json.Add("val", val);
            var requestcontent = await HttpGlobalFunction.HttpPostSharedApi("api", "otrequest", "GetApproverInfoByOTRequest", request_json, true, headers);
            // The string "false" marks a failed request; the list and its empty state are then
            // left as they were.
            if (requestcontent != "false")
            {
                reviewapproverstatus_req_json = JObject.Parse(requestcontent);
                // Expects "data" to be a JSON array of approver entries.
                List<OvertimeRequest> approverList = JsonConvert.DeserializeObject<List<OvertimeRequest>>(reviewapproverstatus_req_json["data"].ToString());
                ReviewApproverStatusList = approverList;
                GLOBAL_APPROVER_LIST = approverList;
                if (approverList.Count() > 0)
                {
                    Nodataicon.IsVisible = false;
                    ListViewReviewApproverStatus.ItemsSource = approverList;
                }
                else
                {
                    ListViewReviewApproverStatus.ItemsSource = null;
                    Nodataicon.IsVisible = true;
                    lblreview.Text = resmgr.GetString("You have no Approver", ci);
                }
            }
            // This runs whether or not the request succeeded.
            InsideStack.IsEnabled = true;
        }
    }
}
