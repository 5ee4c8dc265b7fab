/*
 * Shows the approver status of one duty swap request, fetched from the shared server API each time
 * the page appears. The constructor stores the swap identifiers and employee value, the Appearing
 * handler triggers the load, and the load sends those values as request parameters. The returned
 * approver list is bound to the list view, or a no-data icon with a localized message is shown
 * instead.
 */
using ObveRia.Helpers;
using ObveRia.Pages.MoreMenu.DutySwapRequest;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Plugin.Multilingual;
using ObveRia.Models.Local;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Resources;

namespace ObveRia.Pages.MoreMenu.DutySwapApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmReviewApproverStatusforDutySwapApprove : ContentPage
    {
        public int DutySwapID;
        public string DutySwapIDval;
        public string empid;
        private JObject reviewapproverstatus_req_json;
        private ObservableCollection<DutySwapApproverModel> reviewapproverstatus_req;
        public int leveldata;
        private const string ResourceId = "ObveRia.Resources.AppResources";

        /// <summary>
        /// Only stores the values; nothing is fetched until the page appears, so they must be set
        /// here before the page is shown.
        /// </summary>
        public frmReviewApproverStatusforDutySwapApprove(int dutyswapid, string dutyswapidval, string val)
        {
            InitializeComponent();
            DutySwapID = dutyswapid;
            DutySwapIDval = dutyswapidval;
            empid = val;
        }
        List<DutySwapApproverModel> ReviewApproverStatusList = new List<DutySwapApproverModel>();
        readonly ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        readonly CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

        /// <summary>
        /// Runs on every appearance, so returning to this page reloads the approver list from the
        /// server.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            base.OnAppearing();
            LoadReviewApproverStatus();
        }
        /// <summary>
        /// Being async void, the caller does not wait for it, and any exception is swallowed by the
        /// empty catch, leaving the page as it was.
        /// </summary>
        private async void LoadReviewApproverStatus()
        {
            try
            {
                var resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
                var ci = CrossMultilingual.Current.CurrentCultureInfo;
                Dictionary<string, string> extraInformation = new Dictionary<string, string>();
                extraInformation.Add("currentMenu", "DutySwap Request");

                var parameter = new JObject();
                parameter.Add("DutySwapID", DutySwapID);
                parameter.Add("DutySwapIDval", DutySwapIDval);
                parameter.Add("val", empid);
                // The helper returns the string "false" on failure, which skips parsing and
                // binding.
                var result = await HttpGlobalFunction.HttpPostSharedApi(
                "api",
                "DutySwap",
                "GetApproverInfoByDutySwapApprove",
                parameter,
                true,
                extraInformation);
                if (result != "false")
                {
                    reviewapproverstatus_req_json = JObject.Parse(result);
                    // Expects a response object whose "data" property is an array, each element
                    // mapped to one DutySwapApproverModel.
                    var reviewapproverstatus_req = JsonConvert.DeserializeObject<List<DutySwapApproverModel>>(reviewapproverstatus_req_json["data"].ToString());
                    ReviewApproverStatusList = reviewapproverstatus_req;
                    if (reviewapproverstatus_req.Count() > 0)
                    {
                        Nodataicon.IsVisible = false;
                        ListViewReviewApproverStatus.ItemsSource = reviewapproverstatus_req;
                    }
                    else
                    {
                        ListViewReviewApproverStatus.ItemsSource = null;
                        Nodataicon.IsVisible = true;
                        // The message text is looked up by this key in the current app culture.
                        lblreview.Text = resmgr.GetString("You have no Approver", ci);
                    }
                }
                // Reached for a "false" result too, but not if parsing or binding throws.
                InsideStack.IsEnabled = true;
            }
            catch
            {
            }
        }
    }
}
