/*
 * Drives the overtime approval page's two selection lists and its Approve and Reject buttons. On
 * Android, the selection handlers check a single selected row against the pending notification in
 * AppSettingsManager.NotiDetailsEntity, consume that notification once it matches, and recompute
 * the count and total labels. The button handlers either send a pending notification's request
 * straight to the view model commands, or go through the selected rows one by one. For each row
 * they may show hour warnings as action sheets, then push one shared remarks popup whose Completed
 * handlers run the approve or reject command. Within one click, a local firsttimesubscribe flag
 * captured by every Completed handler limits the command to a single run. Each of the four event
 * handlers catches exceptions thrown while it runs and reports them to App Center logging, the
 * crash log and the user error page.
 */
using ObveRia.Pages.Base;
using ObveRia.Pages.OvertimeApprove.SingleorDoubleOT;
using ObveRia.ViewModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApprove : ContentPage
    {
        /// <summary>
        /// Selection handler for the approve list. On Android it recomputes the totals and may link
        /// a single selection to the pending notification. On iOS it only flips
        /// IsPullToRefreshEnabled on the sending list each time it fires. Any other platform does
        /// nothing.
        /// </summary>
        public async void SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // Checks the page's own NotiDetailsEntity and AppSettingsManager.NotiDetailsEntity,
                    // which the matching below compares against. Both must be non-null for the
                    // Id comparison not to throw.
                    if (NotiDetailsEntity != null && AppSettingsManager.NotiDetailsEntity != null)
                    {
                        // The notification match is tried only when exactly one row is selected.
                        if (OvertimeSelectedItems.SelectedItems.Count == 1)
                        {
                            int index = 0;
                            // index becomes 1 when the selected row's Id equals the shared
                            // notification's Id. The switch with a when guard acts as a plain
                            // equality test.
                            foreach (var item in OvertimeSelectedItems.SelectedItems)
                            {
                                switch (((OvertimeApproveSend)item).Id)
                                {
                                    case var Id when Id == AppSettingsManager.NotiDetailsEntity.Id:
                                        index = 1;
                                        break;
                                }
                            };
                            if (index == 1)
                            {
                                // The notification entity itself becomes the selected item. The
                                // shared notification is then set to null, so later selection
                                // changes fall through to the plain total update. It also means
                                // btnapprove_clicked on Android no longer sees a pending
                                // notification and takes the popup path.
                                this.OvertimeSelectedItems.SelectedItem = AppSettingsManager.NotiDetailsEntity;
                                UpdateTotalSelectedItems();
                                UpdateTotalPriceForSelectedItems();
                                AppSettingsManager.NotiDetailsEntity = null;
                            }
                            else
                            {
                                // A single row that is not the notification's row has SelectedItem
                                // reset to null before the totals are recomputed, and the
                                // notification stays pending.
                                this.OvertimeSelectedItems.SelectedItem = null;
                                UpdateTotalSelectedItems();
                                UpdateTotalPriceForSelectedItems();
                            }
                        }
                        else
                        {
                            // With zero or several rows selected, the notification is left
                            // untouched and only the totals are recomputed.
                            UpdateTotalSelectedItems();
                            UpdateTotalPriceForSelectedItems();
                        }
                    }
                    else
                    {
                        // With no notification on either the page or AppSettingsManager, only the
                        // totals are recomputed.
                        UpdateTotalSelectedItems();
                        UpdateTotalPriceForSelectedItems();

                    }
                }
                else if (Device.RuntimePlatform == "iOS")
                {

                    // The sender is cast to ListView, so any other sender throws and ends in the
                    // catch block. Because each call flips the flag, two selection changes in a
                    // row restore the starting state.
                    Xamarin.Forms.ListView control = (Xamarin.Forms.ListView)sender;
                    if (control.IsPullToRefreshEnabled == true)
                    {
                        control.IsPullToRefreshEnabled = false;
                    }
                    else if (control.IsPullToRefreshEnabled == false)
                    {
                        control.IsPullToRefreshEnabled = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Since the method is async void, there is no caller to observe a failure. The
                // exception is therefore logged under this handler's name, written to the crash
                // log and shown to the user here.
                await App.AppCenterLog("SelectionChanged", DateTime.Now, ex.Message, true);
                await AppShellModel.CrashLog(ex);
                await frmUserError.UserException(ex);
            }
        }

        /// <summary>
        /// Reject-list counterpart of SelectionChanged. It uses the totals methods with the 1
        /// suffix and runs only on Android. Before comparing Ids with the shared notification, it
        /// checks only the page's NotiDetailsEntity.
        /// </summary>
        public async void SelectionChanged1(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    if (NotiDetailsEntity != null)
                    {

                        if (RejectsSelectedItems.SelectedItems.Count == 1)
                        {
                            int index = 0;
                            foreach (var item in RejectsSelectedItems.SelectedItems)
                            {
                                switch (((OvertimeApproveReject)item).Id)
                                {
                                    case var Id when Id == AppSettingsManager.NotiDetailsEntity.Id:
                                        index = 1;
                                        break;
                                }
                            };
                            if (index == 1)
                            {
                                // On a match the shared notification is consumed, as in
                                // SelectionChanged. btnreject_clicked on Android then finds no
                                // pending notification and opens the remarks popup instead.
                                this.RejectsSelectedItems.SelectedItem = AppSettingsManager.NotiDetailsEntity;

                                UpdateTotalSelectedItems1();
                                UpdateTotalPriceForSelectedItems1();

                                AppSettingsManager.NotiDetailsEntity = null;

                            }
                            else
                            {
                                this.RejectsSelectedItems.SelectedItem = null;
                                UpdateTotalSelectedItems1();
                                UpdateTotalPriceForSelectedItems1();
                            }

                        }
                        else
                        {
                            UpdateTotalSelectedItems1();
                            UpdateTotalPriceForSelectedItems1();

                        }
                    }
                    else
                    {
                        UpdateTotalSelectedItems1();
                        UpdateTotalPriceForSelectedItems1();

                    }
                }

            }
            catch (Exception ex)
            {
                // Same reporting as the approve list handler, tagged with this handler's name.
                await App.AppCenterLog("SelectionChanged1", DateTime.Now, ex.Message, true);
                await AppShellModel.CrashLog(ex);
                await frmUserError.UserException(ex);
            }
        }


        /// <summary>
        /// Sets both segment labels, then builds the view model from this page's Navigation and the
        /// btlurl flag. The view model becomes the BindingContext before FillData is called, so
        /// FillData runs with a bound view model already in place.
        /// </summary>
        public frmOvertimeApprove(bool btlurl)
        {
            InitializeComponent();

            Approval_To_Show1_Segment = "Show 1 Month Approval";
            AprovalSegment = "PreviousMonth";

            OvertimeApproveViewModel = new OvertimeApproveViewModel(Navigation, btlurl);
            this.BindingContext = OvertimeApproveViewModel;
            FillData();
        }

        /// <summary>
        /// Approves the selected overtime rows. A pending notification whose requesttype is
        /// "approve" is submitted at once. Otherwise each row gets hour checks and may open the
        /// shared remarks popup, whose Completed handlers run the approve command.
        /// firsttimesubscribe is captured by every handler made during this click, so the command
        /// runs at most once per click.
        /// </summary>
        private async void btnapprove_clicked(object sender, EventArgs e)
        {
            bool firsttimesubscribe = true;
            try
            {

                if (Device.RuntimePlatform == "Android")
                {
                    // On Android the page copy is reloaded from the shared notification on every
                    // click. Other platforms keep whatever the page field already holds.
                    NotiDetailsEntity = AppSettingsManager.NotiDetailsEntity;
                }
                if (NotiDetailsEntity != null && NotiDetailsEntity.requesttype == "approve")
                {
                    // The whole current selection is handed over with ApproveStatus 1. Both
                    // notification references are then cleared, so the next click takes the popup
                    // path.
                    OvertimeApproveViewModel.OvertimeSelectedItems = OvertimeSelectedItems;
                    OvertimeApproveViewModel.ApproveStatus = 1;
                    OvertimeApproveViewModel.SelectionOvertimeApproveCommand.Execute(null);
                    NotiDetailsEntity = null;
                    AppSettingsManager.NotiDetailsEntity = null;

                }
                else
                {
                    // Per-row working values, all reassigned on each pass of the loop below before
                    // they are read.
                    Double Save1_Hour = 0.0;
                    String Save1_HourUnit = "";

                    Double Save1_Day = 0.0;
                    String Save1_DayUnit = "";
                    String Save1_TotalHoursAndOTEntitlement = "";
                    String Save1_FinalTotalHourString = "";
                    String Save1_Day_Hour = "";
                    Double TotalHoursAndOTEntitlement = 0;
                    Double TotalHour = 0.0;


                    // Both popups are built once per click, and the same alert instance is pushed
                    // for every row that reaches the remarks step. A null TrnName on the selected
                    // approve type is passed as an empty string.
                    var popupone = await UtilityModel.ApproveStatusList();
                    var alert = await UtilityModel.AlertViewApproveDisapprove(OvertimeApproveViewModel.SelectedApproveType.TrnName == null ? "" : OvertimeApproveViewModel.SelectedApproveType.TrnName);


                    // The foreach casts each selected item to OvertimeApproveSend, so an item of
                    // another type throws and ends in the catch block.
                    foreach (OvertimeApproveSend Item in OvertimeSelectedItems.SelectedItems)
                    {
                        // The minute check further down reads the unit from the list item itself
                        // on every platform.
                        string Save1_OTUnit_String = Item.Unit.ToString();

                        if (Device.RuntimePlatform == "Android")
                        {

                            // Android reads every value from the selected item.
                            Save1_Hour = Convert.ToDouble(Item.OTHour);
                            Save1_HourUnit = Item.Unit;
                            Save1_Day = Convert.ToDouble(Item.OTDay);
                            Save1_DayUnit = Item.Day;
                            Save1_Day_Hour = Item.Day;
                            Save1_TotalHoursAndOTEntitlement = Item.TotalHoursAndOTEntitlement;
                            Save1_FinalTotalHourString = Item.FinalTotalHourString;
                            TotalHoursAndOTEntitlement = Convert.ToDouble(Item.TotalHoursAndOTEntitlement);
                            if (Device.RuntimePlatform == "Android" && Save1_FinalTotalHourString != "")
                            {
                                // An empty FinalTotalHourString gives a TotalHour of 0, and so
                                // does a null one, through Convert.
                                TotalHour = Convert.ToDouble(Save1_FinalTotalHourString);
                            }
                            else
                            {
                                TotalHour = 0.0;
                            }
                        }
                        else
                        {
                            // Other platforms look up the row by Id in OvertimeApproveData and
                            // take the values from that row, not from the selected item.
                            OvertimeApproveSend row = OvertimeApproveViewModel.OvertimeApproveData.Where(x => x.Id == Item.Id).FirstOrDefault();

                            Save1_Hour = Convert.ToDouble(row.OTHour);
                            Save1_HourUnit = row.Unit;

                            Save1_Day = Convert.ToDouble(row.OTDay);
                            Save1_DayUnit = row.Day;
                            Save1_Day_Hour = row.Day;
                            Save1_TotalHoursAndOTEntitlement = row.TotalHoursAndOTEntitlement;
                            Save1_FinalTotalHourString = row.FinalTotalHourString;
                            TotalHoursAndOTEntitlement = Convert.ToDouble(row.TotalHoursAndOTEntitlement);
                            TotalHour = Save1_FinalTotalHourString != "" ? Convert.ToDouble(Save1_FinalTotalHourString) : 0.0;
                        }

                        // Minute units become hours. For example, 90 with unit "Mins" or "Min"
                        // gives a Save1_Hour of 1.5. Any other unit is left as hours.
                        if (Save1_OTUnit_String == "Mins")
                        {
                            Save1_Hour = Save1_Hour / 60;
                        }
                        if (Save1_OTUnit_String == "Min")
                        {
                            Save1_Hour = Save1_Hour / 60;
                        }

                        // On iOS and Windows, a row whose OTDay is PH in any letter case takes its
                        // start from StartDate2, and other rows take it from StartDate. Android
                        // uses StartDateLocal1. Convert.ToDateTime parses with the current
                        // culture.
                        DateTime sy = new DateTime();
                        if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Windows")
                        {
                            if (Item.OTDay != "-" && Item.OTDay.ToUpper() == "PH")
                            {
                                sy = Convert.ToDateTime(Item.StartDate2);
                            }
                            else
                            {
                                sy = Convert.ToDateTime(Item.StartDate);
                            }
                        }
                        else
                        {
                            sy = Convert.ToDateTime(Item.StartDateLocal1);
                        }

                        // GetOTHourMinute gives the approved hour text for the row's hours and
                        // unit. A result of "-" means there is no such text, and the minutes are
                        // then worked out here instead.
                        String Check_OTHourMin = AppSettingsManager.GetOTHourMinute(Convert.ToDouble(Item.OTHour), Save1_HourUnit);

                        int OTHourMinToMinSplit;
                        int OTHourMinToMin;

                        String OTHourMin = "";
                        if (Check_OTHourMin == "-")
                        {
                            // Convert.ToInt32 rounds to the nearest whole hour, with halves going
                            // to the even number, before the result is multiplied by 60. For
                            // example, 1.5 h gives 2 and then "120", 2.5 h also gives "120", and
                            // 0.4 h gives "0".
                            OTHourMinToMinSplit = Convert.ToInt32(Save1_Hour);
                            OTHourMinToMin = OTHourMinToMinSplit * 60;
                            OTHourMin = OTHourMinToMin.ToString();
                        }
                        else
                        {
                            // GetOTHourMinute is called again with the same arguments, and its
                            // text is used as it comes.
                            OTHourMin = AppSettingsManager.GetOTHourMinute(Convert.ToDouble(Item.OTHour), Save1_HourUnit);
                        }




                        // Rows starting at or before the current moment take this branch, which
                        // passes pastdate "FUTURE DATE" to the validation. Rows starting later
                        // take the else branch with "PAST DATE".
                        if (sy.AddDays(0) <= DateTime.Now)
                        {


                            // This gate needs three things: approved hour text on the row, OT hour
                            // checks on (OTHourStatus "1"), and OTHourApprovalChanged parsing as
                            // the JSON value true. When it passes, only the hour summary sheet
                            // from popupone is shown. Close ends the whole click and skips the
                            // remaining rows. Any other result moves on to the next row without
                            // opening the remarks popup.
                            if (OTHourMin != "-" && AppSettingsManager.Setting_RecordApprovalSettings.OTHourStatus == "1" && JsonConvert.DeserializeObject<bool>(AppSettingsManager.Setting_RecordApprovalSettings.OTHourApprovalChanged) == true)
                            {
                                var alertdisplay = await popupone.DisplayActionSheet(AppSettingsManager.AppSettings("Overtime_HourFor") + " " + Item.StartDateEndDate + "\n" + Item.TrnName, AppSettingsManager.AppSettings("Close"), null, AppSettingsManager.AppSettings("OT_Entitlement_Hour") + ": " + (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Windows" ? Save1_TotalHoursAndOTEntitlement : Save1_TotalHoursAndOTEntitlement), AppSettingsManager.AppSettings("OT_Application_Hour") + ": " + Item.FinalTotalHour, AppSettingsManager.AppSettings("OT_Approved_Hour") + ": " + OTHourMin);

                                if (alertdisplay == AppSettingsManager.AppSettings("Close"))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                Boolean other_popup = false;
                                // Otherwise the entered approved hours are checked against the
                                // row's TotalHour. This happens when settings are loaded, OT hour
                                // checks are on, and the entry holds something other than empty or
                                // "-".
                                if (AppSettingsManager.Setting_RecordApprovalSettings != null && AppSettingsManager.Setting_RecordApprovalSettings.OTHourStatus == "1" && txt_approvedhour.Text != "" && txt_approvedhour.Text != null && txt_approvedhour.Text != "-")
                                {
                                    double hourforot = Convert.ToDouble(txt_approvedhour.Text);

                                    // Units "Hrs" and "Hr" leave the entry as hours. Any other
                                    // unit, including "Mins", treats the entry as minutes, so an
                                    // entry of 90 with unit "Mins" gives 1.5.
                                    if (Save1_HourUnit == "Hrs")
                                        hourforot = hourforot / 1;
                                    else if (Save1_HourUnit == "Hr")
                                        hourforot = hourforot / 1;
                                    else if (Save1_HourUnit == "Min")
                                        hourforot = hourforot / 60;
                                    else
                                        hourforot = hourforot / 60;


                                    // A row whose TotalHour is below the entry, such as 1.0
                                    // against 1.5, gets a warning sheet. Close ends the click. Any
                                    // other choice sets other_popup, so this row skips the remarks
                                    // popup.
                                    if (TotalHour < hourforot)
                                    {
                                        var popup3 = await DisplayActionSheet(AppSettingsManager.AppSettings("Overtime_HourFor") + " " + Item.StartDateEndDate + "\n" + Item.TrnName, AppSettingsManager.AppSettings("Close"), null, AppSettingsManager.AppSettings("OT_Entitlement_Hour") + ": " + (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Windows" ? Save1_TotalHoursAndOTEntitlement : Save1_TotalHoursAndOTEntitlement), AppSettingsManager.AppSettings("OT_Application_Hour") + ": " + Item.FinalTotalHour, AppSettingsManager.AppSettings("OT_Approved_Hour") + ": " + txt_approvedhour.Text);
                                        if (popup3 == AppSettingsManager.AppSettings("Close"))
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            other_popup = true;
                                        }
                                    }
                                }

                                if (other_popup == false)
                                {
                                    // The remarks popup is pushed for this row. The loop goes on
                                    // once PushAsync completes, without waiting for the remarks,
                                    // and the command runs later from the Completed handler.
                                    await PopupNavigation.PushAsync(alert);

                                    // After the appearing animation, a validation model for an OT
                                    // / OVERTIME action is built and handed to
                                    // AlertViewValidation. On iOS the popup itself is attached to
                                    // that model.
                                    alert.OnAppearingAnimationEnd(async () =>
                                    {

                                        ApproveRejectModel approverejectmodel = new ApproveRejectModel();
                                        approverejectmodel.TrnType = "OT";
                                        approverejectmodel.TrnName = "OVERTIME";
                                        approverejectmodel.pastdate = "FUTURE DATE";

                                        // The recall warning is only added when CR status is on
                                        // and the selected type is RECALL.
                                        // A null SelectedApproveType.TrnName counts as not
                                        // RECALL, as in the null-guarded read above.
                                        if (AppSettingsManager.Setting_RecordApprovalSettings.CRStatus == "1" && OvertimeApproveViewModel.SelectedApproveType.TrnName?.ToUpper() == "RECALL")
                                            approverejectmodel.CountNum = AppSettingsManager.AppSettings("Overtime_RecallWarning");
                                        else
                                            approverejectmodel.CountNum = "";

                                        // A NORMAL day whose start, formatted as dd-MM-yyyy,
                                        // equals one fixed date string gets a public-holiday note
                                        // in CountNum. This applies only while today is a
                                        // different date, and it overwrites the CountNum set just
                                        // above.
                                        if (Item.OTDay != "" && Item.OTDay.ToUpper() == "NORMAL" && sy.ToString("dd-MM-yyyy") == "02-06-2023" && DateTime.Now.ToString("dd-MM-yyyy") != "02-06-2023")
                                        {
                                            approverejectmodel.CountNum = "Public Holiday\n";
                                        }

                                        if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                        {
                                            approverejectmodel.alertview = alert;
                                        }
                                        var test = UtilityModel.AlertViewValidation(approverejectmodel);

                                    });


                                    // Runs when the remarks entry completes. Only a "Multi" result
                                    // acts, and only the first one during this click. That result
                                    // stores the approve type on the page and the view model,
                                    // hands over the selection with ApproveStatus 1, runs the
                                    // approve command and clears firsttimesubscribe. Any later
                                    // result returns without acting.
                                    Action<SingleorDoubleOTPopupPage, object> SingleorDoubleOTPopupPage0_Completed = (objSender, arg) =>
                                    {


                                        // The argument is kept in the page field
                                        // approverejectvalues, which the reject handlers of this
                                        // page also write.
                                        approverejectvalues = arg;


                                        if (approverejectvalues.swapormulti == "Multi")
                                        {
                                            if (firsttimesubscribe)
                                            {
                                                ot_approvetype = approverejectvalues.otapprovetype;
                                                OvertimeApproveViewModel.OTApproveType = ot_approvetype;
                                                OvertimeApproveViewModel.OvertimeSelectedItems = OvertimeSelectedItems;
                                                OvertimeApproveViewModel.ApproveStatus = 1;
                                                OvertimeApproveViewModel.SelectionOvertimeApproveCommand.Execute(null);
                                                firsttimesubscribe = false;
                                                // On Android the selection is then emptied and the
                                                // count label reset, so it reads "0 item selected".
                                                if (Device.RuntimePlatform == "Android")
                                                {
                                                    OvertimeSelectedItems.SelectedItems.Clear();
                                                    lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " item selected";
                                                }
                                            }
                                            else
                                            {
                                                return;
                                            }

                                        }


                                    };
                                    // Each row that reaches this point attaches another handler to
                                    // the same alert's remarks entry. The shared flag still limits
                                    // their combined effect to one approve.
                                    alert.txtremarks.Completed += SingleorDoubleOTPopupPage0_Completed;

                                    // When the popup finishes closing on iOS, the OK button is
                                    // re-enabled, the remarks text is cleared if txtremarksstatus
                                    // is 1, and this row's handler is detached. On Android the
                                    // handler stays attached, and once firsttimesubscribe is false
                                    // it returns without acting.
                                    alert.OnDisappearingAnimationEnd(() =>
                                    {
                                        if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                        {
                                            alert.btnok.IsEnabled = true;
                                            if (alert.txtremarksstatus == 1)
                                            {
                                                alert.txtremarks.Text = null;
                                            }
                                            alert.txtremarks.Completed -= SingleorDoubleOTPopupPage0_Completed;
                                        }
                                    });


                                }
                            }


                        }
                        else
                        {


                            // Same hour summary gate as in the earlier branch, for rows that start
                            // later than now. Here the page's own DisplayActionSheet is used
                            // instead of popupone.
                            if (OTHourMin != "-" && AppSettingsManager.Setting_RecordApprovalSettings.OTHourStatus == "1" && JsonConvert.DeserializeObject<bool>(AppSettingsManager.Setting_RecordApprovalSettings.OTHourApprovalChanged) == true)
                            {
                                var alertdisplay = await DisplayActionSheet(AppSettingsManager.AppSettings("Overtime_HourFor") + " " + Item.StartDateEndDate + "\n" + Item.TrnName, AppSettingsManager.AppSettings("Close"), null, AppSettingsManager.AppSettings("OT_Entitlement_Hour") + ": " + (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Windows" ? Save1_TotalHoursAndOTEntitlement : Save1_TotalHoursAndOTEntitlement), AppSettingsManager.AppSettings("OT_Application_Hour") + ": " + Item.FinalTotalHour, AppSettingsManager.AppSettings("OT_Approved_Hour") + ": " + OTHourMin);
                                if (alertdisplay == AppSettingsManager.AppSettings("Close"))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                Boolean other_popup = false;
                                // Same entered-hours warning as in the earlier branch, with the
                                // same unit handling and the same effect of Close.
                                if (AppSettingsManager.Setting_RecordApprovalSettings != null && AppSettingsManager.Setting_RecordApprovalSettings.OTHourStatus == "1" && txt_approvedhour.Text != "" && txt_approvedhour.Text != null && txt_approvedhour.Text != "-")
                                {
                                    double hourforot = Convert.ToDouble(txt_approvedhour.Text);

                                    if (Save1_HourUnit == "Hrs")
                                        hourforot = hourforot / 1;
                                    else if (Save1_HourUnit == "Hr")
                                        hourforot = hourforot / 1;
                                    else if (Save1_HourUnit == "Min")
                                        hourforot = hourforot / 60;
                                    else
                                        hourforot = hourforot / 60;


                                    if (TotalHour < hourforot)
                                    {
                                        var popup3 = await DisplayActionSheet(AppSettingsManager.AppSettings("Overtime_HourFor") + " " + Item.StartDateEndDate + "\n" + Item.TrnName, AppSettingsManager.AppSettings("Close"), null, AppSettingsManager.AppSettings("OT_Entitlement_Hour") + ": " + (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Windows" ? Save1_TotalHoursAndOTEntitlement : Save1_TotalHoursAndOTEntitlement), AppSettingsManager.AppSettings("OT_Application_Hour") + ": " + Item.FinalTotalHour, AppSettingsManager.AppSettings("OT_Approved_Hour") + ": " + txt_approvedhour.Text);
                                        if (popup3 == AppSettingsManager.AppSettings("Close"))
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            other_popup = true;
                                        }
                                    }
                                }
                                if (other_popup == false)
                                {
                                    // From here the flow matches the earlier branch, with two
                                    // differences: pastdate is "PAST DATE", and CountNum is set
                                    // only by the fixed-date holiday rule, never by the recall
                                    // rule.
                                    await PopupNavigation.PushAsync(alert);

                                    alert.OnAppearingAnimationEnd(async () =>
                                    {

                                        ApproveRejectModel approverejectmodel = new ApproveRejectModel();
                                        approverejectmodel.TrnType = "OT";
                                        approverejectmodel.TrnName = "OVERTIME";
                                        approverejectmodel.pastdate = "PAST DATE";

                                        if (Item.OTDay != "" && Item.OTDay.ToUpper() == "NORMAL" && sy.ToString("dd-MM-yyyy") == "02-06-2023" && DateTime.Now.ToString("dd-MM-yyyy") != "02-06-2023")
                                        {
                                            approverejectmodel.CountNum = "Public Holiday\n";
                                        }

                                        if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                        {
                                            approverejectmodel.alertview = alert;
                                        }
                                        var test = UtilityModel.AlertViewValidation(approverejectmodel);

                                    });


                                    // Same once-per-click approve handler as in the other branch.
                                    // It shares this click's firsttimesubscribe, so the two
                                    // branches together still approve only once.
                                    Action<SingleorDoubleOTPopupPage, object> SingleorDoubleOTPopupPage0_Completed1 = (objSender, arg) =>
                                    {


                                        approverejectvalues = arg;


                                        if (approverejectvalues.swapormulti == "Multi")
                                        {
                                            if (firsttimesubscribe)
                                            {
                                                ot_approvetype = approverejectvalues.otapprovetype;
                                                OvertimeApproveViewModel.OTApproveType = ot_approvetype;
                                                OvertimeApproveViewModel.OvertimeSelectedItems = OvertimeSelectedItems;
                                                OvertimeApproveViewModel.ApproveStatus = 1;
                                                OvertimeApproveViewModel.SelectionOvertimeApproveCommand.Execute(null);
                                                firsttimesubscribe = false;
                                                if (Device.RuntimePlatform == "Android")
                                                {
                                                    OvertimeSelectedItems.SelectedItems.Clear();
                                                    lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " item selected";
                                                }
                                            }
                                            else
                                            {
                                                return;
                                            }

                                        }
                                    };
                                    alert.txtremarks.Completed += SingleorDoubleOTPopupPage0_Completed1;

                                    alert.OnDisappearingAnimationEnd(() =>
                                    {
                                        if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                        {
                                            alert.btnok.IsEnabled = true;
                                            if (alert.txtremarksstatus == 1)
                                            {
                                                alert.txtremarks.Text = null;
                                            }
                                            alert.txtremarks.Completed -= SingleorDoubleOTPopupPage0_Completed1;
                                        }
                                    });
                                }

                            }

                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Only exceptions thrown while the handler runs reach this block. A Close choice
                // returns normally without logging.
                await App.AppCenterLog("Overtime_btnapprove_clicked", DateTime.Now, ex.Message, true);
                await AppShellModel.CrashLog(ex);
                await frmUserError.UserException(ex);
            }
        }

        /// <summary>
        /// Rejects the selected rows. If a notification with requesttype "reject" is waiting, it
        /// submits at once with the remark "Rejected". Otherwise it warns per row when the entered
        /// approved hours exceed the row's hours, then submits through the remarks popup.
        /// firsttimesubscribe is shared by every handler this call creates, so the reject command
        /// runs at most once per click.
        /// </summary>
        private async void btnreject_clicked(object sender, EventArgs e)
        {
            bool firsttimesubscribe = true;
            try
            {
                // As in btnapprove_clicked, Android reloads the page copy from the shared
                // notification on each click.
                if (Device.RuntimePlatform == "Android")
                {
                    NotiDetailsEntity = AppSettingsManager.NotiDetailsEntity;
                }
                if (NotiDetailsEntity != null && NotiDetailsEntity.requesttype == "reject")
                {
                    // A pending reject is sent at once. The view model's approve selection is set
                    // to null, the reject list is passed as OvertimeSelectedItems1 and
                    // ApproveStatus 0 is used. Both notification references are then cleared.
                    OvertimeApproveViewModel.OvertimeSelectedItems = null;
                    OvertimeApproveViewModel.OvertimeSelectedItems1 = RejectsSelectedItems;
                    OvertimeApproveViewModel.Remarks = "Rejected";
                    OvertimeApproveViewModel.ApproveStatus = 0;
                    OvertimeApproveViewModel.SelectionOvertimeRejectCommand.Execute(null);
                    NotiDetailsEntity = null;
                    AppSettingsManager.NotiDetailsEntity = null;
                }
                else
                {
                    // One popup pair serves every selected row of this click, as in the approve
                    // flow.
                    var popupone = await UtilityModel.ApproveStatusList();
                    var alert = await UtilityModel.AlertViewApproveDisapprove(OvertimeApproveViewModel.SelectedApproveType.TrnName == null ? "" : OvertimeApproveViewModel.SelectedApproveType.TrnName);


                    // The foreach casts each selected item to OvertimeApproveReject, so an item of
                    // another type throws and ends in the catch block.
                    foreach (OvertimeApproveReject Item in RejectsSelectedItems.SelectedItems)
                    {
                        // Reject rows have no PH date variant. iOS and Windows parse StartDate,
                        // and Android parses StartDateLocal.
                        DateTime sy = new DateTime();
                        if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Windows")
                        {
                            sy = Convert.ToDateTime(Item.StartDate);
                        }
                        else
                        {
                            sy = Convert.ToDateTime(Item.StartDateLocal);
                        }
                        // A start at or before now passes pastdate "FUTURE DATE". A later start
                        // goes to the else branch with "PAST DATE" but runs the same checks.
                        if (sy.AddDays(0) <= DateTime.Now)
                        {
                            Boolean other_popup = false;
                            if (AppSettingsManager.Setting_RecordApprovalSettings != null && AppSettingsManager.Setting_RecordApprovalSettings.OTHourStatus == "1" && txt_approvedhour.Text != "" && txt_approvedhour.Text != null && txt_approvedhour.Text != "-")
                            {
                                double hourtobeapproveddd = 0;

                                // The base is the row's total hours, read from FinalTotalHour on
                                // iOS and Windows and from FinalTotalHourString on Android.
                                if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Windows")
                                {
                                    hourtobeapproveddd = Convert.ToDouble(Item.FinalTotalHour);
                                }
                                else
                                {
                                    hourtobeapproveddd = Convert.ToDouble(Item.FinalTotalHourString);
                                }

                                // Here the entry is always taken as hours, with no unit
                                // conversion, unlike the approve flow.
                                double hourforot = Convert.ToDouble(txt_approvedhour.Text);
                                // The else below pairs with the PH test, so an empty or null
                                // OTHour leaves the base unchanged. On a PH day OTHour replaces
                                // the base; otherwise it is added to it. Only the exact unit
                                // "Mins" is divided by 60. For example, base 8 with OTHour 90 Mins
                                // on a non-PH day gives 9.5, and the same row on PH gives 1.5.
                                if (Item.OTHour != null && Item.OTHour != "")
                                    if (Item.OTDay == "PH")
                                    {
                                        if (Item.Unit == "Mins")
                                            hourtobeapproveddd = (Convert.ToDouble(Item.OTHour) / 60);
                                        else
                                            hourtobeapproveddd = (Convert.ToDouble(Item.OTHour));
                                    }
                                    else
                                    {
                                        if (Item.Unit == "Mins")
                                            hourtobeapproveddd = hourtobeapproveddd + (Convert.ToDouble(Item.OTHour) / 60);
                                        else
                                            hourtobeapproveddd = hourtobeapproveddd + (Convert.ToDouble(Item.OTHour));
                                    }


                                // The warning shows only when OTHourApproveOrReject is "1" and the
                                // computed hours fall short of the entry, such as 9.5 against 10.
                                // Close ends the click. Any other choice skips the remarks popup
                                // for this row.
                                if (AppSettingsManager.Setting_RecordApprovalSettings.OTHourApproveOrReject == "1" && hourtobeapproveddd < hourforot)
                                {
                                    // Under the row's date range, name and submission time, the
                                    // sheet shows the row's NumOfHour and the entered value, both
                                    // labelled in hours.
                                    var popup3 = await DisplayActionSheet(AppSettingsManager.AppSettings("Overtime_HourFor") + " " + Item.StartDateEndDate + "\n" + Item.TrnName + "\n" + Item.SubmittedDateTime, AppSettingsManager.AppSettings("Close"), null, AppSettingsManager.AppSettings("Overtime_WarningOne") + ": " + Item.NumOfHour + " Hrs \n" + AppSettingsManager.AppSettings("Overtime_WarningTwo") + ":  " + txt_approvedhour.Text + " Hrs");
                                    if (popup3 == AppSettingsManager.AppSettings("Close"))
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        other_popup = true;
                                    }
                                }
                            }
                            if (other_popup == false)
                            {
                                // Unlike the approve flow, the validation model here never gets a
                                // CountNum.
                                await PopupNavigation.PushAsync(alert);

                                alert.OnAppearingAnimationEnd(async () =>
                                {

                                    ApproveRejectModel approverejectmodel = new ApproveRejectModel();
                                    approverejectmodel.TrnType = "OT";
                                    approverejectmodel.TrnName = "OVERTIME";
                                    approverejectmodel.pastdate = "FUTURE DATE";

                                    if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                    {
                                        approverejectmodel.alertview = alert;
                                    }
                                    var test = UtilityModel.AlertViewValidation(approverejectmodel);

                                });

                                // firsttimesubscribe is cleared before the reject command runs, so
                                // any later Completed firing in this click, from this row's
                                // handler or another's, skips the command. The view model's
                                // approve selection is set to null and the reject list is passed
                                // with ApproveStatus 0.
                                Action<SingleorDoubleOTPopupPage, object> SingleorDoubleOTPopupPage0_Completed2 = (objSender, arg) =>
                                {


                                    approverejectvalues = arg;

                                    if (approverejectvalues.swapormulti == "Multi" && firsttimesubscribe)
                                    {
                                        firsttimesubscribe = false;
                                        ot_approvetype = approverejectvalues.otapprovetype;
                                        OvertimeApproveViewModel.OTApproveType = ot_approvetype;
                                        OvertimeApproveViewModel.OvertimeSelectedItems = null;
                                        OvertimeApproveViewModel.OvertimeSelectedItems1 = RejectsSelectedItems;
                                        OvertimeApproveViewModel.ApproveStatus = 0;
                                        OvertimeApproveViewModel.SelectionOvertimeRejectCommand.Execute(null);
                                    }

                                };
                                alert.txtremarks.Completed += SingleorDoubleOTPopupPage0_Completed2;

                                // On iOS, closing the popup re-enables OK, clears the remarks when
                                // txtremarksstatus is 1, and detaches this handler. On Android it
                                // empties the reject list's selection instead.
                                alert.OnDisappearingAnimationEnd(() =>
                                {
                                    if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                    {
                                        alert.btnok.IsEnabled = true;
                                        if (alert.txtremarksstatus == 1)
                                        {
                                            alert.txtremarks.Text = null;
                                        }
                                        alert.txtremarks.Completed -= SingleorDoubleOTPopupPage0_Completed2;
                                    }
                                    if (Device.RuntimePlatform == "Android")
                                    {
                                        RejectsSelectedItems.SelectedItems.Clear();
                                    }
                                });
                            }

                        }
                        else
                        {

                            Boolean other_popup = false;
                            // Same hour warning as in the branch above, for rows that start later
                            // than now.
                            if (AppSettingsManager.Setting_RecordApprovalSettings.OTHourStatus == "1" && txt_approvedhour.Text != "" && txt_approvedhour.Text != null && txt_approvedhour.Text != "-")
                            {
                                double hourtobeapproveddd = 0;

                                if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Windows")
                                {
                                    hourtobeapproveddd = Convert.ToDouble(Item.FinalTotalHour);
                                }
                                else
                                {
                                    hourtobeapproveddd = Convert.ToDouble(Item.FinalTotalHourString);
                                }

                                double hourforot = Convert.ToDouble(txt_approvedhour.Text);
                                if (Item.OTHour != null && Item.OTHour != "")
                                    if (Item.OTDay == "PH")
                                    {
                                        if (Item.Unit == "Mins")
                                            hourtobeapproveddd = (Convert.ToDouble(Item.OTHour) / 60);
                                        else
                                            hourtobeapproveddd = (Convert.ToDouble(Item.OTHour));
                                    }
                                    else
                                    {
                                        if (Item.Unit == "Mins")
                                            hourtobeapproveddd = hourtobeapproveddd + (Convert.ToDouble(Item.OTHour) / 60);
                                        else
                                            hourtobeapproveddd = hourtobeapproveddd + (Convert.ToDouble(Item.OTHour));
                                    }


                                if (AppSettingsManager.Setting_RecordApprovalSettings.OTHourApproveOrReject == "1" && hourtobeapproveddd < hourforot)
                                {
                                    var popup3 = await DisplayActionSheet(AppSettingsManager.AppSettings("Overtime_HourFor") + " " + Item.StartDateEndDate + "\n" + Item.TrnName + "\n" + Item.SubmittedDateTime, AppSettingsManager.AppSettings("Close"), null, AppSettingsManager.AppSettings("Overtime_WarningOne") + ": " + Item.NumOfHour + " Hrs \n" + AppSettingsManager.AppSettings("Overtime_WarningTwo") + ":  " + txt_approvedhour.Text + " Hrs");
                                    if (popup3 == AppSettingsManager.AppSettings("Close"))
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        other_popup = true;
                                    }
                                }
                            }

                            if (other_popup == false)
                            {
                                await PopupNavigation.PushAsync(alert);

                                alert.OnAppearingAnimationEnd(async () =>
                                {

                                    ApproveRejectModel approverejectmodel = new ApproveRejectModel();
                                    approverejectmodel.TrnType = "OT";
                                    approverejectmodel.TrnName = "OVERTIME";
                                    approverejectmodel.pastdate = "PAST DATE";

                                    if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                    {
                                        approverejectmodel.alertview = alert;
                                    }
                                    var test = UtilityModel.AlertViewValidation(approverejectmodel);

                                });

                                // Same once-per-click reject handler as in the other branch,
                                // sharing this click's flag.
                                Action<SingleorDoubleOTPopupPage, object> SingleorDoubleOTPopupPage0_Completed2 = (objSender, arg) =>
                                {


                                    approverejectvalues = arg;

                                    if (approverejectvalues.swapormulti == "Multi" && firsttimesubscribe)
                                    {
                                        firsttimesubscribe = false;
                                        ot_approvetype = approverejectvalues.otapprovetype;
                                        OvertimeApproveViewModel.OTApproveType = ot_approvetype;
                                        OvertimeApproveViewModel.OvertimeSelectedItems = null;
                                        OvertimeApproveViewModel.OvertimeSelectedItems1 = RejectsSelectedItems;
                                        OvertimeApproveViewModel.ApproveStatus = 0;
                                        OvertimeApproveViewModel.SelectionOvertimeRejectCommand.Execute(null);
                                    }


                                };
                                alert.txtremarks.Completed += SingleorDoubleOTPopupPage0_Completed2;


                                // Same closing cleanup as in the other branch.
                                alert.OnDisappearingAnimationEnd(() =>
                                {
                                    if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                    {
                                        alert.btnok.IsEnabled = true;
                                        if (alert.txtremarksstatus == 1)
                                        {
                                            alert.txtremarks.Text = null;
                                        }
                                        alert.txtremarks.Completed -= SingleorDoubleOTPopupPage0_Completed2;
                                    }
                                    if (Device.RuntimePlatform == "Android")
                                    {
                                        RejectsSelectedItems.SelectedItems.Clear();
                                    }
                                });
                            }

                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Only exceptions thrown while the handler runs are logged here, under this
                // handler's name.
                await App.AppCenterLog("Overtime_btnreject_clicked", DateTime.Now, ex.Message, true);
                await AppShellModel.CrashLog(ex);
                await frmUserError.UserException(ex);
            }
        }
    }
}
