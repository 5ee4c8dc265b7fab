/*
 * Loads, shows and saves one daily task assignment on a page whose other members live in other
 * partial files. When the page appears with an assigned visit ID, it fetches the task detail into
 * visitModel. For edit or reschedule it then fills the pickers, date, time and texts from
 * visitModel, and for edit it also downloads up to three attached images into fixed slots. Saving
 * checks that an employee, task group, task type and schedule are chosen and merges the picked
 * date and time into assign_date. It then follows one of three paths: a new record, an edit that
 * copies saveVisitObj into DailyTaskAssign, or a reschedule that copies the parent visit plus a
 * nested Reschedule object.
 */
using System;
using System.Collections.Generic;
using ObveRia.ViewModels;
using System.IO;
using ObveRia.Models.Local;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Primitives;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Xamarin.CommunityToolkit.Extensions;
using ObveRia.Util;
using ObveRia.Models;
using Newtonsoft.Json.Linq;


namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        /// <summary>
        /// Save button handler; because it is async void, every exception has to be caught in here,
        /// and the catch shows the message in a dialog instead.
        /// </summary>
        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A tap that arrives while isBusy is set returns without saving; returning from
                // inside the try still runs the finally block below.
                if (isBusy == true)
                    return;
                isBusy = true;

                // An empty placeholder on the employee picker counts as no employee chosen;
                // ContentPage_Appearing fills it from visitModel.employee_name for edit and
                // reschedule, which passes this check.
                if (EmployeeListView.Placeholder == "")
                {
                    title = resmgr.GetString("TaskSetup", ci);
                    message = resmgr.GetString("PleaseSelectEmp", ci);
                    // Dialog choice: Acr UserDialogs when App._IsSupportXF_Ios is set, the
                    // Material dialog when App._IsSupportXF is set or on iOS, otherwise the page's
                    // own DisplayAlert; the same chain appears in the next check and in the catch.
                    if (App._IsSupportXF_Ios)
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, title, "OK");
                    else if (App._IsSupportXF || global::Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, title, "Ok", App.alertDialogWarningConfig);
                    else
                        await DisplayAlert(title, message, "OK");

                    // Leaving here still runs finally, so isBusy is reset after a validation
                    // failure.
                    return;
                }
                else if (visitViewModel.saveVisitObj.taskgroupid == null || visitViewModel.saveVisitObj.tasktypeid == null || visitViewModel.saveVisitObj.scheduleID == null)
                {
                    // Task group, task type and schedule ID must all be non-null; any one missing
                    // shows the task group message.
                    title = resmgr.GetString("TaskSetup", ci);
                    message = resmgr.GetString("PleaseSelectTaskGp", ci);
                    if (App._IsSupportXF_Ios)
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, title, "OK");
                    else if (App._IsSupportXF || global::Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, title, "Ok", App.alertDialogWarningConfig);
                    else
                        await DisplayAlert(title, message, "OK");

                    return;
                }

                // For edit or reschedule the photo upload is awaited before the date is read and
                // any payload is built; if it throws, the save stops in the catch.
                if (Edit || isReschedule)
                {
                    await UploadPhoto();
                }
                // The day comes from the date picker and the time of day from TimeControl, going
                // through today's date to get hour, minute and second; a time of 14:30:15.250 on
                // the picked day gives that day at 14:30:15, with milliseconds dropped.
                var Date = DutySwapSelected_date.Date;
                var time = DateTime.Now.Date.Add(TimeControl.Time);
                var timetoadd = new DateTime(Date.Year, Date.Month, Date.Day, time.Hour, time.Minute, time.Second);
                visitViewModel.saveVisitObj.reason = txtReason.Text;
                visitViewModel.saveVisitObj.assign_date = timetoadd;

                // New record path: only this branch rebuilds AttachFileName from fileNameArray
                // before saving.
                if (isSave)
                {
                    attachFileName = string.Empty;
                    // Joins the first three entries, skipping null or empty ones; with "a.jpg", ""
                    // and "c.jpg" the result is "a.jpg,c.jpg," before the trim below.
                    for (int i = 0; i < 3; i++)
                    {
                        string filenameIni = fileNameArray[i];
                        if (!string.IsNullOrEmpty(filenameIni))
                        {
                            attachFileName = attachFileName + filenameIni + ",";
                        }
                    }
                    // The trailing comma is removed only when a name was added; with no names the
                    // string stays empty and Remove, which would get -1, is skipped.
                    if (attachFileName.Length > 0)
                    {
                        attachFileName = attachFileName.Remove(attachFileName.Length - 1);
                    }
                    visitViewModel.saveVisitObj.AttachFileName = attachFileName;
                    await visitViewModel.SaveDailyTaskSetUp();
                }
                else if (Edit)
                {
                    // Only the edit path takes the remark from txtRemark; the other paths send
                    // what saveVisitObj already holds.
                    visitViewModel.saveVisitObj.remark = txtRemark.Text;
                    // These keys go into visitViewModel.DailyTaskAssign with Add. JObject.Add
                    // throws on a duplicate key, so a second save on the same object would fail
                    // and fall into the catch below.
                    visitViewModel.DailyTaskAssign.Add("EmployeeID", visitViewModel.saveVisitObj.employeeid);
                    visitViewModel.DailyTaskAssign.Add("TaskGroupID", visitViewModel.saveVisitObj.taskgroupid);
                    visitViewModel.DailyTaskAssign.Add("TaskTypeID", visitViewModel.saveVisitObj.tasktypeid);
                    visitViewModel.DailyTaskAssign.Add("LocationID", visitViewModel.saveVisitObj.scheduleID);
                    visitViewModel.DailyTaskAssign.Add("Assign_DateTime", visitViewModel.saveVisitObj.assign_date);
                    visitViewModel.DailyTaskAssign.Add("Pre_Assign_Date", visitViewModel.saveVisitObj.preassigndate);
                    visitViewModel.DailyTaskAssign.Add("Reason", visitViewModel.saveVisitObj.reason);
                    visitViewModel.DailyTaskAssign.Add("Remark", visitViewModel.saveVisitObj.remark);
                    visitViewModel.DailyTaskAssign.Add("Status", visitViewModel.saveVisitObj.status);
                    visitViewModel.DailyTaskAssign.Add("AssignID", visitViewModel.saveVisitObj.assignid);
                    visitViewModel.DailyTaskAssign.Add("AttachFileName", visitViewModel.saveVisitObj.AttachFileName);
                    visitViewModel.DailyTaskAssign.Add("prdouctID", visitViewModel.saveVisitObj.prdouctID);
                    visitViewModel.DailyTaskAssign.Add("TeamID", visitViewModel.saveVisitObj.teamid);
                    // The command runs with a null parameter and is not awaited, so finally clears
                    // isBusy as soon as Execute returns.
                    visitViewModel.EditDailyTaskSetupCommand.Execute(null);
                }
                else if (isReschedule)
                {
                    // The nested object carries the new values from saveVisitObj, including the
                    // assign_date built above, but no Remark, Status or AssignID.
                    var rescheduleModel = new JObject();
                    rescheduleModel.Add("EmployeeID", visitViewModel.saveVisitObj.employeeid);
                    rescheduleModel.Add("TaskGroupID", visitViewModel.saveVisitObj.taskgroupid);
                    rescheduleModel.Add("TaskTypeID", visitViewModel.saveVisitObj.tasktypeid);
                    rescheduleModel.Add("LocationID", visitViewModel.saveVisitObj.scheduleID);
                    rescheduleModel.Add("Assign_DateTime", visitViewModel.saveVisitObj.assign_date);
                    rescheduleModel.Add("Pre_Assign_Date", visitViewModel.saveVisitObj.preassigndate);
                    rescheduleModel.Add("Reason", visitViewModel.saveVisitObj.reason);
                    rescheduleModel.Add("AttachFileName", visitViewModel.saveVisitObj.AttachFileName);
                    rescheduleModel.Add("prdouctID", visitViewModel.saveVisitObj.prdouctID);
                    rescheduleModel.Add("TeamID", visitViewModel.saveVisitObj.teamid);

                    // At top level the payload keeps the parent visit's original values, and the
                    // new ones go under the Reschedule key added last.
                    visitViewModel.DailyTaskAssign.Add("EmployeeID", parentVisitModel.employeeid);
                    visitViewModel.DailyTaskAssign.Add("TaskGroupID", parentVisitModel.taskgroupid);
                    visitViewModel.DailyTaskAssign.Add("TaskTypeID", parentVisitModel.tasktypeid);
                    visitViewModel.DailyTaskAssign.Add("LocationID", parentVisitModel.scheduleID);
                    visitViewModel.DailyTaskAssign.Add("Assign_DateTime", parentVisitModel.assign_date);
                    visitViewModel.DailyTaskAssign.Add("Pre_Assign_Date", parentVisitModel.preassigndate);
                    visitViewModel.DailyTaskAssign.Add("Reason", parentVisitModel.reason);
                    visitViewModel.DailyTaskAssign.Add("Remark", parentVisitModel.remark);
                    visitViewModel.DailyTaskAssign.Add("Status", parentVisitModel.status);
                    visitViewModel.DailyTaskAssign.Add("AssignID", parentVisitModel.assignid);
                    visitViewModel.DailyTaskAssign.Add("AttachFileName", parentVisitModel.AttachFileName);
                    visitViewModel.DailyTaskAssign.Add("prdouctID", parentVisitModel.prdouctID);
                    visitViewModel.DailyTaskAssign.Add("TeamID", parentVisitModel.teamid);
                    visitViewModel.DailyTaskAssign.Add("Reschedule", rescheduleModel);
                    visitViewModel.EditDailyTaskSetupCommand.Execute(null);
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown as-is under the task setup title.
                title = resmgr.GetString("TaskSetup", ci);
                message = ex.Message;
                if (App._IsSupportXF_Ios)
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, title, "OK");
                else if (App._IsSupportXF || global::Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, title, "Ok", App.alertDialogWarningConfig);
                else
                    await DisplayAlert(title, message, "OK");
            }
            finally
            {
                isBusy = false;
            }
        }

        /// <summary>
        /// Mirrors the picked date into DutySwapDatePick as two-digit day, abbreviated month and
        /// four-digit year.
        /// </summary>
        private void DutySwapSelected_date_DateSelected(object sender, DateChangedEventArgs e)
        {
            DutySwapDatePick.Text = Convert.ToString(DutySwapSelected_date.Date.ToString("dd MMM yyyy"));
        }
        /// <summary>
        /// Runs on every property change of the time control and reapplies the picker format from
        /// App.TimeFormat before rebuilding TimeLbl.
        /// </summary>
        private void tpRequestFrom_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // TimeControl.Time is a TimeSpan, so it is placed on today's date to be formatted
                // as a DateTime.
                var time = DateTime.Now.Date.Add(TimeControl.Time);

                if (App.TimeFormat == "HH:mm")
                    TimeControl.Format = "HH:mm";
                else
                    TimeControl.Format = "hh:mm a";
                // The custom formats keep their leading space; in the 12-hour branch a time of
                // 14:05 gives " 2:05" plus " PM", that is " 2:05 PM" with the current culture's
                // designator.
                if (App.TimeFormat == "HH:mm")
                    TimeLbl.Text = string.Format("{0: HH:mm}", time) + string.Format("{0: tt}", time).ToUpper();
                else
                    TimeLbl.Text = string.Format("{0: h:mm}", time) + string.Format("{0: tt}", time).ToUpper();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sets up the page each time it appears: it reloads the record when assVisitID is set,
        /// then fills the fields for edit or reschedule, or gives a new task the current time.
        /// </summary>
        private async void ContentPage_Appearing()
        {
            try
            {
                // Only a set assVisitID triggers a fetch; without it visitModel keeps whatever
                // value it already holds.
                if (!string.IsNullOrEmpty(assVisitID))
                {
                    var requestParam = new JObject();
                    requestParam.Add("val", assVisitID);

                    // A result of "false" or an empty string returns at once, skipping the edit
                    // and reschedule setup below.
                    var result = await HttpGlobalFunction.HttpPostSharedApi("api", "Visit", "GetDailyTaskDetailData", requestParam);

                    if (result == "false" || result == "")
                    {
                        return;
                    }
                    else
                    {
                        // When data is absent visitModel is not replaced, and the lines below read
                        // its earlier value.
                        JObject json = JObject.Parse(result);
                        if (json["data"] != null)
                        {
                            VisitModel customer = (json["data"]).ToObject<VisitModel>();
                            visitModel = customer;
                        }
                        defaultID = visitModel.employeeid;

                        // A task assigned to the logged-in employee gets assignStatus 1, which in
                        // edit mode below makes the employee, task, date, time and reason fields
                        // read-only.
                        if (visitModel.employeeid == loginEmployeeId)
                        {
                            visitModel.assignStatus = 1;
                        }
                        // EditCondition runs only after a successful fetch, once visitModel and
                        // defaultID are set.
                        EditCondition();
                    }
                }
                // Both edit and reschedule fill the pickers and date from visitModel; only edit
                // loads attachments, applies the read-only lock and fills reason and remark.
                if (Edit || isReschedule)
                {

                    if (Edit)
                    {
                        // Images are downloaded only when the record lists an attachment name, and
                        // the request uses the record's assign ID.
                        if (!string.IsNullOrEmpty(visitModel.AttachFileName))
                        {
                            try
                            {
                                var reqParam = new JObject();
                                reqParam.Add("AssignID", visitModel.assignid);

                                LoadingMessage = resmgr.GetString("Loading", ci);
                                // The loading overlay is hidden after the response is handled and
                                // again in the catch, so a failed request or bad image data does
                                // not leave it showing.
                                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

                                var httpLeaveImageResult = await HttpGlobalFunction.HttpPostMobileApi("File", "GetVisitAttachDownloadImage", reqParam, true, headers);
                                List<string> values = null;
                                // The response is expected to have data as a JSON array of base64
                                // strings plus an extension field, which is kept in
                                // base64Extension.
                                JObject json = JObject.Parse(httpLeaveImageResult);
                                if (json["data"] != null)
                                {
                                    var joValue = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>((json["data"]).ToString());
                                    base64Extension = (json["extension"]).ToString();
                                    values = joValue;

                                    if (values == null)
                                    {
                                        StkTestimonialImage.IsVisible = false;
                                    }
                                    else if (values != null)
                                    {
                                        // Each non-blank string goes into the first slot whose
                                        // image is still hidden, so with "x", "" and "y" x fills
                                        // slot 1 and y fills slot 2. A fourth non-blank string
                                        // finds no hidden slot and is dropped, and slots already
                                        // visible are not overwritten.
                                        for (int i = 0; i < values.Count; i++)
                                        {
                                            var imgResult = values[i];
                                            if (!string.IsNullOrWhiteSpace(imgResult))
                                            {
                                                if (ImgTestimonial1.IsVisible == false)
                                                {
                                                    base64_testimonial1 = imgResult;
                                                    // The position in arr_base64_testimonial follows the
                                                    // slot the image is shown in.
                                                    arr_base64_testimonial[0] = base64_testimonial1;
                                                    // The bytes are decoded once; the stream factory
                                                    // wraps the same array each time it is called.
                                                    // Invalid base64 throws here, which ends the loop in
                                                    // the inner catch.
                                                    byte[] bytes = Convert.FromBase64String(imgResult);
                                                    ImgTestimonial1.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                                                    ImgTestimonial1.IsVisible = true;
                                                    StkImgTestimonial1.IsVisible = true;


                                                }
                                                else if (ImgTestimonial2.IsVisible == false)
                                                {
                                                    base64_testimonial2 = imgResult;
                                                    arr_base64_testimonial[1] = base64_testimonial2;
                                                    byte[] bytes = Convert.FromBase64String(imgResult);
                                                    ImgTestimonial2.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                                                    ImgTestimonial2.IsVisible = true;
                                                    StkImgTestimonial2.IsVisible = true;

                                                }
                                                else if (ImgTestimonial3.IsVisible == false)
                                                {
                                                    base64_testimonial3 = imgResult;
                                                    arr_base64_testimonial[2] = base64_testimonial3;
                                                    byte[] bytes = Convert.FromBase64String(imgResult);
                                                    ImgTestimonial3.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                                                    ImgTestimonial3.IsVisible = true;
                                                    StkImgTestimonial3.IsVisible = true;

                                                }

                                            }

                                        }
                                    }
                                    StkTestimonialImage.IsVisible = true;
                                }
                                UserDialogs.Instance.HideLoading();
                            }
                            catch (Exception ex)
                            {
                                UserDialogs.Instance.HideLoading();
                            }
                        }

                        // Locks the fields that define the assignment; the remark box stays
                        // editable.
                        if (visitModel.assignStatus == 1)
                        {
                            EmployeeListView.IsReadOnly = true;
                            TaskGroupListView.IsReadOnly = true;
                            TaskTypeListView.IsReadOnly = true;
                            DutySwapSelected_date.IsEnabled = false;
                            TimeControl.IsEnabled = false;
                            txtReason.IsReadOnly = true;
                        }

                        // Only edit shows the stored reason and remark, so a reschedule starts
                        // with empty text boxes.
                        txtReason.Text = visitModel.reason;
                        txtRemark.Text = visitModel.remark;
                    }
                    // The placeholders show the stored names, which also satisfies the employee
                    // check in btnSave_Clicked.
                    EmployeeListView.Placeholder = visitModel.employee_name;
                    TaskGroupListView.Placeholder = visitModel.taskgroupname;
                    TaskTypeListView.Placeholder = visitModel.tasktypename;
                    LocationListView.Placeholder = visitModel.schedulename;
                    ProductListView.Placeholder = visitModel.prdouctName;
                    TeamListView.Placeholder = visitModel.teamname;
                    // The date label, date picker and time control are all restored from the
                    // single assign_date value.
                    DutySwapDatePick.Text = Convert.ToString(visitModel.assign_date.Date.ToString("dd MMM yyyy"));
                    DutySwapSelected_date.Date = visitModel.assign_date.Date;
                    TimeControl.Time = visitModel.assign_date.TimeOfDay;
                    visitViewModel.GroupID = visitModel.taskgroupid;
                    visitViewModel.TeamID = visitModel.teamid;
                    TaskTypeListView.IsEnabled = true;
                    ProductListView.IsEnabled = true;

                    // The edit and reschedule saves read their fields from saveVisitObj, so it
                    // starts as the loaded record; btnSave_Clicked then overwrites reason and
                    // assign_date on it.
                    visitViewModel.saveVisitObj = visitModel;
                }
                else
                {
                    {
                        // For a new task the time defaults to now, and the date label follows the
                        // picker's current date.
                        TimeControl.Time = DateTime.Now.TimeOfDay;
                        DutySwapDatePick.Text = Convert.ToString(DutySwapSelected_date.Date.ToString("dd MMM yyyy"));
                    }
                }
            }
            catch
            {
            }

        }
    }
}
