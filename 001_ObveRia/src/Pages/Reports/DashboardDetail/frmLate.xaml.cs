/*
 * Shows the days on which the user was late, taken from an attendance detail response, and offers
 * a floating menu that opens the other attendance report pages. The dashboard constructor wires
 * the menu and loads the current month through Main. Main reuses the raw response cached in
 * App.DownloadedAttendanceList when it is present, otherwise posts to the Dashboard
 * GetAttendanceDetail API, and then writes the response back to that cache. The month constructor
 * hides the menu and queries the API for the chosen month without using the cache. Both paths show
 * only entries with Late above zero and zero Holidays and OffDay, and an empty result shows the
 * no-data labels and icon.
 */
using System.Reflection;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System;
using System.Linq;
using Xamarin.Forms.Xaml;
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.Helpers;
using System.Resources;
using Plugin.Multilingual;
using Acr.UserDialogs;

namespace ObveRia.Pages.Reports.DashboardDetail
{ 
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmLate: ContentPage
	{
		/// <summary>
		/// Parsed response from the latest load; its "data" token is deserialized into
		/// AttendanceDetail records.
		/// </summary>
		JObject att_json;
		const string ResourceId = "ObveRia.Resources.AppResources";
		public string status1 = "";
		/// <summary>
		/// Status and dashboard are passed unchanged to every page the menu opens, and a null in
		/// either shows the no-data view instead of loading.
		/// </summary>
		public JToken dashboard1 = "";
		private string CustomDate;
		/// <summary>
		/// Set only by the month constructor; it stops the reload on appearance and the stack
		/// trimming in ResetNavigationStack.
		/// </summary>
		private bool isAttendanceSummary;
		List<AttendanceDetail> AttendanceLog = new List<AttendanceDetail>();
		/// <summary>
		/// Cleared before "currentMenu" is added, because Dictionary.Add throws on a key that is
		/// already present and Main runs again on each appearance.
		/// </summary>
		Dictionary<string, string> headers = new Dictionary<string, string>();
		readonly dynamic resmgr = new ResourceManager(ResourceId,typeof(TranslateExtension).GetTypeInfo().Assembly);
		dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
		string LoadingMessage = string.Empty;

		public frmLate (string status, JToken dashboard)
		{
			status1 = status;
			dashboard1 = dashboard;
			InitializeComponent ();
			
			try
			{
				Main();

				// Dims the cover to 0.2 while the floating menu is revealed and restores full
				// opacity when it is hidden.
				MenuButton4.ExtraCommand = new Command(async () =>
				{
					if (MenuButton4.isRevealed)
						Cover4.Opacity = 0.2;
					else
						Cover4.Opacity = 1;
				});

				// Each menu item collapses the menu, resets the cover and pushes a new report page
				// with the same status and dashboard; the Late item pushes another instance of
				// this page.
				MenuNewAttendance4.OnClickCommand = new Command(async () =>
				{
					MenuButton4.Collapse();
					Cover4.Opacity = 1;
					await Navigation.PushAsync(new frmAttendance(status1, dashboard1));
				});
				
				MenuNewAbsent4.OnClickCommand = new Command(async () =>
				{
					MenuButton4.Collapse();
					Cover4.Opacity = 1;
					await Navigation.PushAsync(new frmAbsent(status1, dashboard1));
				});
				
				MenuNewApprove4.OnClickCommand = new Command(async () =>
				{
					MenuButton4.Collapse();
					Cover4.Opacity = 1;
					await Navigation.PushAsync(new frmLeave(status1, dashboard1));
				});
				
				MenuNewLate4.OnClickCommand = new Command(async () =>
				{
					MenuButton4.Collapse();
					Cover4.Opacity = 1;
					await Navigation.PushAsync(new frmLate(status1, dashboard1));
				});
				
				MenuNewOff4.OnClickCommand = new Command(async () =>
				{
					MenuButton4.Collapse();
					Cover4.Opacity = 1;
					await Navigation.PushAsync(new frmOffDay(status1, dashboard1));
				});
				
				MenuNewOverTime4.OnClickCommand = new Command(async () =>
				{
					MenuButton4.Collapse();
					Cover4.Opacity = 1;
					await Navigation.PushAsync(new frmOverTime(status1, dashboard1));
				});
				
				MenuNewEarly4.OnClickCommand = new Command(async () =>
				{
					MenuButton4.Collapse();
					Cover4.Opacity = 1;
					await Navigation.PushAsync(new frmEarlyout(status1, dashboard1));
				});
                
                MenuNewPending4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse();
                    Cover4.Opacity = 1;
                    await Navigation.PushAsync(new frmPending(status1, dashboard1));
                });
            }
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Month constructor: selecteddate is sent unchanged as currentMonth, where the other path
		/// uses the "MM-yyyy" form of the current month.
		/// </summary>
		public frmLate(string status, JToken dashboard, string selecteddate)
		{
			isAttendanceSummary = true;
			status1 = status;
			dashboard1 = dashboard;
			InitializeComponent();
			CustomDate = selecteddate;
			// Hidden because this constructor wires no menu commands.
			MenuButton4.IsVisible = false;
			try
			{
				// The request and the UI updates run inside one main-thread callback, and the
				// loading dialog is hidden after the inner try block whether the load succeeded or
				// threw.
				Device.BeginInvokeOnMainThread(async () =>
				{
					LoadingMessage = resmgr.GetString("Loading", ci);
					UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.None);
					try
					{
					if (this.status1 != null && this.dashboard1 != null)
					{
						headers.Clear();
						headers.Add("currentMenu", "Dashboard Tab");
						if (Device.RuntimePlatform == "iOS")
						{
							this.Icon = (FileImageSource)"list.png";
						}
						JObject attdetail = new JObject();
						// CustomDate was just set from selecteddate, so the current month is used
						// only when the caller passes null.
						if (this.CustomDate == null)
						{
							attdetail.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
						}
						else
						{
							attdetail.Add("currentMonth", this.CustomDate);
						};
						//Dashboard -> GetAttendanceDetail
						var att_su = await HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", attdetail, true, headers);
						att_json = JObject.Parse(att_su);
						List<AttendanceDetail> AttendanceData = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
						AttendanceLog = AttendanceData;
						// Keeps late days that are neither holidays nor off days; for example, an
						// entry with Late 1 and OffDay 1 is dropped.
						var AttendanceLog1 = AttendanceLog.Where(x => x.Late > 0 && x.Holidays == 0 && x.OffDay == 0).ToList();
						if (AttendanceLog1.Count() == 0)
						{
							lbllate.IsVisible = true;
							lbllateinfo.IsVisible = true;
							ListLate.SeparatorColor = Color.Transparent;
							Nodataicon.IsVisible = true;
						}
						else
						{
							ListLate.ItemsSource = AttendanceLog1;
						}
					}
					else
					{
						lbllate.IsVisible = true;
						lbllateinfo.IsVisible = true;
						ListLate.SeparatorColor = Color.Transparent;
						Nodataicon.IsVisible = true;
					}
					}
					catch (Exception ex)
					{
					}
					UserDialogs.Instance.HideLoading();
				});
			}
			catch { }
		}

		/// <summary>
		/// Shows the loading dialog before branching, so each branch must hide it: the null branch
		/// does so at once, the load branch only after its callback finishes.
		/// </summary>
		public void Main()
		{
			LoadingMessage = resmgr.GetString("Loading", ci);
			UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.None);
			if (this.status1 != null && this.dashboard1 != null)
			{
				headers.Clear();
				headers.Add("currentMenu", "Dashboard Tab");
				if (Device.RuntimePlatform == "iOS")
				{
					this.Icon = (FileImageSource)"list.png";
				}
				Device.BeginInvokeOnMainThread(async () =>
				{
					try
					{
						//Dashboard -> GetAttendanceDetail
						string att_su = "";
						// A non-empty cache skips the network call, so later loads show the first
						// downloaded month until something else clears
						// App.DownloadedAttendanceList.
						if (String.IsNullOrEmpty(App.DownloadedAttendanceList))
						{
							JObject attdetail = new JObject();
							attdetail.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
							att_su = await HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", attdetail, true, headers);
						}
						else
						{
							att_su = App.DownloadedAttendanceList;
						}
						
						att_json = JObject.Parse(att_su);
						List<AttendanceDetail> AttendanceData = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
						// Reached only after parsing and deserializing succeed, so a response that
						// fails there is not cached.
						App.DownloadedAttendanceList = att_su;
						AttendanceLog = AttendanceData;
						var AttendanceLog1 = AttendanceLog.Where(x => x.Late > 0 && x.Holidays == 0 && x.OffDay == 0).ToList();
						if (AttendanceLog1.Count() == 0)
						{
							lbllate.IsVisible = true;
							lbllateinfo.IsVisible = true;
							ListLate.SeparatorColor = Color.Transparent;
							Nodataicon.IsVisible = true;
						}
						else
						{
							ListLate.ItemsSource = AttendanceLog1;
						}
					}
					catch (Exception ex)
					{
					}
					UserDialogs.Instance.HideLoading();
				});
			}
			else
			{
				UserDialogs.Instance.HideLoading();
				lbllate.IsVisible = true;
				lbllateinfo.IsVisible = true;
				ListLate.SeparatorColor = Color.Transparent;
				Nodataicon.IsVisible = true;
			}

		}
		
		/// <summary>
		/// Attaches a handler that clears the list's selection when an item is selected, so tapped
		/// rows don't stay highlighted.
		/// </summary>
		void TapLate(object sender1, ItemTappedEventArgs e1)
		{
			ListLate.ItemSelected += (sender, e) => {
				((ListView)sender).SelectedItem = null;
			};
		}
		
		/// <summary>
		/// Removes every page whose Title differs from this page's, leaving only pages with the
		/// same title; it does nothing when this page is alone on the stack.
		/// </summary>
		public void ResetNavigationStack()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// A page opened from the attendance history keeps the history beneath it.
				if (this.Navigation.NavigationStack.Count > 1 && !isAttendanceSummary)
				{
                    try
                    {
                        // Copied to a list first because removing pages changes NavigationStack
                        // while it is being enumerated.
                        var existingPages = Navigation.NavigationStack.ToList();
                        foreach (var page in existingPages)
                        {
                            if (page.Title != this.Title)
                                Navigation.RemovePage(page);
                        }
                    }
                    catch { }
                }
			});
		}

        /// <summary>
        /// The dashboard page reloads through Main, which uses the cache when it is filled, and
        /// then trims the stack; for the month page, ResetNavigationStack does nothing.
        /// </summary>
        private void LateContent_Appearing(object sender, EventArgs e)
        {
			if (!isAttendanceSummary)
			{
				Main();
			}
            ResetNavigationStack();
        }
    }
}
