/*
 * Backs a supervisor's employee list, which is filtered by a segment status and loads more rows as
 * the user scrolls. ExecuteLoadDailyAttendanceList, run through LoadDailyAttendanceList, resets
 * the page counter in PostDataObject to 1 and fetches the first page. It then either fills
 * DailyAttendanceListSource or shows a translated no-record message. The load-on-demand function
 * built in the constructor raises that same counter and fetches each following page. IsViewAsTeam
 * picks the teammate endpoint or the full employee endpoint for both paths, Headers goes with
 * every request, and GeEmployeeImage fills in employee photos afterwards, caching them in
 * Preferences.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Extensions;
using ObveRia.Services.DailyAttendanceListSupervisorService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms.Xaml;
using ObveRia.Resources;
using System.Globalization;
using Microsoft.AppCenter.Crashes;
using Acr.UserDialogs;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using ObveRia.ViewModels;
using OBVERIA.ViewModels;

namespace ObveRia.ViewModels.DailyAttendanceListSupervisorViewModel
{
    public class DailyAttendanceListSupervisorViewModel : BaseViewModel
    {
        IDailyAttendanceListSupervisorService _DataClient = null;
        /// <summary>
        /// Request body shared by the first load and every later page. It must already hold a
        /// "gridState" object with a numeric "page" and a "data" object, because both paths index
        /// into them directly.
        /// </summary>
        public JObject PostDataObject
        {
            get { return postDataObject; }
            set
            {
                SetProperty(ref postDataObject, value);
            }
        }
        /// <summary>
        /// Filter sent as data.Type. An empty value leaves whatever Type the body already holds and
        /// selects the generic no-employee message.
        /// </summary>
        string segStatus = "";
        public string SegStatus
        {
            get { return segStatus; }
            set
            {
                SetProperty(ref segStatus, value);
            }
        }

        bool lblNoRecordVisible;
        public bool LblNoRecordVisible
        {
            get { return lblNoRecordVisible; }
            set
            {
                SetProperty(ref lblNoRecordVisible, value);
            }
        }

        string lblnoRecordText = "";
        public string LblnoRecordText
        {
            get { return lblnoRecordText; }
            set
            {
                SetProperty(ref lblnoRecordText, value);
            }
        }

        bool busyIndicator;
        public bool BusyIndicator
        {
            get { return busyIndicator; }
            set
            {
                SetProperty(ref busyIndicator, value);
            }
        }


        bool disablePage = true;
        public bool DisablePage
        {
            get { return disablePage; }
            set
            {
                SetProperty(ref disablePage, value);
            }
        }


        bool disableSegmentedControl = true;
        public bool DisableSegmentedControl
        {
            get { return disableSegmentedControl; }
            set
            {
                SetProperty(ref disableSegmentedControl, value);
            }
        }

        /// <summary>
        /// Set true once a first page has rows, and false when a later page comes back empty, which
        /// marks the end of the data for on-demand loading.
        /// </summary>
        bool isLoadOnDemand;

        public bool IsLoadOnDemand
        {
            get { return isLoadOnDemand; }
            set { SetProperty(ref isLoadOnDemand, value); }
        }

        string _DEPARTMENT;

        public string department
        {
            get { return _DEPARTMENT; }
            set { SetProperty(ref _DEPARTMENT, value); }
        }

        string _COMPANY;

        public string company
        {
            get { return _COMPANY; }
            set { SetProperty(ref _COMPANY, value); }
        }

        string _DESIGNATION;

        public string designation
        {
            get { return _DESIGNATION; }
            set { SetProperty(ref _DESIGNATION, value); }
        }

        /// <summary>
        /// When true, both the first load and later pages call GetEmployeeListByTeammates; when
        /// false, they call GetEmployeeList.
        /// </summary>
        bool _IsViewAsTeam = true;
        public bool IsViewAsTeam
        {
            get { return _IsViewAsTeam; }
            set { SetProperty(ref _IsViewAsTeam, value); }
        }

        /// <summary>
        /// Holds the first page as parsed. Its setter raises the change notification by hand, under
        /// the property name.
        /// </summary>
        public ObservableCollection<DailyAttendanceSupervisor> _ret_object = new ObservableCollection<DailyAttendanceSupervisor>();
        public ObservableCollection<DailyAttendanceSupervisor> ret_object
        {
            get
            {
                return _ret_object;
            }
            set
            {
                _ret_object = value;
                OnPropertyChanged(nameof(ret_object));
            }
        }

        /// <summary>
        /// Extra request headers, passed unchanged to every list request and image request. Nothing
        /// here adds entries, so callers fill it.
        /// </summary>
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        public ListViewLoadOnDemandCollection DailyAttendanceListSource { get; set; }
        public Command LoadDailyAttendanceList { get; set; }
        JObject att_req_json;
        private JObject postDataObject;

        #region Constructor
        public DailyAttendanceListSupervisorViewModel() : base()
        {
            _DataClient = DependencyService.Get<IDailyAttendanceListSupervisorService>();
            //Initializing the collection in the constructor after specifying the LoadingFunction constructor argument 
            this.DailyAttendanceListSource = new ListViewLoadOnDemandCollection(cancelationToken =>
            {
                // Returned empty when the server has no more rows; when the request or parsing
                // fails, null is returned instead.
                ObservableCollection<DailyAttendanceSupervisor> tempObserable = new ObservableCollection<DailyAttendanceSupervisor>();
                try
                {
                    // Cancellation is checked before the page counter moves, so a cancelled call
                    // has nothing to undo; this is why the catch rolls the counter back only for
                    // other exceptions.
                    cancelationToken.ThrowIfCancellationRequested();
                    // The segment control is disabled for the length of the request and enabled
                    // again on every exit path below.
                    DisableSegmentedControl = false;
                    // Example: after the first load sets page to 1, the first call here sends page
                    // 2, the next call page 3, and so on.
                    PostDataObject["gridState"]["page"] = (int)PostDataObject["gridState"]["page"] + 1;

                    string back = null;
                    if (IsViewAsTeam)
                    {
                        // The loading function returns its collection synchronously, so the
                        // service task is waited on with Result.
                        back = _DataClient.GetListShare("api", "EmployeeListReport", "GetEmployeeListByTeammates", PostDataObject, true, Headers).Result;
                    }
                    else
                    {
                        back = _DataClient.GetListShare("api", "EmployeeListReport", "GetEmployeeList", PostDataObject, true, Headers).Result;
                    }
                    att_req_json = JObject.Parse(back);
                    ObservableCollection<DailyAttendanceSupervisor> list = JsonConvert.DeserializeObject<ObservableCollection<DailyAttendanceSupervisor>>(att_req_json["data"].ToString());

                    // async getting employee image
                    if (list.Count() == 0)
                    {
                        // An empty page ends on-demand loading and returns an empty collection
                        // rather than null.
                        IsLoadOnDemand = false;
                        DisableSegmentedControl = true;
                        return tempObserable;
                    }
                    else
                    {
                        // Images are requested without awaiting, so the page is returned and shown
                        // before its photos arrive.
                        GeEmployeeImage(list);
                    }
                    tempObserable.AddRange(list);
                    DisableSegmentedControl = true;
                    return tempObserable;
                }
                catch (Exception ex)
                {
                    // A failed page puts the page counter back, so the next request asks for it again.
                    if (!(ex is OperationCanceledException))
                    {
                        PostDataObject["gridState"]["page"] = (int)PostDataObject["gridState"]["page"] - 1;
                    }
                    DisableSegmentedControl = true;
                    return null;
                }
            }
           );
            LoadDailyAttendanceList = new Command(async () =>
            {
                await ExecuteLoadDailyAttendanceList();
            });
        }
        #endregion

        #region Methods

        /// <summary>
        /// Loads the first page from scratch. It writes the filter, clears the list and resets the
        /// page to 1, so the on-demand function continues from page 2. When nothing comes back, it
        /// picks the no-record text from SegStatus. Exceptions are swallowed, and IsBusy is cleared
        /// in finally.
        /// </summary>
        private async Task ExecuteLoadDailyAttendanceList()
        {
            try
            {
                if (!string.IsNullOrEmpty(SegStatus))
                {
                    PostDataObject["data"]["Type"] = SegStatus;
                }

                // Strings come from the app resource file, in the culture the multilingual plugin
                // reports at the time of the call.
                var resmgr = new System.Resources.ResourceManager("ObveRia.Resources.AppResources",
                                typeof(ObveRia.Helpers.TranslateExtension).GetTypeInfo().Assembly);
                var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                BusyIndicator = true;
                DisablePage = false;
                LblNoRecordVisible = false;
                // A call made while another load holds IsBusy returns here, before the list is
                // cleared or any request is sent.
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                // Clearing before the page resets keeps rows from a previous filter or team mode
                // out of the new list.
                DailyAttendanceListSource.Clear();
                PostDataObject["gridState"]["page"] = 1;

                var back = "false";
                if (IsViewAsTeam)
                {
                     back = await _DataClient.GetListShare("api", "EmployeeListReport", "GetEmployeeListByTeammates", PostDataObject, true, Headers);
                }
                else
                {
                     back = await _DataClient.GetListShare("api", "EmployeeListReport", "GetEmployeeList", PostDataObject, true, Headers);
                }
                
                // Only the exact text "false" is treated as a failed reply. Any other text is
                // parsed as JSON, and a parse error goes to the catch below.
                if (back != "false")
                {
                    att_req_json = JObject.Parse(back);
                    ret_object = JsonConvert.DeserializeObject<ObservableCollection<DailyAttendanceSupervisor>>(att_req_json["data"].ToString());
                    if (ret_object.Count() <= 0)
                    {
                        // Each known status maps to its own resource key. A status not listed here
                        // keeps the previous message text while the label is still shown.
                        if (SegStatus == "All" || SegStatus == "")
                        {
                            LblnoRecordText = resmgr.GetString("You have no Employee", ci);
                        }
                        else if (SegStatus == "AttendanceOnly")
                        {
                            LblnoRecordText = resmgr.GetString("You have no ATTENDANCE", ci);
                        }
                        else if(SegStatus == "Leave")
                        {
                            LblnoRecordText = resmgr.GetString("You have no LEAVE", ci);
                        }
                        else if (SegStatus == "Off Day")
                        {
                            LblnoRecordText = resmgr.GetString("You have no off day", ci);
                        }
                        else if (SegStatus == "Absent")
                        {
                            LblnoRecordText = resmgr.GetString("You have no absent", ci);
                        }
                        else if (SegStatus == "EarlyOut")
                        {
                            LblnoRecordText = resmgr.GetString("You have no earlyout", ci);
                        }
                        else if (SegStatus == "Late")
                        {
                            LblnoRecordText = resmgr.GetString("You have no dailyLate", ci);
                        }
                        else if (SegStatus == "Onduty")
                        {
                            LblnoRecordText = resmgr.GetString("You have no Onduty", ci);
                        }


                        LblNoRecordVisible = true;
                    }
                    else
                    {
                        // On-demand loading is turned on only after a non-empty first page, so
                        // scrolling an empty result never requests page 2.
                        IsLoadOnDemand = true;
                        LblNoRecordVisible = false;
                        DailyAttendanceListSource.AddRange(ret_object);
                        BusyIndicator = false;
                        // Not awaited, so the list is shown first and each row's photo replaces
                        // its image as it arrives.
                        GeEmployeeImage(ret_object);
                    }
                }

            }
            catch (Exception ex)
            { 
            }
            finally
            {
                IsBusy = false;
            }
            // These run after the try block, including after a caught exception, but not after the
            // early return above.
            BusyIndicator = false;
            DisablePage = true;
        }


        /// <summary>
        /// Walks the rows in order and uses each row's val as the Preferences key. A cached base64
        /// string is decoded straight away. Otherwise the photo is fetched with GetEmployeeImage,
        /// stored under that key and then decoded. Any exception, such as text that is not valid
        /// base64, ends the loop and leaves the remaining rows with their current images.
        /// </summary>
        private async Task GeEmployeeImage(ObservableCollection<DailyAttendanceSupervisor> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count(); i++)
                {
                    JObject value = new JObject();
                    var val = ret_object[i].val;
                    string EmpIDForWrite = val.ToString();
                    value.Add("Val", val);

                    String getEmpStr1 = Preferences.Get(EmpIDForWrite, "");
                    // An empty stored value means no photo has been cached for this employee yet.
                    if (getEmpStr1 == "")
                    {
                        var back = await _DataClient.GetList("File", "GetEmployeeImage", value, true, Headers);
                        if (back != null && back != "")
                        {
                            JObject jsonParsed = JObject.Parse(back);
                            if (jsonParsed["data"] != null)
                            {
                                var getPhotoBase64 = jsonParsed["data"].ToString();
                                // The photo is cached before decoding, so later loads of the same
                                // employee skip the request.
                                Preferences.Set(EmpIDForWrite, getPhotoBase64);

                                byte[] bytes1 = Convert.FromBase64String(getPhotoBase64);
                                // The stream factory builds a new MemoryStream over the same bytes
                                // each time the image source is read.
                                ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(bytes1));
                            }
                        }
                        else
                        {
                            // A null or empty reply gives the bundled default picture, while a
                            // reply without data leaves the row's image unchanged.
                            ret_object[i].EmployeeImage = "maleDefault.png";
                        }
                    }
                    else
                    {
                        byte[] bytes = Convert.FromBase64String(getEmpStr1);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(bytes));
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }

        #endregion
    }
}
