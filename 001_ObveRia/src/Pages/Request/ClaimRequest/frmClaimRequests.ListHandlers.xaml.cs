/*
 * Event handlers for the claim request list: tapping a row or its edit action opens the claim
 * request page, the delete action asks for a localized confirmation before running the view
 * model's delete command, pull-to-refresh reloads items, and LoadNotification sets the
 * notification badge. Both navigation handlers share the disableMultiClickStop flag, so a second
 * tap is ignored while a push is in progress.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ObveRia.Helpers;
using ObveRia.ViewModels;
using Plugin.Multilingual;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using ObveRia.Models.Local;
using System.Linq;
using ObveRia.Pages.ClaimRequests;
using ObveRia.ViewModels.ClaimRequestViewModel;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using Acr.UserDialogs;

namespace ObveRia.Pages.Request.ClaimRequest
{
    public partial class frmClaimRequests : ContentPage
    {
        #region Events
        async void EditEvent(object sender, EventArgs e)
        {
            try
            {
                // Setting the flag before the await keeps a quick double tap from pushing the same
                // page twice.
                if (disableMultiClickStop)
                    return;
                else
                    disableMultiClickStop = true;

                // If the tap parameter is not a ClaimRequest, the as-cast yields null and nothing
                // is pushed.
                var tabedObj = ((TappedEventArgs)e).Parameter as ObveRia.Models.Local.ClaimRequest;

                if (tabedObj != null)
                {
                    // Only RequestType 0 gives true; for example RequestType 1 opens the page with
                    // isActionNeeded false.
                    bool isActionNeeded = tabedObj.RequestType == 0 ? true : false;
                    await Navigation.PushAsync(new frm_ClaimRequest(tabedObj, isActionNeeded));
                }

                disableMultiClickStop = false;
            }
            catch (Exception ex)
            {
                // The flag is reset on failure as well, otherwise every later tap would be
                // ignored.
                disableMultiClickStop = false;
            }
        }

        async void DeleteEvent(object sender, EventArgs e)
        {
            // Dialog texts come from the AppResources resource set in the culture chosen through
            // CrossMultilingual.
            var resmgr = new System.Resources.ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var culture = CrossMultilingual.Current.CurrentCultureInfo;

            var tabDeleteObj = ((TappedEventArgs)e).Parameter as ObveRia.Models.Local.ClaimRequest;

            string sDelTitle = resmgr.GetString("DeleteClaimReq", culture);
            string sYes = resmgr.GetString("Yes", culture);
            string sNo = resmgr.GetString("No", culture);
            string sDelMsg = resmgr.GetString("DeleteConfirmMessage", culture);

            if (tabDeleteObj != null)
            {
                // DisplayAlert returns true only for the Yes button, so the delete command runs
                // only after confirmation.
                var isDelete = await DisplayAlert(sDelTitle, sDelMsg, sYes, sNo);
                if (isDelete)
                {
                    _ClaimRequestViewModel.DeleteCommand.Execute(tabDeleteObj);
                }
            }
        }

        async void ClaimListItemTabbed(object sender, ItemTapEventArgs e)
        {
            try
            {
                if (disableMultiClickStop)
                    return;
                else
                    disableMultiClickStop = true;


                var tabedObj = e.Item as ObveRia.Models.Local.ClaimRequest;
                if (tabedObj != null)
                {
                    // Same rule as in EditEvent: only RequestType 0 sets isActionNeeded.
                    bool isActionNeeded = tabedObj.RequestType == 0 ? true : false;
                    await Navigation.PushAsync(new frm_ClaimRequest(tabedObj, isActionNeeded));
                }

                disableMultiClickStop = false;
            }
            catch (Exception ex)
            {
                disableMultiClickStop = false;
            }
        }

        private void ListViewClaimRequest_RefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
        {
            try
            {
                _ClaimRequestViewModel.LoadItemsCommand.Execute(null);
                // The refresh indicator is closed as soon as the load command's Execute call
                // returns.
                ListViewClaimRequest.EndRefresh(false);
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        public void LoadNotification()
        {
            try
            {
                // A non-empty "data" entry is deserialized into the notification list and its
                // count is shown, for example three entries show "3".
                if (App._NOTI_DATA["data"].Count() > 0)
                {
                    objNotification = JsonConvert.DeserializeObject<List<Notifications>>(App._NOTI_DATA["data"].ToString());
                    notiCount.Text = Convert.ToString(objNotification.Count);
                    notiCount.IsVisible = true;
                }
                else
                {
                    // With no entries the badge is hidden; if an exception is thrown, the badge is
                    // left as it was.
                    notiCount.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
