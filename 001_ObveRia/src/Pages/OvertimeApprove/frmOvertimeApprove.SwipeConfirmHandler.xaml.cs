/*
 * Builds the callback that confirms a swipe approval of overtime entries. It posts the serialized
 * list to the shared API with the approve type from the callback argument, then maps the returned
 * status code to a localized message and dialog style. The result is shown through one of three
 * dialog paths before the page's appearing logic is re-run. The page is disabled and a loading
 * overlay shown for the whole exchange.
 */
using Acr.UserDialogs;
using ObveRia.Pages.OvertimeANDLeave.Drilldown;
using ObveRia.Resources.Localization;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using System.Resources;
using static ObveRia.Util.LocalizedStrings;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
using XF.Material.Forms.Resources;
using ObveRia.Pages.ExpenseClaim.Drilldown;

namespace ObveRia.Pages.OvertimeApprove
{
	public partial class frmOvertimeApprove : ContentPage
	{
		private Action<object> CreateApproveRejectHandler(bool firsttimesubscribe, string SwipeOvertimeApproveList, Dictionary<string, string> headers)
		{
			return async (arg) =>
			{
				approverejectvalues = arg;
				// Only arguments marked "Swap" are handled; any other value makes the callback do
				// nothing.
				if (approverejectvalues.swapormulti == "Swap")
				{
					if (firsttimesubscribe == true)
					{
						loadingMessage = resmgr.GetString("Confirming", ci);

						UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
						IsEnableWholePage.IsEnabled = false;
						ot_approvetype = approverejectvalues.otapprovetype;

						JObject jsonbody = new JObject();
						// The list must be valid JSON text, since JToken.Parse throws otherwise.
						jsonbody.Add("data", JToken.Parse(SwipeOvertimeApproveList));
						jsonbody.Add("IsApprove", 1);
						jsonbody.Add("ApproveType", ot_approvetype);


						var result_getdata = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveMultiOTApprove", jsonbody, true, headers);
						JObject objjresult_save = JObject.Parse(result_getdata);
						JToken isApproveSucceed = objjresult_save.GetValue("data");
						dynamic dAlertDialogConfiguration = App.alertDialogWarningConfig;
						// "1" means success, "2" a warning about notification mail, "0" and "3"
						// failure; any other value is shown as the message itself with the danger
						// style.
						switch (isApproveSucceed.ToString())
						{
							case "0":
								message = resmgr.GetString("ApproveFail", ci);
								dAlertDialogConfiguration = App.alertDialogDangerConfig;
								break;
							case "1":
								message = resmgr.GetString("ApproveSuccess", ci);
								dAlertDialogConfiguration = App.alertDialogSuccessConfig;
								break;
							case "2": // notification mail
								message = resmgr.GetString("NotificationMail", ci);
								dAlertDialogConfiguration = App.alertDialogWarningConfig;
								break;
							case "3":
								message = resmgr.GetString("ApproveFail", ci);
								dAlertDialogConfiguration = App.alertDialogDangerConfig;
								break;
							default:
								dAlertDialogConfiguration = App.alertDialogDangerConfig;
								message = isApproveSucceed.ToString();
								break;
						}

						// The iOS flag is tested first, so it wins even when the general flag is
						// also set.
						if (App._IsSupportXF_Ios)
						{
							await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
						}
						else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios)
						{
							await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "OK", dAlertDialogConfiguration);
						}
						else
						{
							await DisplayAlert(titleMessage, message, "OK");
						}

						OnAppearing();
						IsEnableWholePage.IsEnabled = true;
						// The flag is a captured parameter, so clearing it makes later calls of
						// this same delegate skip the work.
						firsttimesubscribe = false;
						UserDialogs.Instance.HideLoading();
					}
				}
			};
		}


	}
}
