/*
 * Shows the attendance records whose Absent count is above zero, or an empty-state view when there
 * are none. The two-argument constructor wires the floating menu items, each of which pushes
 * another report page, and calls Main, which reuses the app-wide cached attendance response or
 * requests the current month. The three-argument constructor hides that menu and always requests
 * the given month. Both paths parse the response's "data" array into AttendanceDetail items,
 * filter them, and bind them to ListAbsent. Each time the page appears, the pages between the
 * dashboard root and this page are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveRia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;
using System.Reflection;
using System.Resources;
using Newtonsoft.Json.Linq;
using ObveRia.Models.Local;
using Newtonsoft.Json;
using ObveRia.Util;
using Acr.UserDialogs;

namespace ObveRia.Pages.Reports.DashboardDetail
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmAbsent : ContentPage
	{
		/// <summary>
		/// status1 and dashboard1 are passed on to every page the menu pushes; if either is null,
		/// the data request is skipped and the empty state is shown.
		/// </summary>
		public string status1 = "";
		public JToken dashboard1 = "";
		List<AttendanceDetail> AttendanceLog = new List<AttendanceDetail>();
		private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

		private JObject att_json;
		private const string ResourceId = "ObveRia.Resources.AppResources"; 
		/// <summary>
		/// Used with ci so that GetString("Loading", ci) returns the loading text for the current
		/// language.
		/// </summary>
		private readonly dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
		private dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
		string LoadingMessage = string.Empty;

		public frmAbsent(string status, JToken dashboard)
		{
			this.status1 = status;
			this.dashboard1 = dashboard;
			InitializeComponent();
			try
			{
				Main();
				// Dims Cover2 to 0.2 while the menu is revealed and restores full opacity when it
				// is closed.
				MenuButton2.ExtraCommand = new Command(async () =>
				{
					if (MenuButton2.isRevealed)
					{
						Cover2.Opacity = 0.2;
					}
					else { Cover2.Opacity = 1; }
				});

				// Each menu item collapses the menu and resets the cover before pushing its page
				// with the same status and dashboard values.
				MenuNewAttendance2.OnClickCommand = new Command(async () =>
				{
					MenuButton2.Collapse();
					Cover2.Opacity = 1;
					await Navigation.PushAsync(new frmAttendance(this.status1, this.dashboard1));
				});

				MenuNewAbsent2.OnClickCommand = new Command(async () =>
				{
					MenuButton2.Collapse();
					Cover2.Opacity = 1;
					// Pushes a fresh instance of this same page.
					await Navigation.PushAsync(new frmAbsent(this.status1, this.dashboard1));
				});

				MenuNewApprove2.OnClickCommand = new Command(async () =>
				{
					MenuButton2.Collapse();
					Cover2.Opacity = 1;
					await Navigation.PushAsync(new frmLeave(this.status1, this.dashboard1));
				});

				MenuNewLate2.OnClickCommand = new Command(async () =>
				{
					MenuButton2.Collapse();
					Cover2.Opacity = 1;
					await Navigation.PushAsync(new frmLate(this.status1, this.dashboard1));
				});

				MenuNewOff2.OnClickCommand = new Command(async () =>
				{
					MenuButton2.Collapse();
					Cover2.Opacity = 1;
					await Navigation.PushAsync(new frmOffDay(this.status1, this.dashboard1));
				});

				MenuNewOverTime2.OnClickCommand = new Command(async () =>
				{
					MenuButton2.Collapse();
					Cover2.Opacity = 1;
					await Navigation.PushAsync(new frmOverTime(this.status1, this.dashboard1));
				});

				MenuNewEarly2.OnClickCommand = new Command(async () =>
				{
					MenuButton2.Collapse();
					Cover2.Opacity = 1;
					await Navigation.PushAsync(new frmEarlyout(this.status1, this.dashboard1));
				});

				MenuNewPending2.OnClickCommand = new Command(async () =>
				{
					MenuButton2.Collapse();
					Cover2.Opacity = 1;
					await Navigation.PushAsync(new frmPending(this.status1, this.dashboard1));
				});
			}
			catch (Exception exp)
			{
			}
		}
		/// <summary>
		/// Month string sent as currentMonth; when null, the current date formatted "MM-yyyy" is
		/// sent instead, e.g. a July date gives "07-" followed by the four-digit year.
		/// </summary>
		string CustomDate;
		public frmAbsent(string status, JToken dashboard , string selecteddate)
		{
			this.status1 = status;
			this.dashboard1 = dashboard;
			InitializeComponent();
			CustomDate = selecteddate;
			// The month-specific view has no menu.
			MenuButton2.IsVisible = false;
			try
			{
				// The work is posted to the main thread, so it runs after the constructor has
				// returned and the controls are ready to be updated.
				Device.BeginInvokeOnMainThread(async () =>
				{
					LoadingMessage = resmgr.GetString("Loading", ci);
					UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

					try
					{
					if (status1 != null && dashboard1 != null)
					{
						headers.Clear();
						headers.Add("currentMenu", "Dashboard Tab");

						if (Device.RuntimePlatform == "iOS")
						{
							Icon = "list.png";
						}

						string respond_att;
						JObject newjson = new JObject();
						if (CustomDate == null)
						{
							newjson.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
						}
						else { newjson.Add("currentMonth", CustomDate); }
						// This path neither reads nor writes App.DownloadedAttendanceList, so
						// loading a chosen month leaves the cached current-month response
						// unchanged.
						respond_att = await ObveRia.Util.HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", newjson, true, headers);
						att_json = JObject.Parse(respond_att);

						List<AttendanceDetail> list1 = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
						AttendanceLog = list1;
						// Only days with at least one absence are listed.
						var absent = AttendanceLog.Where(x => x.Absent > 0).ToList();
						// Empty state: the message, the icon and the info label are shown, and the
						// list separators are hidden.
						if (absent.Count() == 0)
						{
							lblabsent.IsVisible = true;
							Nodataicon.IsVisible = true;
							ListAbsent.SeparatorColor = Color.Transparent;
							lblabsentinfo.IsVisible = true;
						}
						else
						{
							ListAbsent.ItemsSource = absent;
						}
					}
					else
					{
						lblabsent.IsVisible = true;
						Nodataicon.IsVisible = true;
						ListAbsent.SeparatorColor = Color.Transparent;
						lblabsentinfo.IsVisible = true;
					}
					}
					catch (Exception exp)
					{
					}
					// Runs after the try/catch, so the loading overlay is dismissed even when the
					// request or the parse throws.
					UserDialogs.Instance.HideLoading();
				});

			}
			catch { }
		}
		public void Main()
		{
			// The overlay is shown at once; it is hidden either inside the posted work or straight
			// away in the else branch.
			LoadingMessage = resmgr.GetString("Loading", ci);
			UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);
			if (status1 != null && dashboard1 != null)
			{
				headers.Clear();
				headers.Add("currentMenu", "Dashboard Tab");

				if (Device.RuntimePlatform == "iOS")
				{
					Icon = "list.png";
				}
				Device.BeginInvokeOnMainThread(async () =>
				{
					try { 
					string respond_att;
					// An empty cache means the current month is fetched; otherwise the earlier raw
					// response is parsed again without a request.
					if (string.IsNullOrEmpty(App.DownloadedAttendanceList))
					{
						JObject newjson = new JObject();
						newjson.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
						// The raw response is stored as the shared cache only after it parses
						// with "data", so a bad response is requested again on the next load.
						respond_att = await ObveRia.Util.HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", newjson, true, headers);
					}
					else
					{
						respond_att = App.DownloadedAttendanceList;
					}
					att_json = JObject.Parse(respond_att);

					List<AttendanceDetail> list1 = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
					App.DownloadedAttendanceList = respond_att;
					AttendanceLog = list1;
					var absent = AttendanceLog.Where(x => x.Absent > 0).ToList();
					if (absent.Count() == 0)
					{
						lblabsent.IsVisible = true;
						Nodataicon.IsVisible = true;
						ListAbsent.SeparatorColor = Color.Transparent;
						lblabsentinfo.IsVisible = true;
					}
					else
					{
						ListAbsent.ItemsSource = absent;
					}
					}
					catch (Exception exp)
					{
					}
					UserDialogs.Instance.HideLoading();
				});
			}
			else
			{
				UserDialogs.Instance.HideLoading();
				lblabsent.IsVisible = true;
				Nodataicon.IsVisible = true;
				ListAbsent.SeparatorColor = Color.Transparent;
				lblabsentinfo.IsVisible = true;
			}
		}

		/// <summary>
		/// Each tap attaches a handler that sets the selected item back to null, so the tapped row
		/// does not stay highlighted.
		/// </summary>
		private void TapAbsent(object sender1, ItemTappedEventArgs e1)
		{

			ListAbsent.ItemSelected += (sender, e) =>
			{
				((ListView)sender).SelectedItem = null; //clear select the item 
			};
		}

		/// <summary>
		/// When the stack's root is frmDashboard, every page between index 0 and the top page is
		/// removed, leaving the root and this page.
		/// </summary>
		public void ResetNavigationStack()
        {
			// Posted to the main thread because it changes the navigation stack.
			Device.BeginInvokeOnMainThread(async () =>
			{
				try
				{
					var pageStack = this.Navigation.NavigationStack;
					if (pageStack[0] is Dashboard.DashboardPage)
					{
						// pos is the index of the top page; with a stack of four (root, A, B, this
						// page), pos is 3 and the loop removes index 2 and then index 1, leaving
						// the root and this page.
						int pos = pageStack.Count - 1;
						// Removal runs from just below the top index down to 1, so the indices still to be
						// removed stay valid as pages leave the stack.
						for (int i = pos - 1; i > 0; i--)
						{
							this.Navigation.RemovePage(pageStack[i]);
						}
					}
				}
				catch { }
			});
		}

		/// <summary>
		/// Runs every time the page appears, so the stack is trimmed again when the user returns to
		/// this page.
		/// </summary>
		private void AbsentContent_Appearing(object sender, EventArgs e)
		{
			ResetNavigationStack();
		}
	}
}
