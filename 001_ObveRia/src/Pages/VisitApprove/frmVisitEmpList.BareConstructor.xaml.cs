/*
 * Declares the parameterless constructor of a XAML content page, which only builds the page's
 * compiled markup.
 */
using Acr.UserDialogs;
using ObveRia.DAL;
using ObveRia.Helpers;
using ObveRia.Models;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmVisitEmpList : ContentPage
    {
        public frmVisitEmpList()
        {
            // Creates the controls declared in the XAML, and fields for named elements stay null
            // until this runs.
            InitializeComponent();
        }
    }
}
