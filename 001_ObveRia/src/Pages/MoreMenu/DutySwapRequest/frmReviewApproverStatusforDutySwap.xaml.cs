/*
 * Shows the approvers for one duty swap request. The constructor stores the request ID, its string
 * form and an employee value. Each time the page appears, the handler starts a load that posts
 * these three values to a shared API with a menu header. The "data" array in the reply fills the
 * list; an empty reply shows a no-data icon and a translated message instead. Any exception is
 * swallowed, leaving the page as it was.
 */
namespace ObveRia.Pages.MoreMenu.DutySwapRequest
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Resources;
	using Xamarin.Forms.Xaml;
	
	
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class frmReviewApproverStatusforDutySwap : global::Xamarin.Forms.ContentPage
	{
		
		public int DutySwapID;
		
		public string DutySwapIDval;
		
		public string empid;
		
		private global::Newtonsoft.Json.Linq.JObject reviewapproverstatus_req_json;
		
		private System.Collections.Generic.List<global::ObveRia.Models.Local.DutySwapApproverModel> ReviewApproverStatusList = new System.Collections.Generic.List<global::ObveRia.Models.Local.DutySwapApproverModel>();
		
		private System.Collections.ObjectModel.ObservableCollection<global::ObveRia.Models.Local.DutySwapApproverModel> reviewapproverstatus_req;
		
		public int leveldata;
		
		private object resmgr = new System.Resources.ResourceManager("ObveRia.Resources.AppResources", typeof(ObveRia.Helpers.TranslateExtension).GetTypeInfo().Assembly);
		
		private object ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
		
		private const string ResourceId = "ObveRia.Resources.AppResources";
		
		public frmReviewApproverStatusforDutySwap(int dutyswapid, string dutyswapidval, string val)
		{
			this.InitializeComponent();
			DutySwapID = dutyswapid;
			DutySwapIDval = dutyswapidval;
			empid = val;
		}
		
		private void ContentPage_Appearing(object sender, System.EventArgs e)
		{
			base.OnAppearing();
			LoadReviewApproverStatus();
		}
		
		/// <summary>
		/// Being async void, callers never await this method, so the empty catch at the end is the
		/// only place its errors are handled.
		/// </summary>
		private async void LoadReviewApproverStatus()
		{
			try{
				ResourceManager resmgr = new ResourceManager(ResourceId, typeof(ObveRia.Helpers.TranslateExtension).GetTypeInfo().Assembly);
				System.Globalization.CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
				System.Collections.Generic.Dictionary<string, string> header = new System.Collections.Generic.Dictionary<string, string>();
				header.Add("currentMenu", "DutySwap Request");
				Newtonsoft.Json.Linq.JObject data = new Newtonsoft.Json.Linq.JObject();
				data.Add("DutySwapID", DutySwapID);
				data.Add("DutySwapIDval", DutySwapIDval);
				data.Add("val", empid);
				// The helper returns the literal string "false" on failure; any other reply is
				// parsed as a JSON object.
				string res = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "DutySwap", "GetApproverInfoByDutySwapRequest", data, true, header);
				if(res != "false"){
					reviewapproverstatus_req_json = Newtonsoft.Json.Linq.JObject.Parse(res);
					// If the reply has no "data" key, the indexer gives null and ToString throws,
					// which the catch swallows, so InsideStack stays disabled.
					var Myclasslist = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ObveRia.Models.Local.DutySwapApproverModel>>(reviewapproverstatus_req_json["data"].ToString());
					ReviewApproverStatusList = Myclasslist;
					if(Myclasslist.Count() > 0){
						Nodataicon.IsVisible = false;
						ListViewReviewApproverStatus.ItemsSource = Myclasslist;
					}else{
						ListViewReviewApproverStatus.ItemsSource = null;
						Nodataicon.IsVisible = true;
						// The message is looked up for the current multilingual culture.
						lblreview.Text = resmgr.GetString("You have no Approver", ci);
					}
				}
				// Also reached when the reply was "false", which enables the stack with the list
				// left unchanged.
				InsideStack.IsEnabled = true;
			}catch{}
		}
	}
}
