/*
 * Shows the approver status for one attendance request. The page keeps the request ID and a second
 * value passed in by its creator, and each time it appears it posts both to the shared attendance
 * request API. The "data" array of a successful reply becomes attendance request items, which fill
 * the list view and a static list that other code can reach. An empty array shows a no-data icon
 * and a localized message instead. The inner stack is enabled once the call returns, whether or
 * not the reply was "false".
 */
using ObveRia.Helpers;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Multilingual;

namespace ObveRia.Pages.AttendanceRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewApproverStatusAttendancePage : ContentPage
    {
        public string AttendanceRequestIDval;
        public string val;
        /// <summary>
        /// Because this list is static, the latest loaded list outlives this page instance. It is
        /// replaced on every successful load, even when the new list is empty.
        /// </summary>
        public static List<Models.Local.AttendanceRequest> GLOBAL_APPROVER_LIST = new List<Models.Local.AttendanceRequest>();
        private List<Models.Local.AttendanceRequest> ReviewApproverStatusList = new List<Models.Local.AttendanceRequest>();
        private JObject reviewapproverstatus_req_json;
        private ObservableCollection<Models.Local.AttendanceRequest> reviewapproverstatus_req;

        public int leveldata;
        public ReviewApproverStatusAttendancePage(string attRequestIDval, string Val)
        {
            InitializeComponent();
            this.AttendanceRequestIDval = attRequestIDval;
            this.val = Val;
        }
        /// <summary>
        /// This runs on every appearance, so coming back to the page reloads the list from the
        /// server.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            base.OnAppearing();
            LoadReviewApproverStatus();

        }

        /// <summary>
        /// This method is async void, so exceptions from the request or from parsing are not passed
        /// back to the handler that starts it.
        /// </summary>
        private async void LoadReviewApproverStatus()
        {
            ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            Dictionary<string, string> addHeader = new Dictionary<string, string>() { { "currentMenu", "Attendance Request" } 
            };
            JObject AttendanceRequestID_params = new JObject();
            AttendanceRequestID_params.Add("AttendanceRequestIDval", AttendanceRequestIDval);
            AttendanceRequestID_params.Add("val", val);
          
            var getapprover_api_res =
                    await HttpGlobalFunction.HttpPostSharedApi("api", "attendancerequest", "GetApproverInfoByAttRequest", AttendanceRequestID_params, true, addHeader);
            // The helper signals failure with the literal string "false". In that case the list,
            // the icon and the label keep their earlier state.
            if (getapprover_api_res != "false")
            {
                reviewapproverstatus_req_json = JObject.Parse(getapprover_api_res);

                var reviewapproverstatuslist = JsonConvert.DeserializeObject<List<Models.Local.AttendanceRequest>>(reviewapproverstatus_req_json["data"].ToString());

                ReviewApproverStatusList = reviewapproverstatuslist;

                GLOBAL_APPROVER_LIST = reviewapproverstatuslist;

                // A count of zero, for example from an empty "data" array, clears the item source
                // and shows the localized "no approver" text.
                if (reviewapproverstatuslist.Count() > 0 )
                {
                    Nodataicon.IsVisible = false;
                    ListViewReviewApproverStatus.ItemsSource = reviewapproverstatuslist;
                }
                else
                {
                    ListViewReviewApproverStatus.ItemsSource = null;
                    Nodataicon.IsVisible = true;
                    lblreview.Text = resmgr.GetString("You have no Approver", ci);
                }


            }
            InsideStack.IsEnabled = true;
        }
    }
}
