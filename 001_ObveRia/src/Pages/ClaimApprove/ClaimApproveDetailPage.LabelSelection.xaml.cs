/*
 * Swaps the claim-label placeholder for a frame showing the chosen label's name, and swaps it back
 * on removal. Scrolling the label list fetches more labels only while the load-on-demand flag is
 * set. A separate switch toggles between the leave-from-OT controls and the value stack.
 */
using System;
using Xamarin.Forms;

namespace ObveRia.Pages.ClaimApprove
{
    public partial class ClaimApproveDetailPage : ContentPage
    {
        private void ShowLabel(Models.Local.LabelModel labelObj)
        {
            selectedLabel = labelObj;
            claimlbl.IsVisible = false;
            selectedClaimLbl.Text = labelObj.LabelName;
            claimLblFrame.IsVisible = true;
        }

        private async void LabelListView_LoadOnDemand(object sender, EventArgs e)
        {
            if (_IsLoadOnDemandLabel)
            {
                await GetTaskLabels();
            }
        }

        private void RemoveLabel_Tapped(object sender, EventArgs e)
        {
            try
            {
                claimLblFrame.IsVisible = false;
                claimlbl.IsVisible = true;
                // Reset to an empty model rather than null, so selectedLabel stays non-null after
                // removal.
                selectedLabel = new Models.Local.LabelModel();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void ShowLeaveFromOT(bool isleaveFromOt)
        {
            _isLeaveFromOt = isleaveFromOt;
            // True shows the three OT stacks and hides ValueStk; false reverses every flag.
            if (_isLeaveFromOt)
            {
                LeavefromOtlbl.IsVisible = true;
                ReviewMyOtStk.IsVisible = true;
                LeaveFromOtCheckBoxStk.IsVisible = true;
                ValueStk.IsVisible = false;
            }
            else
            {
                LeavefromOtlbl.IsVisible = false;
                ReviewMyOtStk.IsVisible = false;
                LeaveFromOtCheckBoxStk.IsVisible = false;
                ValueStk.IsVisible = true;
            }
        }
    }
}
