/*
 * Builds a task view around a calendar and a map or list panel. The constructor picks the
 * map-provider setting, styles the calendar, registers two Shell routes and adds a floating add
 * button that opens the task setup page. VisitCheckIn is the check-in entry point. It asks the
 * location service whether GPS is on; if it is off, it prompts the user through one of three
 * dialog libraries chosen by App flags, and otherwise it opens a visit request popup for the
 * selected calendar date. Localised texts come from a resource manager and from the culture
 * captured when the view is created.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using ObveRia.ViewModels.Visit;
using Telerik.XamarinForms.Input;
using System.Collections.Generic;
using Telerik.XamarinForms.DataControls;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.ViewModels;
using Xamarin.Essentials;
using ObveRia.Resources;
using ObveRia.Util;
using Rg.Plugins.Popup.Services;
using CrossFAB.Controls;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Image = Xamarin.Forms.Image;
using ObveRia.Util.GeoLocation;
using ObveRia.Util.FaceDetectionUtil;
using ObveRia.Helpers;
using Acr.UserDialogs;
using System.Reflection;
using System.Resources;
using Xamarin.Forms.Xaml;
using Command = Xamarin.Forms.Command;
using Grid = Xamarin.Forms.Grid;
using SelectionChangedEventArgs = Telerik.XamarinForms.Input.SelectionChangedEventArgs;
using Mapsui.Projection;
using System.Net.Http;
using ObveRia.Util.MapUtil;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyTaskView : ContentView
    {
        public string PageName { get; set; }

        bool showCheckout;
        private bool currentPage;
        VisitViewModel visitviewmodel;
        public bool Down = true;
        public bool IsCheckInOutWithCamera { get; set; }
        bool isActive = true;
        double distance = 100;

        List<double> CURRENT_LOCATION = new List<double>();

        ILocation loc = DependencyService.Get<ILocation>();
        ICheckFaceDetection _checkFace = DependencyService.Get<ICheckFaceDetection>();

        bool isMoved = false;

        Dictionary<string, string> headers = new Dictionary<string, string>();
        public string VisitID = "0";

        public FloatingMenu FM = new FloatingMenu();
        FloatingMenu MP = new FloatingMenu();

        /// <summary>
        /// Reads the AppResources strings from the assembly that contains TranslateExtension.
        /// Because the field is dynamic, GetString is bound at run time.
        /// </summary>
        dynamic resmgr = new System.Resources.ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

        string message = "";
        string titleMessage = "";
        string loadingMessage = "";
        /// <summary>
        /// Culture captured once, when the view is constructed. VisitCheckIn passes it to every
        /// GetString call, so a language change made later is not picked up by this instance.
        /// </summary>
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

        private double lat = 0, lng = 0;

        private bool isTimerStop = false;
        private int updateCurentLocationCount;
        public int assignid = 0;

        private bool _calendarStatus = false;

       
        Random random;

        private bool mapPageStatus;
        private string pages;
        private bool busy;
        private JToken predefined_locations;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        private double lastLat;
        private double lastLng;
        private bool _isFirstTimeNavigate;
        private CalendarCellStyle cellStyle;
        private CalendarCellStyle selectedCellStyle;
        private CalendarCellStyle todayCellStyle;
        private IGetLocation _getLocation;
        private VisitViewModel visitViewModel;
        private bool checkViewChange;

        public DailyTaskView()
        {
            // Must run first, because the calendar, Arrow, Dash, listPage and stkMap elements used
            // below are created by the XAML load.
            InitializeComponent();

            this.BindingContext = visitViewModel = new VisitViewModel(this.Navigation);

            _getLocation = new GetLocation();

            // If the flag is already true, the stored "UseOSM" preference is read with a default
            // of true. If it is false, the preference is re-read only on Android, with a default
            // of false, so on other platforms the flag stays false.
            if (App._UseCustomOpenStreetMap)
            {
                App._UseCustomOpenStreetMap = Preferences.Get("UseOSM", true);
            }
            else
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    App._UseCustomOpenStreetMap = Preferences.Get("UseOSM", false);
                }
            }



            // A missing resource key or a value that is not a Color throws here. The catch
            // swallows it, and the calendar keeps whichever styles were already assigned.
            try
            {
                cellStyle = new CalendarCellStyle { BackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"], TextColor = (Color)App.Current.Resources["PrimaryTextColor"] };
                todayCellStyle = new CalendarCellStyle { BorderColor = (Color)App.Current.Resources["BorderGrayColor"], BorderThickness = 1.3 };
                selectedCellStyle = new CalendarCellStyle { BorderColor = (Color)App.Current.Resources["BorderLightBlueColor"], BorderThickness = 1.3 };

                calendar.TitleCellStyle = cellStyle;
                calendar.DayCellStyle = cellStyle;
                calendar.DayNameCellStyle = cellStyle;
                calendar.TodayCellStyle = todayCellStyle;
                calendar.SelectedCellStyle = selectedCellStyle;

            }
            catch (Exception)
            { }



            random = new Random();
            Routing.RegisterRoute("employeeinformation", typeof(Pages.EmployeeProfile.frmEmployeeInformation));
            Routing.RegisterRoute("notification", typeof(Pages.Notification.frmNotification));

            // Replaces the binding context set at the top of the constructor. The view model in
            // effect is the one created with a null navigation argument and stored in
            // visitviewmodel.
            this.BindingContext = visitviewmodel = new VisitViewModel(null);

            #region // FAB List

            Arrow.Margin = new Thickness(155, 120, 0, 0);
            Dash.Margin = new Thickness(165, 293, 0, 0);
            FM.Margin = new Thickness(0, 0, 10, 10);
            FM.BGColor = Color.FromHex("#1358FB");
            FM.CloseIcon = "add_new_rounted_blue.png";
            FM.HeightRequest = 70;
            FM.OpenIcon = "add_new_rounted_blue.png";
            FM.WidthRequest = 70;

            // The button first resets its rotated icon, then pushes a new setup page onto this
            // view's navigation stack.
            FM.ExtraCommand = new Command(async () =>
            {
                FM.rotatebacktonormal();
                await this.Navigation.PushAsync(new DailyTaskSetUpPage(false, null));
            });

            AbsoluteLayout.SetLayoutFlags(FM, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position (1, 0.9) anchors the button at the right edge, 90% of the way
            // down the layout, at its natural size.
            AbsoluteLayout.SetLayoutBounds(FM, new Rectangle(1, 0.9, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            listPage.Children.Add(FM);
            #endregion

            headers.Add("currentMenu", "Tasks Assign");

            double screen_height = App._SCREEN_HEIGHT;
            // The map panel takes half of the screen height recorded in App at startup.
            stkMap.HeightRequest = screen_height / 2;
            ClearMap();
        }

        public async Task VisitCheckIn()
        {
            // When GPS is off, no popup is opened. The method only shows dialogs and returns.
            if (!this.loc.IsDeviceGPsEnabled()) // If GPS OFF
            {
                titleMessage = resmgr.GetString("Location", ci);
                message = resmgr.GetString("CheckGPS", ci);

                string agree = resmgr.GetString("Yes", ci);
                string no = resmgr.GetString("No", ci);

                // Starts as false, so the UserDialogs path, which is a plain alert with no yes/no
                // choice, always falls through to the "OpenGPS" message below.
                Nullable<bool> result = false;

                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else
                {
                    if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        // The confirm dialog returns a nullable result. A dismissal without a
                        // choice gives null, which the check below treats the same as "No".
                        result = await MaterialDialog.Instance.ConfirmAsync(message, titleMessage, agree, no, App.alertDialogWarningConfig);
                    }
                    else
                    {
                        result = (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(titleMessage, message, agree, no));
                    }
                }

                // Only an explicit "Yes" opens the device GPS settings. False or null shows the
                // "OpenGPS" reminder through the same library choice as the first dialog.
                if (result == true)
                {
                    await this.loc.ShowGPSLocationSetting();
                }
                else
                {
                    message = resmgr.GetString("OpenGPS", ci);
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else
                    {
                        if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        {
                            await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                        }

                    }
                }
            }
            else
            {
                // Requires a selected calendar date. If SelectedDate is null, reading Value throws
                // InvalidOperationException.
                var selDate = this.calendar.SelectedDate.Value;
                // Passes the popup the panel the user is looking at: "map" when the map page is
                // visible, otherwise "list".
                if (VisitMapPage.IsVisible)
                {
                    pages = "map";
                }
                else
                {
                    pages = "list";
                }
                // The popup receives the calendar control itself along with assignid, so it can
                // work with the same calendar instance. The popup is shown through the Rg popup
                // stack, not through Navigation.
                VisitRequestPopUpPage ss = new VisitRequestPopUpPage(selDate, pages, assignid, calendar);
                await PopupNavigation.Instance.PushAsync(ss);
            }

        }

    }
}
