/*
 * Shows a page that, whenever it appears, calls App.GoToRoot on the main thread.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InterceptorPage : ContentPage
    {
        public InterceptorPage()
        {
            InitializeComponent();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Dispatches the call to the UI thread rather than running it directly inside the
            // Appearing handler.
            Device.BeginInvokeOnMainThread(() =>
            {
                App.GoToRoot();
            });
        }
    }
}
