/*
 * Sets up the attendance-approval page with a vmApproveMain binding context, and handles list taps
 * by flagging the tapped inbox item as selected before pushing one of two detail pages chosen by
 * its AuthenStatus.
 */
using ObveRia.Services.Attendances;
using ObveRia.ViewModels.AttendanceApprove;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceApprove {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAttendanceApprove : ContentPage {
        public frmAttendanceApprove() {
            InitializeComponent();
            _ = new HandleOnPageLeave(this);
            BindingContext = new vmApproveMain();
            _ = new TopStatusBarHandle();
        }

        void OnItemTapped(object sender, ItemTapEventArgs e) {
            var attendData = e.Item as Models.AttendanceInbox;

            attendData.IsSelect = true;

            // An AuthenStatus of exactly 4 opens the failed-detail page; any other value, such as
            // 2, opens the regular detail page.
            if(attendData.AuthenStatus == 4) {
                // The push task is discarded, so the handler returns before navigation finishes.
                _ = Navigation.PushAsync(new frmAttrndanceInboxDetailFailed(attendData));
            } else {
                _ = Navigation.PushAsync(new frmAttrendanceInboxDetail(attendData));
            }
        }
    }
}
