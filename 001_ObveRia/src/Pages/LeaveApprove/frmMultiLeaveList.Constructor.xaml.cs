/*
 * Gives the page a parameterless constructor that loads its layout from XAML.
 */
using ObveRia.Services;
using ObveRia.ViewModels;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmMultiLeaveList : ContentPage
    {
        public frmMultiLeaveList()
        {
            // Named XAML controls stay null until this call runs.
            InitializeComponent();
        }
    }
}
