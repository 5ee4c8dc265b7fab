/*
 * Sends the leave request's save and delete calls to the shared API and reports the outcome in an
 * alert whose style depends on the returned color code. It also handles taps on three attachment
 * thumbnails and the choice between morning, evening and full-day leave. Save and delete both
 * parse the response's "data" object into a LeaveRequest model. On color 0 or 1 they leave the
 * page after the alert; on 2 they stay. The photo handlers write the shared isEdit and photoID
 * fields before opening the viewer or the attachment flow, so those fields show which slot (1–3)
 * is being worked on.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using Plugin.LocalNotification;
using SegmentedControl.FormsPlugin.Abstractions;
using System;
using System.Collections.Generic;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Text;
using Microsoft.AppCenter.Analytics;
using ObveRia.Resources;
using System.Resources;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace ObveRia.Pages.LeaveRequests
{
    public partial class frm_LeaveRequest : ContentPage
    {
        /// <summary>
        /// Runs as async void, so the caller cannot await it or see its errors; the empty catch
        /// hides parse and network failures, and then no alert is shown. A response string of
        /// exactly "false" is treated as a failed call and nothing is displayed.
        /// </summary>
        async void SaveLeaveRequest(JObject _par, Dictionary<string, string> headers)
        {
            try
            {
                // The title is set before the request so every alert below shows it.
                this.titleMessage = resmgr.GetString("Leave Request", ci);

                string json_str = await Util.HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "SaveLeaveRequest", _par, true, headers);
                // The field is reset first so it does not keep the previous response when this
                // call returns "false".
                request_json = new JObject();
                if (json_str != "false")
                {

                    request_json = JObject.Parse(json_str);
                    // If the response lacks "data", ToString on the missing token throws, the
                    // catch swallows it, and the user sees no message.
                    var response = JsonConvert.DeserializeObject<ObveRia.Models.Local.LeaveRequest>( request_json["data"].ToString() );
                    var returnMsg = response.returnMsg;

                    // Color 0 uses the success dialog style, 1 the warning style and 2 the danger
                    // style; any other value shows nothing and leaves the page open.
                    if (response.color == 0)
                    {

                        // The material dialog is used when App._IsSupportXF is true, or on iOS
                        // when App._IsSupportXF_Ios is false. For example, Android with
                        // _IsSupportXF false falls back to DisplayAlert. The same test repeats in
                        // every branch below.
                        if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        {
                            await MaterialDialog.Instance.AlertAsync(returnMsg, titleMessage, "Ok", App.alertDialogSuccessConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, returnMsg, "OK");
                        }

                        // The alert is awaited first, so the page is popped only after the user
                        // dismisses it.
                        await Shell.Current.Navigation.PopAsync(true);
                    }
                    else if (response.color == 1)
                    {
                        if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        {
                            await MaterialDialog.Instance.AlertAsync(returnMsg, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, returnMsg, "OK");
                        }

                        await Shell.Current.Navigation.PopAsync(true);
                    }
                    else if (response.color == 2)
                    {
                        // Unlike colors 0 and 1, the danger case does not pop the page, so the
                        // form stays open after the alert.
                        if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        {
                            await MaterialDialog.Instance.AlertAsync(returnMsg, titleMessage, "Ok", App.alertDialogDangerConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, returnMsg, "OK");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        #region Events
        /// <summary>
        /// Copies the tapped thumbnail into newimage, then offers actions for slot 1. Cancel or a
        /// dismissed sheet matches no case and does nothing.
        /// </summary>
        async void OnTappedTestimonialImage1(object sender, EventArgs e)
        {
            try
            {
                newimage.Source = ((Image)sender).Source;
                var photodata1 = newimage.Source;
                // The switch compares against these exact literals, so a renamed option must also
                // be renamed in its case label.
                string action = await this.DisplayActionSheet("Action", "Cancel", null
                    , new string[]
                    {
                        "View Photo",
                        "Attachment Photo",
                        "Camera Photo",
                        "Delete Photo"

                    });
                switch (action)
                {
                    case "View Photo":
                        ViewPhoto(1, photodata1);
                        break;
                    case "Camera Photo":
                        HideImageBox(1);
                        break;
                    case "Attachment Photo":
                        EditAttachPhoto(1);
                        break;
                    case "Delete Photo":
                        HideRemoveIconed(1);
                        break;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Slots 1–3 each set isEdit and photoID to the slot before opening the viewer page; any
        /// other id does nothing. Being async void with an empty catch, a failed navigation is
        /// silent and the caller continues at once.
        /// </summary>
        async void ViewPhoto(int viewphotoid, ImageSource photo)
        {
            try
            {
                if (viewphotoid == 1)
                {
                    isEdit = true;
                    photoID = 1;
                    await this.Navigation.PushAsync(new LeaveAttachViewPhotoPage(photo));
                }
                if (viewphotoid == 2)
                {
                    isEdit = true;
                    photoID = 2;
                    await this.Navigation.PushAsync(new LeaveAttachViewPhotoPage(photo));
                }
                if (viewphotoid == 3)
                {
                    isEdit = true;
                    photoID = 3;
                    await this.Navigation.PushAsync(new LeaveAttachViewPhotoPage(photo));
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same flow as the first thumbnail handler, routed to slot 2.
        /// </summary>
        async void OnTappedTestimonialImage2(object sender, EventArgs e)
        {
            try
            {
                newimage.Source = ((Image)sender).Source;
                var photodata2 = newimage.Source;
                string action = await this.DisplayActionSheet("Action", "Cancel", null
                    , new string[]
                    {
                        "View Photo",
                        "Attachment Photo",
                        "Camera Photo",
                        "Delete Photo"
                    });
                switch (action)
                {
                    case "View Photo":
                        ViewPhoto(2, photodata2);
                        break;
                    case "Camera Photo":
                        HideImageBox(2);
                        break;
                    case "Attachment Photo":
                        EditAttachPhoto(2);
                        break;
                    case "Delete Photo":
                        HideRemoveIconed(2);
                        break;
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Same flow as the first thumbnail handler, routed to slot 3.
        /// </summary>
        async void OnTappedTestimonialImage3(object sender, EventArgs e)
        {
            try
            {
                newimage.Source = ((Image)sender).Source;
                var photodata3 = newimage.Source;
                string action = await this.DisplayActionSheet("Action", "Cancel", null
                    , new string[]
                    {
                        "View Photo",
                        "Attachment Photo",
                        "Camera Photo",
                        "Delete Photo"
                    });
                switch (action)
                {
                    case "View Photo":
                        ViewPhoto(3, photodata3);
                        break;
                    case "Camera Photo":
                        HideImageBox(3);
                        break;
                    case "Attachment Photo":
                        EditAttachPhoto(3);
                        break;
                    case "Delete Photo":
                        HideRemoveIconed(3);
                        break;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The fields are assigned before btnAttachment_Click runs, so they already name the slot
        /// when that handler starts; it is called with null sender and arguments. Ids outside 1–3
        /// change nothing.
        /// </summary>
        void EditAttachPhoto(int attachid) 
        {
            try
            {
                if (attachid == 1)
                {
                    isEdit = true;
                    photoID = 1;
                    btnAttachment_Click(null, null);
                }
                else if (attachid == 2)
                {
                    isEdit = true;
                    photoID = 2;
                    btnAttachment_Click(null, null);
                }
                else if (attachid == 3)
                {
                    isEdit = true;
                    photoID = 3;
                    btnAttachment_Click(null, null);
                }
            } 
            catch(Exception)
            {
               
            }
        }

        /// <summary>
        /// The page and both buttons are disabled while the confirmation and request run, so a
        /// second tap cannot start another delete or a save.
        /// </summary>
        async void btnDeleteClicked(object sender, System.EventArgs e)
        {
            this.leaveRequestPage.IsEnabled = false;

            // These shared fields are overwritten here; titleMessage is replaced again once a
            // response arrives.
            this.Message = resmgr.GetString("To Delete", ci);
            this.titleMessage = resmgr.GetString("DeleteTitle", ci);
            string yes = resmgr.GetString("Yes", ci);
            string no = resmgr.GetString("No", ci);

            try
            {
                this.btnDelete.IsEnabled = false;
                this.btnSave.IsEnabled = false;
                // Nullable because ConfirmAsync returns bool?; a null answer matches neither case
                // and falls through to re-enabling the buttons.
                bool? answer;
                if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    answer = await MaterialDialog.Instance.ConfirmAsync(Message, titleMessage, yes, no, App.alertDialogWarningConfig);
                }
                else
                {
                   bool transfer = await DisplayAlert(titleMessage, Message, yes, no);
                    answer = transfer;
                }

                switch (answer)
                {
                    case true:
                        this.loadingMessage = resmgr.GetString("Deleting", ci);
                        UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);

                        // The payload carries the loaded request's id, the reason text as the
                        // remark, and the app language status.
                        JObject json = new JObject();
                        json.Add("LeaveRequestIdval", leaveRequest.LeaveRequestIdval);
                        json.Add("Remark", txtReason.Text);
                        json.Add("LanguageStatus", App.LanguageStatus);

                        string json_str = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "DeleteLeaveRequest", json, true, this.headers);
                        // When the call returns "false", no alert is shown and only the loading
                        // overlay is hidden below.
                        if (json_str != "false")
                        {
                            this.titleMessage = resmgr.GetString("Delete LeaveReq", ci);
                            request_json = JObject.Parse(json_str);
                            var response = JsonConvert.DeserializeObject<ObveRia.Models.Local.LeaveRequest>(request_json["data"].ToString());
                            var returnMsg = response.returnMsg;
                            if (response.color == 0)
                            {

                                if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                                {
                                    await MaterialDialog.Instance.AlertAsync(returnMsg, titleMessage, "Ok", App.alertDialogSuccessConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, returnMsg, "OK");
                                }

                                // Delete returns to the root of the navigation stack, whereas save
                                // pops only one page.
                                await Shell.Current.Navigation.PopToRootAsync(true);
                            }
                            else if (response.color == 1)
                            {
                                if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                                {
                                    await MaterialDialog.Instance.AlertAsync(returnMsg, titleMessage, "Ok", App.alertDialogWarningConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, returnMsg, "OK");
                                }

                                await Shell.Current.Navigation.PopToRootAsync(true);
                            }
                            else if (response.color == 2)
                            {
                                if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                                {
                                    await MaterialDialog.Instance.AlertAsync(returnMsg, titleMessage, "Ok", App.alertDialogDangerConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, returnMsg, "OK");
                                }
                            }
                        }
                        // Hides the overlay on every path through the confirmed branch, including
                        // the "false" response.
                        UserDialogs.Instance.HideLoading();
                        break;
                    case false:
                        break;
                }
                // Reached after a true, false or null answer, restoring both buttons.
                this.btnDelete.IsEnabled = true;
                this.btnSave.IsEnabled = true;
            }
            catch (Exception)
            {

                // The catch path restores the overlay, buttons and page, since an exception skips
                // the normal re-enabling above.
                UserDialogs.Instance.HideLoading();

                this.btnDelete.IsEnabled = true;
                this.btnSave.IsEnabled = true;

                this.leaveRequestPage.IsEnabled = true;
            }

            // Runs after both the normal path and the catch, so the page always ends up enabled
            // again.
            this.leaveRequestPage.IsEnabled = true;
        }

        /// <summary>
        /// The tap gesture's parameter is converted to a segment index, for example "2" becomes 2
        /// and selects the third segment.
        /// </summary>
        void seg1(System.Object sender, System.EventArgs e)
        {
            var taps = e as TappedEventArgs;
            this.SegControl.SelectedSegment = System.Convert.ToInt32(taps.Parameter);
        }

        /// <summary>
        /// Segment 0 checks only morning and segment 1 only evening; any other index, including 2,
        /// checks only full day. Exactly one checkbox is left checked.
        /// </summary>
        void SegControl_LeaveRequest(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            var segmentedControl = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;

            if (SegControl.SelectedSegment == 0)
            {
                checkboxMorningLeave.IsChecked = true;
                checkboxEveningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = false;
            }
            else if (SegControl.SelectedSegment == 1)
            {
                checkboxEveningLeave.IsChecked = true;
                checkboxMorningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = false;
            }
            else
            {
                checkboxMorningLeave.IsChecked = false;
                checkboxEveningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = true;
            }
            // Called after the checkboxes are updated, so the date calculation sees the new leave
            // type.
            this.CalculatingDate();
        }
        #endregion
    }
}
