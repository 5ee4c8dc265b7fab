/*
 * Sends the contents of TmpOtListForApproveReject to the ISetting service as an approval or a
 * rejection. Before calling, the page fills that list with one request and copies the form comment
 * into its Remark. Both methods require the matching form's Comments to be non-empty. On success
 * the chosen request leaves Items and the request card closes; on failure the error is logged and
 * an alert is shown, and the list is cleared after each send.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Acr.UserDialogs;
using Xamarin.Essentials;
using System.Net.NetworkInformation;
using XF.Material.Forms.UI.Dialogs;

using MvvmHelpers;
using ObveRia.Models;
using ObveRia.DAL;
using ObveRia.Resource;
using ObveRia.Services;
using ObveRia.Class;

namespace ObveRia.Pages.OvertimeApprove.Controls
{
    public partial class OvertimeViewModel
    {
        #region Send Approve command to API
        /// <summary>
        /// async void, so the page's call returns at the first await and exceptions are not seen by
        /// the caller.
        /// </summary>
        public async void ApproveSingleOT(object sender, EventArgs e)
        {
            if (Functions.GetCurrentConnectionStatus() == NetworkConnectionType.NotReachable)
            {
                _ = UserDialogs.Instance.AlertAsync(Dictionary.MESSAGE_DATACONNECTION, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
                return;
            }

            // Returning here leaves TmpOtListForApproveReject filled; the page clears it before
            // adding the next item.
            if (string.IsNullOrEmpty(ApproveForm.Comments))
            { 
                await UserDialogs.Instance.AlertAsync(Dictionary.REMARKS_REQUIRED, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
                return;
            }

            string message = Dictionary.ESS_APPROVING_LIST + "..";
            int progress = 0;

            UserDialogs.Instance.ShowLoading(message);
            // Each report re-shows the loading text with progress appended; the reported string s
            // is not used, and progress stays 0 in this method.
            IProgress<string> progressDlRemain = new Progress<string>(s => UserDialogs.Instance.ShowLoading(message + progress));

            bool result = await DAL.DependencyService.Resolve<ISetting>().ApproveOTRequest(TmpOtListForApproveReject, progressDlRemain);

            UserDialogs.Instance.HideLoading();

            if (result) //http status code - 200 og web response
            {
                // Removes Chosen, the request last tapped; Remove changes nothing if it is not in
                // Items.
                Items.Remove(Chosen);
                grdReqGrid.IsVisible = true;
                cardReqPopup.IsVisible = false;
            }
            else
            {
                await AppCenterLogger.Log(Dictionary.Logger_Fail_overtime_Approve);
                _ = UserDialogs.Instance.AlertAsync(Dictionary.PARTIAL_ERROR, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
            }

            TmpOtListForApproveReject.Clear();
            
        }
        #endregion

        #region Send Reject command to API
        /// <summary>
        /// No connectivity check is made here; LocalbtnRejectOnClick performs it before calling.
        /// </summary>
        public async void RejectSingleOT(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(RejectForm.Comments))
            {
                await UserDialogs.Instance.AlertAsync(Dictionary.REMARKS_REQUIRED, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
                return;
            }

            string message = Dictionary.ESS_REJECTING_LIST + "..";

            int progress = 0;

            UserDialogs.Instance.ShowLoading(message);
            IProgress<string> progressDlRemain = new Progress<string>(s => UserDialogs.Instance.ShowLoading(message + progress));

            bool result = await DAL.DependencyService.Resolve<ISetting>().RejectOTRequest(TmpOtListForApproveReject, progressDlRemain);

            UserDialogs.Instance.HideLoading();

            if (result) //http status code - 200 og web response
            {
                Items.Remove(Chosen);
                grdReqGrid.IsVisible = true;
                cardReqPopup.IsVisible = false;
            }
            else
            {
                await AppCenterLogger.Log(Dictionary.Logger_Fail_overtime_Reject);
                _ = UserDialogs.Instance.AlertAsync(Dictionary.PARTIAL_ERROR, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
            }

            TmpOtListForApproveReject.Clear();
        }
        #endregion
    }
}
