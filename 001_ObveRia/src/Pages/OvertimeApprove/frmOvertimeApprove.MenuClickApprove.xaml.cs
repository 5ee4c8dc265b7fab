/*
 * Approves a single overtime request when its menu item is tapped. The tapped request is wrapped
 * in a one-item list and serialized, then one of two paths runs depending on App._OtApproveType.
 * Type "1" opens a popup and leaves the save to OnMenuClickProcess once the popup sends
 * "OTApproveType". Otherwise the user confirms, the list is posted to SaveMultiOTApprove, and the
 * returned code is shown in a styled alert. The list is then reloaded, and the loading overlay and
 * page lock are always undone at the end.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Models.Local;
using ObveRia.Pages.OvertimeApprove.SingleorDoubleOT;
using ObveRia.Util;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApprove : ContentPage
    {
        async void OnMenuClick(object sender, EventArgs e)
        {
			try
			{
				titleMessage = resmgr.GetString("OvertimeApprove", ci);
				AterSwipe = true;
				// The tap parameter is the request itself; a one-element list lets it use the same
				// endpoint as batch approval.
				OvertimeRequest req = (OvertimeRequest)((TappedEventArgs)e).Parameter;
				List<OvertimeRequest> list = new List<OvertimeRequest>();
				list.Add(req);
				// Images are cleared on the tapped object itself, not a copy, so the serialized
				// payload carries only request data.
				list[0].EmployeeImage = null; list[0].EmployeeDefaultImage = null;
				string SwipeOvertimeApproveList = JsonConvert.SerializeObject(list);

				Dictionary<string, string> headers = new Dictionary<string, string>();
				headers.Add("currentMenu", "Overtime Approve");
				if (App._OtApproveType == "1")
				{
					bool firsttimesubscribe = true;
					ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
					await PopupNavigation.Instance.PushAsync(new SingleorDoubleOTPopupPage("Swap", ConfirmMessage), true);

					// Each time this branch runs, the handler runs OnMenuClickProcess when the
					// popup posts "OTApproveType".
					MessagingCenter.Subscribe<SingleorDoubleOTPopupPage, object>(this, "OTApproveType", async (popup, arg) => {
						OnMenuClickProcess();
					});
				}
				else
				{
					ConfirmTitle = resmgr.GetString("Confirmation", ci);
					Yes = resmgr.GetString("Approve", ci);
					No = resmgr.GetString("Cancel", ci);
					ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
					var action = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);
					if (action == true)
					{
						loadingMessage = resmgr.GetString("Confirming", ci);

						UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);

						IsEnableWholePage.IsEnabled = false;

						// IsApprove 1 marks this batch as an approval.
						JObject parameters = new JObject { { "data", JToken.Parse(SwipeOvertimeApproveList) }, { "IsApprove", 1 } };
						string returnString = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveMultiOTApprove", parameters, true, headers);

						JToken success = JObject.Parse(returnString).GetValue("data");
						dynamic alertConfig = App.alertDialogWarningConfig;

						// "1" means success and "2" a warning using the NotificationMail text,
						// while "0" and "3" mean failure; any other value is shown as-is as a
						// danger message.
						switch (success.ToString())
						{
							case "0":
								message = resmgr.GetString("ApproveFail", ci);
								alertConfig = App.alertDialogDangerConfig;
								break;
							case "1":
								message = resmgr.GetString("ApproveSuccess", ci);
								alertConfig = App.alertDialogSuccessConfig;
								break;
							case "2":
								alertConfig = App.alertDialogWarningConfig;
								message = resmgr.GetString("NotificationMail", ci);
								break;
							case "3":
								message = resmgr.GetString("ApproveFail", ci);
								alertConfig = App.alertDialogDangerConfig;
								break;
							default:
								alertConfig = App.alertDialogDangerConfig;
								message = success.ToString();
								break;
						}

						if (App._IsSupportXF_Ios)
							await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
						else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
						{
							await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "OK", configuration: alertConfig);
						}
						else
							await DisplayAlert(titleMessage, message, "OK");

						// Reloads the page data so the approved request shows its new state.
						OnAppearing();
						IsEnableWholePage.IsEnabled = true;
						UserDialogs.Instance.HideLoading();
					}
				}
			}
			catch (Exception)
			{
				// Failures show nothing to the user; they only restore the page and the overlay.
				IsEnableWholePage.IsEnabled = true;
				UserDialogs.Instance.HideLoading();
			}

			// Repeated here so the popup branch and a cancelled confirmation also end unlocked.
			UserDialogs.Instance.HideLoading();
			IsEnableWholePage.IsEnabled = true;
		}
	}
}
