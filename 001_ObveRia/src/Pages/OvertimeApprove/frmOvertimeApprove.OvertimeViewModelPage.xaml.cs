/*
 * Code-behind of the overtime approval page. It creates one OvertimeViewModel as the binding
 * context, reloads its requests each time the page appears, and drives the UI by toggling grid
 * visibility. Tapping a card sets Chosen and opens the request card. The approve and reject
 * buttons load one request into TmpOtListForApproveReject and call the view model's send methods,
 * and the image button fills a gallery from the chosen request's photo. Search swaps the list's
 * ItemsSource between Items and a filtered copy.
 */
using Acr.UserDialogs;
using ObveRia.Class;
using ObveRia.DAL;
using ObveRia.Models;
using ObveRia.Pages.OvertimeApprove.Controls;
using ObveRia.PopUps;
using ObveRia.Resource;
using ObveRia.Services;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.Resources;
using XF.Material.Forms.UI.Dialogs.Configurations;
using ObveRia.Pages.Dashboard;
using MvvmHelpers;
using System.Linq;
using Telerik.XamarinForms.Common;

namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApprove : ContentPage
    {
        private OvertimeViewModel _otViewModel; 

        public frmOvertimeApprove()
        {
            InitializeComponent();
            _otViewModel = new OvertimeViewModel();
            BindingContext = _otViewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The load posts its Items update to the main thread, so the list may fill after
            // ItemsSource is set; Items is an ObservableCollection, so the view still picks up
            // those changes.
            await _otViewModel.LoadOvertimeRequests();
            lvOTRequestList.ItemsSource = _otViewModel.Items;

            Preferences.Set("isConfigListviewOT", false);
        }

        #region Changing listview mode from list to pivot
        private void lvOTRequestList_PullToRefreshCommandExecuting(object sender, PullToRefreshCommandExecutingEventArgs e) { e.DeferCommandExecution(); }
        private void lvOTRequestList_PullToRefreshExecuted(object sender, EventArgs e) { }


        void sortList_OnClick(object sender, EventArgs e)
        {
            Popup.OTRequestSortByPopUp sortListByPopUp = new Popup.OTRequestSortByPopUp();

            // The popup raises PopUpClosed only from its close button, so choosing a sort option
            // does not run this handler.
            sortListByPopUp.PopUpClosed += delegate
            {
                sortListByPopUp = null;
            };
            // Not awaited; the handler returns while the popup is still being pushed.
            Navigation.PushPopupAsync(sortListByPopUp);
        }

        private void Button_Clicked(object sender, System.EventArgs e)
        {
            // Both the close button and the list end up set to the opposite of the list's
            // visibility before this handler ran.
            btnCloseReceiptImage.IsVisible = !lvOTRequestList.IsVisible;
            lvOTRequestList.IsVisible = !lvOTRequestList.IsVisible;
        }

        #endregion

        #region Tap on either reject or approve button
        void LocalbtnAcceptOnClick(object sender, EventArgs e)
        {
            if (Functions.GetCurrentConnectionStatus() == NetworkConnectionType.NotReachable)
            {
                _ = UserDialogs.Instance.AlertAsync(Dictionary.MESSAGE_DATACONNECTION, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
                return;
            }

            ImageButton btnAccept = (ImageButton)sender;
            // The request comes from the button's CommandParameter, not from Chosen.
            OverTimeRequest item = (OverTimeRequest)btnAccept.CommandParameter;
            
            // Clearing first means only this request is sent.
            _otViewModel.TmpOtListForApproveReject.Clear();

            // The remark is copied before the view model checks Comments, so an empty comment is
            // still written to the item when the send is refused.
            item.Remark = _otViewModel.ApproveForm.Comments;
            _otViewModel.TmpOtListForApproveReject.Add(item);
            // ApproveSingleOT is async void, so this handler returns before the send finishes.
            _otViewModel.ApproveSingleOT(btnAccept, e);
        }

        void LocalbtnRejectOnClick(object sender, EventArgs e)
        {
            if (Functions.GetCurrentConnectionStatus() == NetworkConnectionType.NotReachable)
            {
                _ = UserDialogs.Instance.AlertAsync(Dictionary.MESSAGE_DATACONNECTION, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
                return;
            }
            ImageButton btnReject = (ImageButton)sender;
            OverTimeRequest item = (OverTimeRequest)btnReject.CommandParameter;
            _otViewModel.TmpOtListForApproveReject.Clear();
            item.Remark = _otViewModel.RejectForm.Comments;
            _otViewModel.TmpOtListForApproveReject.Add(item);

            // Same steps as approval but with the reject form's comment; RejectSingleOT has no
            // connectivity check of its own, so the one above is the only check on this path.
            _otViewModel.RejectSingleOT(btnReject, e);
        }

        #endregion 

        void clearInbox_Clicked(object sender, EventArgs e)
        {
            // Clears the view model's full Items, not just the rows shown by a search.
            _otViewModel.Items.Clear();
        }
        
        #region Searched 
        /// <summary>
        /// Runs on every text change, so the list is filtered as the user types and restored when
        /// the box is emptied.
        /// </summary>
        void OnTextChangedListener(object sender, TextChangedEventArgs e)
        {
            // get inputted words                                     
            SearchAction(e.NewTextValue);
        }

        void searchBox_SearchButtonPressed(object sender, EventArgs e)
        {
            var list = (SearchBar)sender;
            var words = list.Text;
            // The clear button is revealed only after an explicit search.
            clearInbox.IsVisible = true;
            clearInbox.IsEnabled = true;

            SearchAction(words);
        }

        /// <summary>
        /// A row matches only if one of six fields equals the whole search text exactly and
        /// case-sensitively; for example, "Sales" matches Department "Sales" but not "Sales Team"
        /// or "sales".
        /// </summary>
        void SearchAction(string words)
        {
            if (!string.IsNullOrEmpty(words))
            {
                List<OverTimeRequest> newist = new List<OverTimeRequest>();

                for(int i = 0; i < _otViewModel.Items.Count; i++)
                {
                    if (_otViewModel.Items[i].ApplicantName == words
                        || _otViewModel.Items[i].Branch == words
                        || _otViewModel.Items[i].Department == words
                        || _otViewModel.Items[i].Company == words
                        || _otViewModel.Items[i].DocTypeName == words
                        || _otViewModel.Items[i].DocNo == words)

                        newist.Add(_otViewModel.Items[i]);
                }

                // The filtered list is a plain List copy, so later changes to Items do not show
                // until the search runs again.
                lvOTRequestList.ItemsSource = newist;
            }
            else
                lvOTRequestList.ItemsSource = _otViewModel.Items;
        }
        #endregion


        #region Tap listview item to open form to fill details
        void reqListview_ItemTap(object sender, CardTapEventArgs e)
        {
            // Chosen is what approve, reject and the image gallery act on afterwards.
            _otViewModel.Chosen = (OverTimeRequest)e.Item;
            cardReqPopup.IsVisible = true;
            grdReqGrid.IsVisible = true;
            grdApproveForm.IsVisible = false;
            grdRejectForm.IsVisible = false;
            grdPictureView.IsVisible = false;
        }
        #endregion

        #region For back button on card 
        void backButtonOnClick(object sender, EventArgs e)
        {
            grdReqGrid.IsVisible = false;
            grdWarningPopUp.IsVisible = false;
            cardReqPopup.IsVisible = false;
            grdView.IsVisible = true;
            bottombar.IsVisible = true;
        }
        #endregion

        #region Clear popup main card
        void closeCardPopUp(object sender, TappedEventArgs e)
        {
            cardReqPopup.IsVisible = false;
            grdApproveForm.IsVisible = false;
            grdRejectForm.IsVisible = false;
        }
        #endregion

        #region Clear background..
        void ClearListOT()
        {
            pnlApprovedOT.Children.Clear();
            pnlRejectedOT.Children.Clear();
        }
        #endregion

        #region Showing approve and reject form
        void ShowApproveForm(object sender, EventArgs e)
        {
            if (Functions.GetCurrentConnectionStatus() == NetworkConnectionType.NotReachable)
            {
                _ = UserDialogs.Instance.AlertAsync(Dictionary.MESSAGE_DATACONNECTION, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
                return;
            }

            // The form is shown only when online; the send handlers check again before sending.
            grdApproveForm.IsVisible = true;
        }

        void ShowRejectForm(object sender, EventArgs e)
        {
            if (Functions.GetCurrentConnectionStatus() == NetworkConnectionType.NotReachable)
            {
                _ = UserDialogs.Instance.AlertAsync(Dictionary.MESSAGE_DATACONNECTION, Dictionary.MESSAGE_TITLE, Dictionary.MESSAGE_OK);
                return;
            }

            grdRejectForm.IsVisible = true;
        }

        #endregion

    
        private void btnViewReceiptImage_Clicked(object sender, Xamarin.Forms.TappedEventArgs e)
        {
            // The close button's visibility is flipped, not set, so a second tap before closing
            // hides it again.
            btnCloseReceiptImage.IsVisible = !btnCloseReceiptImage.IsVisible;

            // Adds the chosen request's photo to ImageGallery, then adds a new RadImageGallery
            // bound to that whole collection, so repeated taps add further galleries and images.
            _otViewModel.LoadImageGallery();

            RadImageGallery rdigImageGallery = new RadImageGallery
            {
                ImagesSource = _otViewModel.GetHrImageGallery(),
                HeightRequest = 450
            };
            grdImageGallery.Children.Add(rdigImageGallery);
        }

        private void btnCloseReceiptImage_Clicked(object sender, Xamarin.Forms.TappedEventArgs e)
        {
            lvOTRequestList.IsVisible = true;
            cardReqPopup.IsVisible = false;
            // Removes the gallery controls from the grid; the view model's ImageGallery keeps its
            // entries, so the next view shows them too.
            grdImageGallery.Children.Clear();
            btnCloseReceiptImage.IsVisible = !btnCloseReceiptImage.IsVisible;
        }
    }
}
