/*
 * Loads and shows the approver entries for one claim request each time the page appears. The
 * constructor stores the claim ID and a second value. The Appearing handler then calls
 * LoadReviewApproverStatus, which posts both values to the shared API and deserializes the
 * response's "data" array into ClaimRequest items. It either binds them to the list view or shows
 * the no-data icon with a localized message. The parsed list is also published through a static
 * field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace ObveRia.Pages.ClaimRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimReviewApproverStatusPage : ContentPage
    {
        public string ClaimRequestIDval;
        public string val;
        private JObject reviewapproverstatus_req_json;
        private ObservableCollection<ClaimRequest> reviewapproverstatus_req;
        /// <summary>
        /// Static, so it is shared by every instance of this page and replaced by whichever
        /// instance last loaded successfully.
        /// </summary>
        public static List<ClaimRequest> GLOBAL_APPROVER_LIST = new List<ClaimRequest>();
        List<ClaimRequest> ReviewApproverStatusList = new List<ClaimRequest>();

        public int leveldata;

        public ClaimReviewApproverStatusPage(string claimRequestIDval, string Val)
        {
            InitializeComponent();
            ClaimRequestIDval = claimRequestIDval;
            val = Val;
        }

        void ContentPage_Appearing(object sender, EventArgs e)
        {
            base.OnAppearing();
            LoadReviewApproverStatus();
        }

        private async void LoadReviewApproverStatus()
        {
            var resmgr = new System.Resources.ResourceManager("ObveRia.Resources.AppResources", typeof(ObveRia.Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            Dictionary<string, string> option = new Dictionary<string, string>();
            option.Add("currentMenu", "ClaimRequest");
            JObject request = new JObject();
            request.Add("ClaimRequestIDval", ClaimRequestIDval);
            request.Add("val", val);
            // The helper returns the response body as a string, with the literal "false" standing
            // for a failed call.
            var response = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "GetApproverInfoByClaimRequest", request, true,null);
            // On failure nothing is rebound, so the list view and both list fields keep whatever
            // an earlier load left.
            if (response != "false")
            {
                
                reviewapproverstatus_req_json = JObject.Parse(response);
                // This local shadows the field of the same name, which is why it is copied into
                // this.ReviewApproverStatusList below.
                List<ClaimRequest> ReviewApproverStatusList = JsonConvert.DeserializeObject<List<ClaimRequest>>(reviewapproverstatus_req_json["data"].ToString());

                this.ReviewApproverStatusList = ReviewApproverStatusList;
                GLOBAL_APPROVER_LIST = ReviewApproverStatusList;

                if (ReviewApproverStatusList.Count() > 0)
                {
                    Nodataicon.IsVisible = false;
                    ListViewReviewApproverStatus.ItemsSource = ReviewApproverStatusList;
                }
                else
                {
                    ListViewReviewApproverStatus.ItemsSource = null;
                    Nodataicon.IsVisible = true;
                    // Looks up the message by key in the culture chosen through CrossMultilingual.
                    lblreview.Text = resmgr.GetString("You have no Approver", ci);
                }

            }

            // Reached on both success and failure, so the stack is enabled whatever the call
            // returned.
            InsideStack.IsEnabled = true;
        }
    }
}
