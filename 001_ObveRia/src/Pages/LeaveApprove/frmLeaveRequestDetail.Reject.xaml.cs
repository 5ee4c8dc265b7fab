/*
 * Rejects a leave request after the user confirms. The code builds a JSON payload from
 * leaveRequest, selected_Leave and the page's reason and segment controls, then posts it to the
 * shared API. The returned status code is mapped to a localized message and a dialog style, and
 * the message is shown through a dialog API picked by platform flags. Unless the status is "4",
 * the page then navigates back to the root page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Util;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Resources;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.LeaveApprove
{
	public partial class frmLeaveRequestDetail : ContentPage
	{
		#region leaveRequest
		public LeaveRequest leaveRequest { get; set; }
		public LeaveHistory selected_Leave { get; set; }
		private int SelectedSegIndex = 0;
		/// <summary>
		/// Pairs a numeric ID with a display title for an entry in segLeaveInfos.
		/// </summary>
		public class segLeaveInfo
		{
			public int ID { get; set; }
			public string Title { get; set; }
		}
		public List<segLeaveInfo> segLeaveInfos { get; set; }
		public string ConfirmTitle { get; set; }
		public string ConfirmMessage { get; set; }
		public string Yes { get; set; }
		public string No { get; set; }
		#endregion
		public frmLeaveRequestDetail()
		{
			InitializeComponent();
		}

		private async void BtnReject_Clicked(object sender, EventArgs e)
		{
			try
			{
				// Dialog texts are looked up by key through resmgr with culture ci, so the button
				// labels follow the current language.
				ConfirmTitle = resmgr.GetString("Confirmation", ci);
				Yes = resmgr.GetString("Reject", ci);
				No = resmgr.GetString("Cancel", ci);

				ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);
				var isConfirm = await this.DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);
				if (isConfirm)
				{
					loadingStatus = resmgr.GetString("Rejecting", ci);
					titleMessage = resmgr.GetString("LeaveReject", ci);
					try
					{
						UserDialogs.Instance.ShowLoading(loadingStatus, MaskType.Black);
						LeaveRequest l = leaveRequest;
						JObject newupdate = new JObject();

						JObject data = new JObject();
						// A LeaveID of 0 on selected_Leave means no specific leave was picked, so
						// the id of leaveRequest is sent instead.
						if (selected_Leave.LeaveID == 0)
							data.Add("LeaveID", l.LeaveID);
						else
							data.Add("LeaveID", selected_Leave.LeaveID);
						// An empty or null reason is sent as an empty string, so the ApproveRemark
						// key is always present in the payload.
						if (!string.IsNullOrEmpty(txtApproveReason.Text))
							data.Add("ApproveRemark", txtApproveReason.Text);
						else
							data.Add("ApproveRemark", "");
						data.Add("LeaveType", segControl.SelectedSegment);
						data.Add("NormalView", true);
						data.Add("val", l.val);

						// FromDate and ToDate both take LeaveDate, so the rejection covers a
						// single date.
						data.Add("FromDate", l.LeaveDate);
						data.Add("ToDate", l.LeaveDate);

						data.Add("LeaveRequestIdval", l.LeaveRequestIdval);
						data.Add("ApproveStatus", 0);

						data.Add("LabelID", l.LeaveLabelID);

						Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
						requestHeaders.Add("currentMenu", "Leave Approve");



						// Sends the rejection to the shared API; the "currentMenu" header travels
						// with it. Any failure here or in parsing falls to the inner catch, which
						// hides the loading dialog and shows the reject failure message.
						var Content = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "SaveLeaveApprover", data, true, requestHeaders);
						JObject json = JObject.Parse(Content);
						// If the response has no "status" key, ToString on null throws, and the
						// inner catch reports a reject failure.
						var status = (json["status"]).ToString();
						Debug.WriteLine(status.ToString());

						// The warning style is only a starting value, because every branch below
						// assigns its own style.
						var alertDialogConfig = App.alertDialogWarningConfig;
						// Statuses "0", "3" and any unlisted value show RejectFail in the danger
						// style. "1" shows success, while "4", "5" and "6" show their own warning
						// messages.
						if (status.ToString() == "0")
						{
							message = resmgr.GetString("RejectFail", ci);
							alertDialogConfig = App.alertDialogDangerConfig;
						}
						else if (status.ToString() == "1")
						{
							message = resmgr.GetString("RejectSuccess", ci);
							alertDialogConfig = App.alertDialogSuccessConfig;
						}
						else if (status.ToString() == "3")
						{
							message = resmgr.GetString("RejectFail", ci);
							alertDialogConfig = App.alertDialogDangerConfig;
						}
						else if (status.ToString() == "4")
						{
							message = resmgr.GetString("LeaveBalance", ci);
							alertDialogConfig = App.alertDialogWarningConfig;
						}
						else if (status.ToString() == "5")
						{
							message = resmgr.GetString("NotificationMail", ci);
							alertDialogConfig = App.alertDialogWarningConfig;
						}
						else if (status.ToString() == "6")
						{
							message = resmgr.GetString("LockDate", ci);
							alertDialogConfig = App.alertDialogWarningConfig;
						}
						else
						{
							message = resmgr.GetString("RejectFail", ci);
							alertDialogConfig = App.alertDialogDangerConfig;
						}
						// Only one dialog path runs. The Acr dialog takes no style, the Material
						// dialog uses alertDialogConfig, and the Forms DisplayAlert is the
						// fallback.
						if (App._IsSupportXF_Ios)
						{
							await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");


						}
						else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
						{
							await MaterialDialog.Instance.AlertAsync(message: message,
											  title: titleMessage,
											  acknowledgementText: "Ok",
											  configuration: alertDialogConfig);
						}
						else
						{

							await DisplayAlert(titleMessage, message, "OK");
						}
						// Status "4" (the LeaveBalance message) keeps the user on this page. Every
						// other outcome, including failures, returns to the root page.
						if (status.ToString() != "4")
							await Shell.Current.Navigation.PopToRootAsync();
						status = null;
					}
					catch (Exception ex)
					{
						// The loading overlay is hidden before the failure alert so that it does
						// not sit over the dialog.
						UserDialogs.Instance.HideLoading();
						Debug.WriteLine(ex.Message);
						await DisplayAlert(titleMessage, resmgr.GetString("RejectFail", ci), "OK");
					}
				}
			}
			catch (Exception)
			{
				// The outer catch handles errors from the confirmation step and only hides the
				// loading indicator.
				UserDialogs.Instance.HideLoading();
			}
			finally
			{
				// IsBusy is cleared whether the user confirmed, cancelled or hit an error.
				IsBusy = false;
			}
			// On the success path this is the only call that hides the loading indicator, so it
			// runs after the alert and navigation have finished.
			UserDialogs.Instance.HideLoading();

		}

	}
}
