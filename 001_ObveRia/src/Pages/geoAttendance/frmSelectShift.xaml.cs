/*
 * Loads the shift list for a mode string passed to the constructor, shows it in a list, and when
 * the user taps a row, broadcasts the chosen shift through MessagingCenter under a message name
 * tied to that mode, then usually closes the modal. The Appearing handler picks the server
 * endpoint by mode and parses the response. Attendance modes store AttendanceShift items; the
 * other modes store Shift items plus today's recorded shift. The tap handler reads the item back
 * from the tapped row. In GeoAttendance mode it compares the item with today's dutyInShift and
 * asks for confirmation when they differ. ShiftType, ServerShifts, ToDayShifts and
 * AttendanceShifts carry state from loading to tapping, so a tap is only meaningful after
 * Appearing has filled them.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Helpers;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.geoAttendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmSelectShift : ContentPage
    {
        /// <summary>
        /// Filled in the three attendance modes from the response's nested data.data array. It
        /// becomes the list's ItemsSource, so tapped rows carry AttendanceShift objects.
        /// </summary>
        List<AttendanceShift> AttendanceShifts = new List<AttendanceShift>();
        /// <summary>
        /// Backing field for ServerShifts, filled only in the non-attendance modes.
        /// </summary>
        List<Shift> _ServerShifts;
        /// <summary>
        /// Replaced by the response's objTodayShift during loading. The tap handler treats null
        /// here as "no shift recorded today" and skips the comparison with the tapped shift.
        /// </summary>
        Shift ToDayShifts = new Shift();
        AttendanceShift AttendanceToDayShiftsID = new AttendanceShift();
        /// <summary>
        /// Raw response text. The literal "false" is treated as a failed fetch, and anything else
        /// is parsed as a JSON object.
        /// </summary>
        String strServerShiftJson;

        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Looks up localized texts (loading caption, department warning) together with ci as the
        /// culture.
        /// </summary>
        readonly dynamic resmgr = new System.Resources.ResourceManager(ResourceId,
        typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        string LoadingMessage = string.Empty;

        /// <summary>
        /// Raises change notification because the page is its own BindingContext, so XAML bindings
        /// to ServerShifts refresh when it is reassigned.
        /// </summary>
        public List<Shift> ServerShifts { get => _ServerShifts; set { _ServerShifts = value; OnPropertyChanged("ServerShifts"); } }

        /// <summary>
        /// Mode string that selects the endpoint, the parse path and the outgoing message name. An
        /// unknown value falls into the default GET request and Shift parsing.
        /// </summary>
        String ShiftType = String.Empty;
        /// <summary>
        /// Comma-separated employee IDs, read only in BehalfAttendanceRequest mode.
        /// </summary>
        String BehalfEmployeeID = String.Empty;

        /// <summary>
        /// The navigation bar is sized to one tenth of the app's stored screen height.
        /// </summary>
        public frmSelectShift(string type)
        {
            InitializeComponent();
            ShiftType = type;
            double _height = App._SCREEN_HEIGHT;
            NavigationBar.HeightRequest = _height / 10;
            BindingContext = this;
        }

        /// <summary>
        /// Overload for the behalf mode. Passing "12,15" later sends both IDs to the server.
        /// </summary>
        public frmSelectShift(string type, string behalfemployeeid)
        {
            InitializeComponent();
            ShiftType = type;
            BehalfEmployeeID = behalfemployeeid;
            double _height = App._SCREEN_HEIGHT;
            NavigationBar.HeightRequest = _height / 10;
            BindingContext = this;
        }

        /// <summary>
        /// Runs on every appearance, so returning to this page fetches the list again. The work is
        /// posted to the main thread because it touches controls and dialogs.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    shiftselect.HeightRequest = Application.Current.MainPage.Height;
                    LoadingMessage = resmgr.GetString("Loading", ci);
                    UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    // Sent as an extra parameter only by the GeoAttendance call and the default
                    // GET call. The POST calls in the two attendance branches pass null instead.
                    dict.Add("currentMenu", "Mobile CheckIn/Out");

                    if (ShiftType == "GeoAttendance")
                    {
                        strServerShiftJson = await HttpGlobalFunction.HttpPostMobileApi("GpsLocation", "GetGpsAllowanceShift", null, true, dict);
                    }
                    else if (ShiftType == "AttendanceRequest" || ShiftType == "AttendanceApprove")
                    {
                        //From Select Employee's Same Department Shifts
                        JObject objInput = new JObject();
                        JArray joEmployee = new JArray();

                        string LoginData = GlobalFunctions.PreferencesGetLoginData();
                        if (!string.IsNullOrEmpty(LoginData))
                        {
                            dynamic dyLoginData = JsonConvert.DeserializeObject(LoginData);
                            // With no stored login data, the EmployeeID array is sent empty.
                            joEmployee.Add(dyLoginData.valEmpID);
                        }

                        objInput.Add("EmployeeID", joEmployee);
                        strServerShiftJson = await HttpGlobalFunction.HttpPostSharedApi("api", "Shift", "GetShiftListByEmployeeID", objInput, true, null);
                    }
                    else if (ShiftType == "BehalfAttendanceRequest" && !string.IsNullOrEmpty(BehalfEmployeeID))
                    {
                        //From Select Employee's Same Department Shifts
                        JObject objInput = new JObject();
                        JArray joEmployee = new JArray();

                        // "12,15" becomes ["12","15"]. Pieces are added as they stand, without
                        // trimming.
                        string[] splitEmployeeString = BehalfEmployeeID.Split(',');
                        foreach (string splitEmployeeid in splitEmployeeString)
                        {
                            joEmployee.Add(splitEmployeeid);
                        }

                        objInput.Add("EmployeeID", joEmployee);
                        strServerShiftJson = await HttpGlobalFunction.HttpPostSharedApi("api", "Shift", "GetShiftListByEmployeeID", objInput, true, null);
                    }
                    else
                    {
                        // All duty-swap modes and any unlisted mode reach this GET request.
                        strServerShiftJson =
                            await HttpGlobalFunction.HttpGetShareApi("api", "Shift", "GetShiftListByEmployee", true, dict);
                    }

                    // On "false", only the no-shift label is shown and the list keeps no items.
                    if (strServerShiftJson != "false")
                    {
                        JObject objJsonData = JObject.Parse(strServerShiftJson);

                        if (ShiftType == "AttendanceRequest" || ShiftType == "AttendanceApprove" || ShiftType == "BehalfAttendanceRequest")
                        {
                            // Attendance responses nest the array one level deeper (data.data)
                            // than the Shift responses (data).
                            AttendanceShifts = JsonConvert.DeserializeObject<List<AttendanceShift>>(objJsonData["data"]["data"].ToString());
                            // Null results when data.data is JSON null. The user is warned and the
                            // modal closes. An empty array instead leaves the list blank with no
                            // message.
                            if (AttendanceShifts == null)
                            {
                                String ErrorMsg = resmgr.GetString("Select Same Department", ci);
                                String ConfirmMsg = resmgr.GetString("need to have the same department", ci);
                                UserDialogs.Instance.Alert(ConfirmMsg, ErrorMsg, "OK");
                                await Navigation.PopModalAsync();
                            }
                            else if (AttendanceShifts.Count() > 0)
                            {
                                ShitList.ItemsSource = AttendanceShifts;
                            }
                        }
                        else
                        {
                            ServerShifts = JsonConvert.DeserializeObject<List<Shift>>(objJsonData["data"].ToString());
                            // When objTodayShift is absent or null, this ends up null, which is
                            // the case the tap handler checks first.
                            ToDayShifts = JsonConvert.DeserializeObject<Shift>(Convert.ToString(objJsonData["objTodayShift"]));

                            // Appends a "Duty Off" entry with 0.00 working hours and no ShiftID
                            // set, so it can be picked like a real shift. This also guarantees the
                            // count check below passes.
                            if (ShiftType == "DutySwapShift" || ShiftType == "DutySwapSubstituteShift" || ShiftType == "DutySwapApproveShift" || ShiftType == "DutySwapApproverShift")
                            {
                                Shift dutyOffShift = new Shift();
                                dutyOffShift.Description = "Duty Off";
                                dutyOffShift.ShiftColor = "#53D0ff";
                                dutyOffShift.WorkingHour = "0.00";
                                ServerShifts.Add(dutyOffShift);
                            }

                            if (ServerShifts.Count() > 0)
                            {
                                ShitList.ItemsSource = ServerShifts;
                            }
                        }
                    }
                    else
                    {
                        lbl_noallowedshift.IsVisible = true;
                    }
                    // The catch below also hides the loading dialog, so a response that is not
                    // JSON still removes the spinner and leaves the list empty.
                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.HideLoading();
                }
            });
        }

        /// <summary>
        /// Closes without sending any message, so subscribers receive nothing.
        /// </summary>
        private void onTabCross(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// The sender is the row's Grid, and its BindingContext is the list item bound to that row.
        /// </summary>
        async void ShitList_ItemTapped(System.Object sender, System.EventArgs e)
        {
            Shift objSelectedShift;
            // Drops taps while an earlier tap is still waiting on a dialog or navigation. The
            // finally block clears the flag on every exit.
            if (IsBusy) { return; }
            try
            {
                IsBusy = true;

                // Attendance modes send the AttendanceShift right away and close, with no
                // comparison against today's shift.
                if (ShiftType == "AttendanceRequest" || ShiftType == "AttendanceApprove" || ShiftType == "BehalfAttendanceRequest")
                {
                    var objAttendanceShift = (sender as Grid).BindingContext as AttendanceShift;
                    if (ShiftType == "AttendanceRequest" || ShiftType == "BehalfAttendanceRequest")
                        MessagingCenter.Send<frmSelectShift, AttendanceShift>(this, "Attendance_Request", objAttendanceShift);
                    else if (ShiftType == "AttendanceApprove")
                        MessagingCenter.Send<frmSelectShift, AttendanceShift>(this, "Attendance_Approve", objAttendanceShift);

                    await Navigation.PopModalAsync();
                    return;
                }
                else
                {
                    objSelectedShift = (sender as Grid).BindingContext as Shift;
                    // The tapped shift's ShiftID is compared with today's dutyInShift to
                    // decide whether the warning is needed.
                    var nCurrentShiftId = objSelectedShift.ShiftID;

                    // Without a recorded shift for today, every mode sends its message immediately
                    // and closes the page.
                    if (ToDayShifts == null)
                    {
                        if (ShiftType == "GeoAttendance")
                            MessagingCenter.Send<frmSelectShift, Shift>(this, "Geo_Attendance", objSelectedShift);
                        else if (ShiftType == "DutySwapShift")
                            MessagingCenter.Send<frmSelectShift, Shift>(this, "DutySwapSelected_Shift", objSelectedShift);
                        else if (ShiftType == "DutySwapSubstituteShift")
                            MessagingCenter.Send<frmSelectShift, Shift>(this, "SubstituteSelected_Shift", objSelectedShift);
                        else if (ShiftType == "DutySwapApproveShift")
                            MessagingCenter.Send<frmSelectShift, Shift>(this, "ApproveSelected_Shift", objSelectedShift);
                        else if (ShiftType == "DutySwapApproverShift")
                            MessagingCenter.Send<frmSelectShift, Shift>(this, "Approver_Substitute_Selected_Shift", objSelectedShift);
                        await Navigation.PopModalAsync();
                        return;
                    }
                    if (ToDayShifts != null)
                    {
                        // Shift ID of today's recorded shift, compared with the tapped row's
                        // ShiftID.
                        var nLastShift = ToDayShifts.dutyInShift;

                        // Tapping the same shift in GeoAttendance mode needs no confirmation.
                        if (nCurrentShiftId == nLastShift && ShiftType == "GeoAttendance")
                        {
                            MessagingCenter.Send<frmSelectShift, Shift>(this, "Geo_Attendance", objSelectedShift);
                            await Navigation.PopModalAsync();
                            return;
                        }
                        else if (Device.RuntimePlatform == Device.WPF && ShiftType == "GeoAttendance")
                        {
                            await Task.Run(async () => {
                                bool? confirmResult;
                                // Uses the Material dialog when App._IsSupportXF is set, or on iOS
                                // when App._IsSupportXF_Ios is not set. Otherwise it uses the
                                // page's DisplayAlert.
                                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                                    confirmResult = await MaterialDialog.Instance.ConfirmAsync("Selected Shift is not equal with the last check in / out shift. Are you sure to continous?", "Check In / Out", "Yes", "No", configuration: App.alertDialogWarningConfig);
                                else
                                    confirmResult = await DisplayAlert("Check In / Out", "Selected Shift is not equal with the last check in / out shift.Are you sure to continous ?", "Yes", "No");

                                if (confirmResult == true)
                                {
                                    MessagingCenter.Send<frmSelectShift, Shift>(this, "Geo_Attendance", objSelectedShift);
                                    await Navigation.PopModalAsync();
                                }
                                else
                                {
                                    // On "No", today's recorded shift is looked up in the loaded
                                    // list and sent instead. The page stays open. If no row
                                    // matches, nothing is sent.
                                    objSelectedShift = ServerShifts.Where(s => s.ShiftID == nLastShift).FirstOrDefault();
                                    if (objSelectedShift != null)
                                    {
                                        MessagingCenter.Send<frmSelectShift, Shift>(this, "Geo_Attendance", objSelectedShift);
                                    }
                                }
                            });
                            return;
                        }
                        else
                        {
                            // Same confirmation on other platforms. "Yes" sends the tapped shift
                            // and closes the page. "No" sends today's recorded shift, if it is in
                            // the list, without closing.
                            if (ShiftType == "GeoAttendance")
                            {
                                //Display Confirm Message
                                if (await DisplayAlert("Check In / Out", "Selected Shift is not equal with the last check in / out shift. Are you sure to continous?", "Yes", "No"))
                                {
                                    MessagingCenter.Send<frmSelectShift, Shift>(this, "Geo_Attendance", objSelectedShift);
                                    await Navigation.PopModalAsync();
                                    return;
                                }

                                objSelectedShift = ServerShifts.Where(s => s.ShiftID == nLastShift).FirstOrDefault();
                                if (objSelectedShift != null)
                                {
                                    MessagingCenter.Send<frmSelectShift, Shift>(this, "Geo_Attendance", objSelectedShift);
                                    return;
                                }
                            }
                            else
                            {
                                // Duty-swap modes send the tapped shift directly, even when it
                                // differs from today's dutyInShift.
                                if (ShiftType == "DutySwapShift")
                                {
                                    MessagingCenter.Send<frmSelectShift, Shift>(this, "DutySwapSelected_Shift", objSelectedShift);
                                    await Navigation.PopModalAsync();
                                    return;
                                }
                                if (ShiftType == "DutySwapSubstituteShift")
                                {
                                    MessagingCenter.Send<frmSelectShift, Shift>(this, "SubstituteSelected_Shift", objSelectedShift);
                                    await Navigation.PopModalAsync();
                                    return;
                                }
                                if (ShiftType == "DutySwapApproveShift")
                                {
                                    MessagingCenter.Send<frmSelectShift, Shift>(this, "ApproveSelected_Shift", objSelectedShift);
                                    await Navigation.PopModalAsync();
                                    return;
                                }
                                // Reached for DutySwapApproverShift and for any mode not matched
                                // above.
                                MessagingCenter.Send<frmSelectShift, Shift>(this, "Approver_Substitute_Selected_Shift", objSelectedShift);
                                await Navigation.PopModalAsync();
                            }
                        }
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, for example a row whose BindingContext is not the expected type, end
                // the tap silently. The finally block still clears IsBusy.
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
