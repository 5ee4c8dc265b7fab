using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Splash
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SOSPopPupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public string mustfill;
        public SOSPopPupPage()
        {
            InitializeComponent();
            // Texts are read once at construction, so a language change later does not update an
            // open pop-up.
            mustfill = Helpers.TranslateExtension.mustfill;
            PopupTitle.Text = Helpers.TranslateExtension.SSO;
            EmpCode.Placeholder = Helpers.TranslateExtension.EmployeeCode;
            ok.Text = Helpers.TranslateExtension.ok;
            cancel.Text = Helpers.TranslateExtension.cancel;

        }

        private void Ok_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(EmpCode.Text))
            {
                DependencyService.Get<ToastReal>().Show(mustfill);
                return;
            }else
            {
                var EmployeeCode = EmpCode.Text.Trim();
                // Subscribers listen on the "employeecode" key with this page type as sender; both
                // must match or the code is never received.
                MessagingCenter.Send(this, "employeecode", EmployeeCode);
            }
          
            // Runs only when a code was entered; an empty field shows the toast and keeps the
            // pop-up open. The returned task is not awaited, so any failure from the pop is not
            // observed here.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
           
        }
        private async void Cancel_TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
           
        }
    }
}
