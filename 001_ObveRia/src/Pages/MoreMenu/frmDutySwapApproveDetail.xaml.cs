/*
 * Shows one duty swap request to an approver so it can be approved or rejected. The constructor
 * that takes a DutySwap fills the date labels and seeds the view model's shift IDs. It then locks
 * or unlocks the approver controls according to IsApprove and ApproveStatus. The constructor that
 * takes only an ID leaves the request empty, and the OnAppearing handler fetches it from the
 * DutySwap API. The shift buttons open frmSelectShift modally and take the picked shift back
 * through MessagingCenter into the view model. Approve and reject need a remark, then set
 * ApproveStatus to 1 or 2 and run the view model's ApproveRejectDutySwapCommand.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using PCLStorage;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.geoAttendance;
using ObveRia.Pages.MoreMenu.DutySwapApprove;
using ObveRia.ViewModels.DutySwapViewModel;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using XF.Material.Forms.UI.Dialogs.Configurations;

namespace ObveRia.Pages.MoreMenu
{
    public partial class frmDutySwapApproveDetail : ContentPage
    {
        DateTime selectedDate;
        /// <summary>
        /// Starts as an empty object so the ID-only path still has something to read from in
        /// OnAppearing when the fetch returns nothing.
        /// </summary>
        DutySwap dutySwapRequest = new DutySwap();
        /// <summary>
        /// Also the page's BindingContext, so the shift IDs, names and colours set on it drive the
        /// bound controls.
        /// </summary>
        DutySwapViewModel DutySwapViewModel;
        /// <summary>
        /// Stays 0 when the DutySwap constructor is used, which makes OnAppearing skip the server
        /// fetch.
        /// </summary>
        long dutyswapID;
        /// <summary>
        /// Both defaults are replaced with localized text in the approve and reject handlers before
        /// any alert is shown.
        /// </summary>
        string TitleString = "DutySwap Approve";
        string MessageString = "Please enter your Remark!";

        const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Looks up localized strings by key in the AppResources set embedded in the assembly that
        /// holds TranslateExtension.
        /// </summary>
        readonly ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Captured once per page instance, so every GetString call on this page uses the culture
        /// current at construction.
        /// </summary>
        System.Globalization.CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

        /// <summary>
        /// Entry point when only the request ID is known; the review-approver-status area is shown
        /// only for a nonzero ID.
        /// </summary>
        public frmDutySwapApproveDetail(long DutySwapID)
        {
            InitializeComponent();
            BindingContext = DutySwapViewModel = new DutySwapViewModel(Navigation);
            dutyswapID = DutySwapID;
            if (dutyswapID == 0)
            {
                stkReviewApproverStatus.IsVisible = false;
            }
            else
            {
                stkReviewApproverStatus.IsVisible = true;
            }
        }

        /// <summary>
        /// Entry point when the caller already holds the full request; no server call is made for
        /// it unless dutyswapID is also set.
        /// </summary>
        public frmDutySwapApproveDetail(DutySwap tab_request, DateTime dateselection)
        {
            InitializeComponent();
            BindingContext = DutySwapViewModel = new DutySwapViewModel(Navigation);
            dutySwapRequest = tab_request;
            selectedDate = dateselection;

            double screenWidth = App._SCREEN_WIDTH;

            // The gap is a ninth of the screen and each button a third; for a 360-wide screen that
            // gives a 40 gap and two 120 buttons.
            stkSeperateApproveAndRejectButton.WidthRequest = (screenWidth / 3) / 3;
            approveBtn.WidthRequest = screenWidth / 3;
            rejectBtn.WidthRequest = screenWidth / 3;
            // RequestType 0 is shown as Job Requirement; every other value is shown as Personal.
            if (dutySwapRequest.RequestType == 0)
            {
                lblRequestType.Text = resmgr.GetString("Job Requirement", ci);
            }
            else
            {
                lblRequestType.Text = resmgr.GetString("Personal", ci);
            }

            // Shift names are loaded before the three shift IDs are copied into the view model.
            DutySwapViewModel.LoadShiftNameCommand.Execute(null);
            DutySwapViewModel.RequesterShiftID = dutySwapRequest.RequesterShiftID;
            DutySwapViewModel.SubstituteShiftID = dutySwapRequest.SubstituteShiftID;
            DutySwapViewModel.ApproverShiftID = dutySwapRequest.ApproverShiftID;
            DutySwapDate.Text = Convert.ToDateTime(dutySwapRequest.DutySwapDate).ToString("dd MMM yyyy, dddd");
            DutySwapDatePick.Text = Convert.ToDateTime(dutySwapRequest.DutySwapDate).ToString("dd MMM yyyy");
            SubstituteDatePick.Text = dutySwapRequest.SubstituteDutySwapDate.ToString("dd MMM yyyy");
            ApproveDatePick.Text = Convert.ToDateTime(dutySwapRequest.DutySwapDate).ToString("dd MMM yyyy");

            // Year 1 is the default DateTime, so together with a zero shift ID it means no
            // approver substitute was stored; the swap date and the approver's own shift are used
            // instead. This branch reads DutySwapDate.Value, which needs a date to be present.
            if (dutySwapRequest.ApproverSubstituteDutySwapDate.Year == 1 && dutySwapRequest.ApproverSubstituteShiftID == 0)
            {
                ApproverSubstituteDatePick.Text = Convert.ToDateTime(dutySwapRequest.DutySwapDate).ToString("dd MMM yyyy");
                DutySwapViewModel.Approver_Substitute_Selected_Date = dutySwapRequest.DutySwapDate.Value;
                DutySwapViewModel.ApproverSubstituteShiftID = dutySwapRequest.ApproverShiftID;
            }
            else
            {
                ApproverSubstituteDatePick.Text = Convert.ToDateTime(dutySwapRequest.ApproverSubstituteDutySwapDate).ToString("dd MMM yyyy");
                DutySwapViewModel.ApproverSubstituteShiftID = dutySwapRequest.ApproverSubstituteShiftID;
            }

            // IsApprove 1 marks the request approved (green message), 2 rejected (red), and any
            // other value leaves the approver controls editable.
            if (dutySwapRequest.IsApprove == 1)
            {
                lblApprovedMessage.IsVisible = true;
                lblApprovedMessage.Text = resmgr.GetString("Approved Message", ci);
                lblApprovedMessage.TextColor = Color.Green;
                ApproveFrame.IsEnabled = false;
                ApproverSubstituteSelected_date.IsEnabled = false;
                ApproverSubstituteFrame.IsEnabled = false;
            }
            else if (dutySwapRequest.IsApprove == 2)
            {
                lblApprovedMessage.IsVisible = true;
                lblApprovedMessage.Text = resmgr.GetString("Rejected Message", ci);
                lblApprovedMessage.TextColor = Color.Red;
                ApproveFrame.IsEnabled = false;
                ApproverSubstituteSelected_date.IsEnabled = false;
                ApproverSubstituteFrame.IsEnabled = false;
            }
            else
            {
                lblApprovedMessage.IsVisible = false;
                ApproveFrame.IsEnabled = true;
                ApproverSubstituteSelected_date.IsEnabled = true;
                ApproverSubstituteFrame.IsEnabled = true;
                
            }

            // ApproveStatus 0 means the approver has not acted yet, so this branch overrides the
            // substitute date chosen above with today and reloads its default shift. Any other
            // status shows the stored remark read-only and disables the frames, whatever IsApprove
            // said.
            if (dutySwapRequest.ApproveStatus == 0)
            {
                stkApproveReject.IsVisible = true;
                txtRemark.IsEnabled = true;
                ApproverSubstituteDatePick.Text = Convert.ToString(DateTime.Now.ToString("dd MMM yyyy"));
                DutySwapViewModel.Approver_Substitute_Selected_Date = DateTime.Now.Date;
                DutySwapViewModel.LoadApproverSubstituteDefaultShiftCommand.Execute(null);
            }
            else
            {
                stkApproveReject.IsVisible = false;
                txtRemark.IsReadOnly = true;
                txtRemark.Placeholder = "";
                txtRemark.Text = dutySwapRequest.Remark;
                ApproveFrame.IsEnabled = false;
                ApproverSubstituteSelected_date.IsEnabled = false;
                ApproverSubstituteFrame.IsEnabled = false;
            }
        }

        /// <summary>
        /// Declared with event-handler arguments, so it runs where the page's appearing event is
        /// wired to it. The inner catch swallows fetch and parse errors, and the page then shows
        /// whatever dutySwapRequest already holds.
        /// </summary>
        async void OnAppearing(object sender, System.EventArgs e)
        {
            try
            {
                base.OnAppearing();

                try
                {
                    if (dutyswapID > 0)
                    {
                        Dictionary<string, string> customHeaderToken = new Dictionary<string, string>();
                        customHeaderToken.Add("currentMenu", "Duty Swap");
                        JObject jSon = new JObject();
                        jSon.Add("DutySwapID", dutyswapID);
                        // Posts {"DutySwapID": id} with a currentMenu header. The response's
                        // "data" array is read as a list of DutySwap, and its first element
                        // replaces the request.
                        string res = await HttpGlobalFunction.HttpPostSharedApi("api", "DutySwap", "GetDutySwapApproveDetail", jSon, true, customHeaderToken);
                        if (!string.IsNullOrEmpty(res))
                        {
                            List<DutySwap> arrayList = JsonConvert.DeserializeObject<List<DutySwap>>(JObject.Parse(res)["data"].ToString());
                            if (arrayList.Count() != 0)
                            {
                                dutySwapRequest = arrayList[0];
                            }
                        }
                    }

                    // Only these three fields are filled from the request here; the dates, shifts
                    // and status set by the DutySwap constructor are not refreshed after a fetch.
                    RequesterName.Text = dutySwapRequest.RequesterName;
                    RequesterDesignation.Text = dutySwapRequest.RequesterDesignation;
                    txtReason.Text = dutySwapRequest.Reason;
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Keeps the label, the view model date and the default approver substitute shift in step
        /// with the picker.
        /// </summary>
        void ApproverSubstituteSelectDate(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            ApproverSubstituteDatePick.Text = Convert.ToString(ApproverSubstituteSelected_date.Date.ToString("dd MMM yyyy"));
            DutySwapViewModel.Approver_Substitute_Selected_Date = ApproverSubstituteSelected_date.Date;
            DutySwapViewModel.LoadApproverSubstituteDefaultShiftCommand.Execute(null);
        }

        async void btnApproverSubstituteShift_Clicked(System.Object sender, System.EventArgs e)
        {
            // PushModalAsync finishes once the picker is shown, so the subscription is in place
            // before the user chooses a shift.
            await Navigation.PushModalAsync(new frmSelectShift("DutySwapApproverShift"));

            // The picked shift's description, colour and ID are written to the approver substitute
            // properties of the view model.
            MessagingCenter.Subscribe<frmSelectShift, Shift>(this, "Approver_Substitute_Selected_Shift", (objSender, arg) =>
            {
                DutySwapViewModel.ApproverSubstituteShiftName = arg.Description;
                DutySwapViewModel.ApproverSubstituteShiftColor = arg.ShiftColor;
                DutySwapViewModel.ApproverSubstituteShiftID = arg.ShiftID;
            });
        }

        async void btnApproveShift_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new frmSelectShift("DutySwapApproveShift"));
            // Same pattern as the substitute picker, but under its own message key and into the
            // approve shift properties, including ApproverShiftID.
            MessagingCenter.Subscribe<frmSelectShift, Shift>(this, "ApproveSelected_Shift", (objSender, arg) =>
            {
                DutySwapViewModel.ApproveShiftName = arg.Description;
                DutySwapViewModel.ApproveShiftColor = arg.ShiftColor;
                DutySwapViewModel.ApproverShiftID = arg.ShiftID;
            });
        }

        async void BackIcon_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Marks the request approved; the remark is required and becomes the approver's remark.
        /// </summary>
        async void approveButtonClick(object sender, EventArgs e)
        {
            try
            {
                TitleString = resmgr.GetString("DutySwap Approve", ci);
                MessageString = resmgr.GetString("Please Write Your Reason", ci);
                // The button is disabled while the handler runs and re-enabled on both the normal
                // and the exception path.
                approveBtn.IsEnabled = false;
                if (!string.IsNullOrEmpty(txtRemark.Text))
                {
                    DutySwapViewModel.ApproveStatus = 1;
                    DutySwapViewModel.tapped_DutySwap = dutySwapRequest;
                    DutySwapViewModel.ApproverRemark = txtRemark.Text;
                    // The command is started, not awaited, so the button comes back on as soon as
                    // it has been started.
                    DutySwapViewModel.ApproveRejectDutySwapCommand.Execute(null); // method api reject / approve
                }
                else
                {
                    // The alert library is chosen from App flags: UserDialogs when
                    // _IsSupportXF_Ios is set, a Material dialog for _IsSupportXF or iOS without
                    // that flag, and the built-in DisplayAlert otherwise.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(MessageString, TitleString, "OK");
                    }
                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: MessageString, title: TitleString, confirmingText: "OK", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(TitleString, MessageString, "OK");
                    }
                }
                approveBtn.IsEnabled = true;
            }
            catch (Exception ex)
            {
                approveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mirrors approveButtonClick but sends ApproveStatus 2 and disables the reject button
        /// instead.
        /// </summary>
        async void rejectButtonClick(object sender, EventArgs e)
        {
            try
            {
                TitleString = resmgr.GetString("DutySwap Approve", ci);
                MessageString = resmgr.GetString("Please Write Your Reason", ci);
                rejectBtn.IsEnabled = false;
                if (!string.IsNullOrEmpty(txtRemark.Text))
                {
                    DutySwapViewModel.ApproveStatus = 2;
                    DutySwapViewModel.tapped_DutySwap = dutySwapRequest;
                    DutySwapViewModel.ApproverRemark = txtRemark.Text;
                    DutySwapViewModel.ApproveRejectDutySwapCommand.Execute(null); // method api reject / approve
                }
                else
                {
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(MessageString, TitleString, "OK");
                    }
                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: MessageString, title: TitleString, confirmingText: "Ok", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(TitleString, MessageString, "OK");
                    }
                }
                rejectBtn.IsEnabled = true;
            }
            catch (Exception ex)
            {
                rejectBtn.IsEnabled = true;
            }
        }

        async void ReviewApproverStatus_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Passes the numeric ID, the string ID and the requester ID of the request
                // currently held, which may be the one fetched in OnAppearing.
                int dutyswapIndex = dutySwapRequest.DutySwapID;
                string dutyswapId = dutySwapRequest.DutySwapIDval;
                string requesterID = dutySwapRequest.RequesterID;
                await Navigation.PushAsync(new frmReviewApproverStatusforDutySwapApprove(dutyswapIndex, dutyswapId, requesterID));
            }
            catch (Exception ex)
            {
            }
        }
    }
}
