/*
 * Builds the tabbed detail page by loading the layout declared in its XAML.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmDetailTab : TabbedPage
    {
        public frmDetailTab()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }

    }
}
