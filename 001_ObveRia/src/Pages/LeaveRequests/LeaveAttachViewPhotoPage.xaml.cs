/*
 * Shows a given photo full-page and closes the page by popping it off the current Shell navigation
 * stack when the back icon is tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveAttachViewPhotoPage : ContentPage
    {
        public LeaveAttachViewPhotoPage(ImageSource photo)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates imageEditor from the XAML.
            imageEditor.Source = photo;
        }

        async void BackIcon_Tapped(object sender, System.EventArgs e)
        {
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
