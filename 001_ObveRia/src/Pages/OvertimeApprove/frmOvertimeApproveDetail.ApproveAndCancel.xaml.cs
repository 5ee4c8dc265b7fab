/*
 * Handles the reject and approve buttons on the overtime approval detail page. Each handler asks
 * for confirmation, then posts a JSON body built from the stored employee code and today's date to
 * the OT_ADDHOUR endpoint, with a different secret key for reject and for approve. An error reply
 * is shown in an alert and the page stays open. On success, reject recomputes the leave badge from
 * a second request, while approve marks the item approved, and both then pop back.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApproveDetail : ContentPage
    {
        public item_object data { set; get; }
        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            // Appending an empty string turns each resource object into the text the alert needs.
            bool confirm_cancel = await DisplayAlert(this.Resources["SystemName"] + "", Resources["ConfirmRejectApprove"] + "", Resources["Confirm"] + "", Resources["Cancel"] + "");

            if (confirm_cancel)
            {
                // The JSON is assembled by string formatting: EmpCode falls back to empty when not
                // stored, the date parts use two-digit month and day (for example "03"), and No1
                // to No4 are always empty.
                var result_cancel = await Global.PostDataAsync(ApiURLs.OT_ADDHOUR, ApiSerectKeys.SERECT_KEY_CANCEL, "{" + string.Format(@"""CardNo"": ""{0}"", ""Name"": ""APPROVE"", ""FileYear"": ""{1}"", ""FileMonth"": ""{2}"", ""FileDay"": ""{3}"", ""No1"": ""{4}"", ""No2"": ""{5}"", ""No3"": ""{6}"", ""No4"": ""{7}""", Preferences.Get("EmpCode", ""), DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"), "", "", "", "") + "}");

                //check wheather can edit
                if (result_cancel.IndexOf("Error:") > -1)
                {
                    // The reject reply counts as failed when "Error:" appears anywhere in it.
                    DisplayAlert(this.Resources["CantEditThisData"] + "", result_cancel.Trim(), "OK", "");

                }
                else
                {
                    // A second request fetches the pending list for the same card number, and its
                    // length drives the badge.
                    string result = await Global.PostDataAsync(ApiURLs.GetURL(ApiURLs.OT_ADDHOUR_JSONLINE), ApiSerectKeys.SERECT_KEY, "{" + string.Format(@"""CardNo"": ""{0}""", Preferences.Get("EmpCode", "")) + "}");

                    // An empty JSON array means nothing is pending, so the badge is cleared
                    // through the bottom bar found under the root tabbed page.
                    if (result.Equals("[]"))
                    {
                        //clear all badge
                        TabbedPage tabbedPage = Navigation.NavigationStack[0] as TabbedPage;
                        bottomBarsample bottomBarsample = Global.get_child_from<bottomBarsample>(tabbedPage);
                        var removeBadge = new EventArgs();
                        bottomBarsample.OnBadge_RequestLeave(removeBadge);
                    }
                    else
                    {
                        // The element count becomes the badge text; for example, three entries set
                        // it to "3".
                        JArray state_no = JArray.Parse(result);
                        //update badge
                        Setting.request_leave_badge = state_no.Count().ToString();
                        var diNav = DependencyService.Get<Services.INavigationService>();
                        diNav.LeaveBadgeNoti();
                    }

                    await Navigation.PopAsync();
                }
            }
        }

        private async void btnApprove_Clicked(object sender, EventArgs e)
        {
            bool confirm_approve = await DisplayAlert(this.Resources["SystemName"] + "", Resources["ConfirmApprove"] + "", Resources["Confirm"] + "", Resources["Cancel"] + "");

            if (confirm_approve)
            {
                // Same body as the reject request; only the secret key differs.
                var result_approve = await Global.PostDataAsync(ApiURLs.OT_ADDHOUR, ApiSerectKeys.SERECT_KEY_APPROVE, "{" + string.Format(@"""CardNo"": ""{0}"", ""Name"": ""APPROVE"", ""FileYear"": ""{1}"", ""FileMonth"": ""{2}"", ""FileDay"": ""{3}"", ""No1"": ""{4}"", ""No2"": ""{5}"", ""No3"": ""{6}"", ""No4"": ""{7}""", Preferences.Get("EmpCode", ""), DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"), "", "", "", "") + "}");

                //check wheather can edit
                if (result_approve.IndexOf("Error") == 0)
                {
                    DisplayAlert(this.Resources["CantEditThisData"] + "", result_approve.Trim(), "OK", "");
                }
                else
                {
                    //update
                    item_object.status = this.Resources["Approved"] + "";
                    // Refreshing the item lets the list row show the new status once the page is
                    // popped.
                    item_objects.View.RefreshItem(item_object);

                    await Navigation.PopAsync();
                }
            }
        }
    }
}
