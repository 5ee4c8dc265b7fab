/*
 * Shows the approvers' status for one leave request. Each time the page appears, it posts
 * LeaveRequestIdval and val to the shared API's GetLeaveApproverById action. It then reads the
 * response's "data" array as ApproverStatusforLeave items and binds them to the list view. When
 * the array is empty, it shows a no-data icon and a localized message instead.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ReviewApproverStatusforLeave
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmReviewApproverStatusforLeave : ContentPage
	{
		/// <summary>
		/// Replaced by the latest deserialized list on each successful load.
		/// </summary>
		private List<ApproverStatusforLeave> ReviewApproverStatusList = new List<ApproverStatusforLeave>();
		public string LeaveRequestIdval;
		public string val;
		private JObject reviewapproverstatus_req_json;
		private ObservableCollection<ApproverStatusforLeave> reviewapproverstatus_req;
		public int leveldata;
		private ResourceManager resmgr;
		private const string ResourceId = "ObveRia.Resources.AppResources";
		/// <summary>
		/// Captured once per page instance and used to localize the empty-list message.
		/// </summary>
		private CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

		public frmReviewApproverStatusforLeave(string leaveRequestIDval, string Val)
		{
			resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
			InitializeComponent();
			LeaveRequestIdval = leaveRequestIDval;
			val = Val;
		}
		/// <summary>
		/// Runs on every appearance, so returning to the page fetches the list again.
		/// </summary>
		private void ContentPage_Appearing(object sender, EventArgs e)
		{
			base.OnAppearing();
			LoadReviewApproverStatus();
		}
		/// <summary>
		/// Declared async void, so the Appearing handler does not wait for the request to finish.
		/// </summary>
		private async void LoadReviewApproverStatus()
		{
			try
			{
				JObject req = new JObject {
					{ "LeaveRequestIdval", LeaveRequestIdval },
                    { "val", val },
				};
				string reviewapproverstatus_apiresponse = await HttpGlobalFunction.HttpPostSharedApi("api", "leaveapprove", "GetLeaveApproverById", req);
				// A reply of "false" skips binding and leaves the previous list and icon state in
				// place, but InsideStack is still enabled below.
				if (reviewapproverstatus_apiresponse != "false")
				{
					reviewapproverstatus_req_json = JObject.Parse(reviewapproverstatus_apiresponse);
					var reviewapproverstatuslistval = JsonConvert.DeserializeObject<List<ApproverStatusforLeave>>(reviewapproverstatus_req_json["data"].ToString());
					ReviewApproverStatusList = reviewapproverstatuslistval;
					if (reviewapproverstatuslistval.Count() > 0)
					{
						Nodataicon.IsVisible = false;
						ListViewReviewApproverStatus.ItemsSource = reviewapproverstatuslistval;
						

					}
					else
					{
						ListViewReviewApproverStatus.ItemsSource = null;
						Nodataicon.IsVisible = true;
						lblreview.Text= resmgr.GetString("You have no Approver", ci);
					}

				}
				// Reached only when parsing and binding raise no exception.
				InsideStack.IsEnabled = true;

			}
			catch (Exception ex)
			{


			}

		}
	}
}
