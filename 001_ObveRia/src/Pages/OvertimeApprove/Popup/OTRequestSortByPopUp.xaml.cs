/*
 * Shows the sort-option popup. Choosing an option closes every open popup without raising
 * PopUpClosed; the close button raises PopUpClosed first and then closes only the top popup.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeApprove.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTRequestSortByPopUp
    {
        public event EventHandler PopUpClosed;

        public OTRequestSortByPopUp()
        {
            InitializeComponent();
        }
        
        async void ChooseSortOption(object sender, EventArgs e)
        {
            await Navigation.PopAllPopupAsync();
        }
        
        async void btnClose_Clicked(object sender, EventArgs e)
        {
            if (PopUpClosed != null)
                PopUpClosed(sender, e);

            await Navigation.PopPopupAsync();
        }
    }
}
