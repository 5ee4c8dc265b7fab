/*
 * Gives this partial content page a parameterless constructor that only builds its XAML-declared
 * content.
 */
using ObveRia.Helpers;
using ObveRia.Services;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.EmployeeProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEmployeeInformation : ContentPage
    {
        public frmEmployeeInformation()
        {
            // Named XAML elements stay unassigned until this call creates them.
            InitializeComponent();
        }
    }
}
