/*
 * Forwards a tap on the search control to every child list of the detail tabs, so they all run
 * their search together. Each tab group is skipped while its field is still null. detail1 and
 * detail2 each forward to six children, and detail3 to two.
 */
using ObveRia.Pages.BackProces;
using ObveRia.Pages.Reports.DashboardDetail.Detail1;
using ObveRia.Pages.Reports.DashboardDetail.Detail1.Ranking;
using ObveRia.Pages.Reports.DashboardDetail.Detail2;
using ObveRia.Pages.Reports.DashboardDetail.Detail3;
using ImageCircle.Forms.Plugin.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDetailTab : TabbedPage
    {
        private void HandleTapped(object sender, EventArgs e)
        {
            // The groups are checked separately, so a null detail1 does not stop detail2 or
            // detail3 from searching.
            if (detail1 != null)
            {
                detail1.FamilyDetail11.SearchButtonPressed();
                detail1.FamilyDetail12.SearchButtonPressed();
                detail1.FamilyDetail13.SearchButtonPressed();
                detail1.FamilyDetail14.SearchButtonPressed();
                detail1.FamilyDetail15.SearchButtonPressed();
                detail1.FamilyDetail16.SearchButtonPressed();
            }

            if (detail2!=null)
            {
                detail2.FamilyDetailTab21.SearchButtonPressed();
                detail2.FamilyDetailTab22.SearchButtonPressed();
                detail2.FamilyDetailTab23.SearchButtonPressed();
                detail2.FamilyDetailTab24.SearchButtonPressed();
                detail2.FamilyDetailTab25.SearchButtonPressed();
                detail2.FamilyDetailTab26.SearchButtonPressed();
            }
            if (detail3 != null)
            {
                detail3.FamilyDetailTab21.SearchButtonPressed();
                detail3.FamilyDetailTab22.SearchButtonPressed();
            }
        }
    }
}
