/*
 * Lets the user create or edit a repeating alarm by choosing a time, the days it repeats, an
 * on/off switch, a custom-sound switch and one of two mutually exclusive mute options. The
 * constructor keeps the alarm passed in. When the page appears, an alarm with an alarmidval fills
 * the controls and shows the edit and delete icons; otherwise Daily is preset and the save icon is
 * shown. The checkbox, switch and mute handlers keep Daily in step with the seven day boxes and
 * copy each choice into isOn, useCustomSound and IsMute. Both the save tap and the edit tap end in
 * SendDailyNotification, which builds an AlarmModel from those fields and the picker, then passes
 * it to UpdateAlarm or OnSaveClicked.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Services.LocalNotificationService;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Plugin.LocalNotification;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Alarm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmPage : ContentPage
    {
        public bool sunon;
        public bool monon;
        public bool tueon;
        public bool wedon;
        public bool thuon;
        public bool frion;
        public bool saton;
        public bool monupdate;
        public bool tueupdate;
        public bool wedupdate;
        public bool thuupdate;
        public bool friupdate;
        public bool satupdate;
        public bool sunupdate;
        /// <summary>
        /// Set by NotifyTimePicker_SelectionChanged; SendDailyNotification reads
        /// NotifyTimePicker.Time directly rather than this field.
        /// </summary>
        public TimeSpan pickerdatetime = DateTime.Now.TimeOfDay;
        string SelectedDay = "";
        public DateTime notifyDateTime = DateTime.Now;
        public DateTime toDay = DateTime.Today;
        /// <summary>
        /// Looks up localized strings under the base name in ResourceId, in the assembly that holds
        /// TranslateExtension; ResourceId is a const, so it can be used in this initializer even
        /// though it is declared below.
        /// </summary>
        private readonly ResourceManager resmgr = new ResourceManager(ResourceId,
            typeof(TranslateExtension).GetTypeInfo().Assembly);
        private const string ResourceId = "ObveRia.Resources.AppResources";
        private string LoadingMessage = string.Empty;
        /// <summary>
        /// Set to true only in EditIcon_Tapped, and nothing here sets it back, so from then on
        /// SendDailyNotification takes the update path.
        /// </summary>
        bool Edit;
        /// <summary>
        /// Starts at 100 and serves as the floor when SendDailyNotification works out the id for a
        /// new alarm.
        /// </summary>
        int notificationId = 100;
        private string message = "";
        private string titleMessage = "";
        private string loadingMessage = "";
        private string searchingMessage = string.Empty;
        string Sunday;
        string Monday;
        string Tuesday;
        string Wednesday;
        string Thursday;
        string Friday;
        string Saturday;
        /// <summary>
        /// Mirrors alartswitchtoggle through Switch_Toggled and becomes the saved model's ison.
        /// </summary>
        bool isOn = true;
        /// <summary>
        /// Mirrors swithCustomSound through swithCustomSound_Toggled and becomes the saved model's
        /// useCustomSound.
        /// </summary>
        bool useCustomSound = true;
        /// <summary>
        /// The alarm being edited; it holds whatever the constructor received, so it can be null,
        /// and ContentPage_Appearing guards it with ?. before reading it.
        /// </summary>
        AlarmModel current_processing_request;
        /// <summary>
        /// Mute code saved as ismute: 0 means neither box is ticked, 1 means CheckInMute and 2
        /// means CheckOutMute.
        /// </summary>
        int IsMute;
        public object checkonoff;
        private ILocalNotificationService notificationManager;
        /// <summary>
        /// Culture taken from the Multilingual plugin and used for the resource lookup of the
        /// loading text.
        /// </summary>
        System.Globalization.CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// The picker pattern depends on App.TimeFormat, and the start time is ten seconds after
        /// now, so opening the page at 14:30:00 shows 14:30:10.
        /// </summary>
        public AlarmPage(AlarmModel par_request = null , string test = null)
        {
            InitializeComponent();
            if (App.TimeFormat == "HH:mm")
            {
                NotifyTimePicker.DisplayStringFormat = "HH:mm tt";
                NotifyTimePicker.SpinnerFormat = "HH:mm tt";
            }
            else
            {
                NotifyTimePicker.DisplayStringFormat = "hh:mm tt";
                NotifyTimePicker.SpinnerFormat = "hh:mm tt";
            }
            NotifyTimePicker.Time = DateTime.Now.TimeOfDay.Add(TimeSpan.FromSeconds(10));
            current_processing_request = new AlarmModel();
            current_processing_request = par_request;
            // Resolves the platform's ILocalNotificationService through the Xamarin.Forms
            // DependencyService.
            notificationManager = DependencyService.Get<ILocalNotificationService>();
        }
        /// <summary>
        /// Pops the current page off the Shell navigation stack; any exception from the pop is
        /// swallowed.
        /// </summary>
        async void BackIcon_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Shell.Current.Navigation.PopAsync();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Shows a black-masked loader while the controls are filled in, then hides it whether or
        /// not the fill succeeds.
        /// </summary>
        async void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Casting to dynamic makes the GetString call bind at run time, which is why the
            // RuntimeBinder namespace is imported.
            LoadingMessage =((dynamic)resmgr).GetString("Loading",ci);
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.Black);
            try
            {
                // A non-null alarmidval marks an existing alarm and puts the page into edit mode;
                // a null request or a null id falls through to new-alarm mode.
                if (current_processing_request?.alarmidval != null)
                {
                    alartswitchtoggle.IsToggled = current_processing_request.ison;
                    swithCustomSound.IsToggled = current_processing_request.useCustomSound;
                    // Maps the stored mute code back onto the two boxes. Any value other than 0, 1
                    // or 2 leaves the boxes as they are and IsMute at its default of 0.
                    if (current_processing_request.ismute == 0)
                    {
                        CheckInMute.IsChecked = false;
                        CheckOutMute.IsChecked = false;
                        IsMute = 0;
                    }
                    else if(current_processing_request.ismute == 1)
                    {
                        CheckInMute.IsChecked = true;
                        CheckOutMute.IsChecked = false;
                        IsMute = 1;
                    }
                    else if (current_processing_request.ismute == 2)
                    {
                        CheckInMute.IsChecked = false;
                        CheckOutMute.IsChecked = true;
                        IsMute = 2;
                    }
                    if (current_processing_request.ison == true)
                    {
                        alartswitchtoggle.IsToggled = true;
                    }
                    // Type 0 ticks Daily, and Daily_CheckedChanged then ticks all seven days. Type
                    // 3 restores each day separately, and if all seven come back true, the day
                    // handlers tick Daily as well.
                    if (current_processing_request.alarmtype == 0)
                        Daily.IsChecked = true;
                    else if (current_processing_request.alarmtype == 3)
                    {
                        checkboxSunday.IsChecked = current_processing_request.Sunday;
                        checkboxMonday.IsChecked = current_processing_request.Monday;
                        checkboxTuesday.IsChecked = current_processing_request.Tueday;
                        checkboxWednesday.IsChecked = current_processing_request.Wednesday;
                        checkboxThursday.IsChecked = current_processing_request.Thursday;
                        checkboxFriday.IsChecked = current_processing_request.Friday;
                        checkboxSaturday.IsChecked = current_processing_request.Saturday;
                    }
                    // The stored time must match the 12-hour "hh:mm tt" pattern under the
                    // invariant culture or the current one, which saving uses. If both parses
                    // fail, the catch hides the loader and the picker keeps its current value.
                    DateTime time_span;
                    if (!DateTime.TryParseExact(current_processing_request.notifytime, "hh:mm tt", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time_span))
                        time_span = DateTime.ParseExact(current_processing_request.notifytime, "hh:mm tt", System.Globalization.CultureInfo.CurrentCulture);
                    // Only the time of day is kept, so a stored "07:05 PM" puts 19:05:00 on the
                    // picker.
                    TimeSpan edit_Time = time_span.TimeOfDay;
                    NotifyTimePicker.Time = edit_Time;
                    // In edit mode the save icon is hidden so the user saves through the edit
                    // icon, which sets Edit first.
                    saveIcon.IsVisible = false;
                    editIcon.IsVisible = true;
                    deleteIcon.IsVisible = true;
                }
                else
                {
                    // A new alarm starts as daily, and through Daily_CheckedChanged that ticks
                    // every day box.
                    Daily.IsChecked = true;
                    saveIcon.IsVisible = true;
                    editIcon.IsVisible = false;
                    deleteIcon.IsVisible = false;
                }
            }
            catch
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Copies the switch state into isOn, which SendDailyNotification saves.
        /// </summary>
        void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                if (e.Value)
                    isOn = true;
                else
                    isOn = false;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Stores the picker's new time; Time.Value throws when the picker is cleared, and the
        /// catch ignores that.
        /// </summary>
        void NotifyTimePicker_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                pickerdatetime = ((Telerik.XamarinForms.Input.RadTimePicker)sender).Time.Value;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Ticking Daily ticks every day. Unticking it clears the days only when all seven are
        /// still ticked, so a user who unticks Daily directly loses every day. When a day handler
        /// unticks Daily because, for example, Monday was just cleared, Monday is no longer ticked,
        /// so the other six stay as they are. Assigning a box the value it already holds raises no
        /// further change event, so these writes cannot loop.
        /// </summary>
        void Daily_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (Daily.IsChecked)
                {
                    Daily.IsChecked = true;
                    checkboxSunday.IsChecked = true;
                    checkboxMonday.IsChecked = true;
                    checkboxTuesday.IsChecked = true;
                    checkboxWednesday.IsChecked = true;
                    checkboxThursday.IsChecked = true;
                    checkboxFriday.IsChecked = true;
                    checkboxSaturday.IsChecked = true;
                }
                else
                {
                    Daily.IsChecked = false;
                    if (checkboxMonday.IsChecked && checkboxTuesday.IsChecked && checkboxWednesday.IsChecked && checkboxThursday.IsChecked && checkboxFriday.IsChecked && checkboxSaturday.IsChecked && checkboxSunday.IsChecked)
                    {
                        checkboxSunday.IsChecked = false;
                        checkboxMonday.IsChecked = false;
                        checkboxTuesday.IsChecked = false;
                        checkboxWednesday.IsChecked = false;
                        checkboxThursday.IsChecked = false;
                        checkboxFriday.IsChecked = false;
                        checkboxSaturday.IsChecked = false;
                    }
                }

            }
            catch
            {

            }
        }
        /// <summary>
        /// Unticking Monday always unticks Daily. Ticking it ticks Daily only when it completes all
        /// seven days, for example when the other six were already ticked.
        /// </summary>
        void checkboxMonday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkboxMonday.IsChecked)
                {
                    if (checkboxMonday.IsChecked && checkboxTuesday.IsChecked && checkboxWednesday.IsChecked && checkboxThursday.IsChecked && checkboxFriday.IsChecked && checkboxSaturday.IsChecked && checkboxSunday.IsChecked)
                    {
                        Daily.IsChecked = true;
                    }
                }
                else
                {
                    Daily.IsChecked = false;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Applies the same rule as the Monday handler, for Tuesday.
        /// </summary>
        void checkboxTuesday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkboxTuesday.IsChecked)
                {
                    if (checkboxMonday.IsChecked && checkboxTuesday.IsChecked && checkboxWednesday.IsChecked && checkboxThursday.IsChecked && checkboxFriday.IsChecked && checkboxSaturday.IsChecked && checkboxSunday.IsChecked)
                    {
                        Daily.IsChecked = true;
                    }
                }
                else
                {
                    Daily.IsChecked = false;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Applies the same rule as the Monday handler, for Wednesday.
        /// </summary>
        void checkboxWednesday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkboxWednesday.IsChecked)
                {
                    if (checkboxMonday.IsChecked && checkboxTuesday.IsChecked && checkboxWednesday.IsChecked && checkboxThursday.IsChecked && checkboxFriday.IsChecked && checkboxSaturday.IsChecked && checkboxSunday.IsChecked)
                    {
                        Daily.IsChecked = true;
                    }
                }
                else
                {
                    Daily.IsChecked = false;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Applies the same rule as the Monday handler, for Thursday.
        /// </summary>
        void checkboxThursday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkboxThursday.IsChecked)
                {
                    if (checkboxMonday.IsChecked && checkboxTuesday.IsChecked && checkboxWednesday.IsChecked && checkboxThursday.IsChecked && checkboxFriday.IsChecked && checkboxSaturday.IsChecked && checkboxSunday.IsChecked)
                    {
                        Daily.IsChecked = true;
                    }
                }
                else
                {
                    Daily.IsChecked = false;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Applies the same rule as the Monday handler, for Friday.
        /// </summary>
        void checkboxFriday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkboxFriday.IsChecked)
                {
                    if (checkboxMonday.IsChecked && checkboxTuesday.IsChecked && checkboxWednesday.IsChecked && checkboxThursday.IsChecked && checkboxFriday.IsChecked && checkboxSaturday.IsChecked && checkboxSunday.IsChecked)
                    {
                        Daily.IsChecked = true;
                    }
                }
                else
                {
                    Daily.IsChecked = false;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Copies the switch state into useCustomSound, which SendDailyNotification saves.
        /// </summary>
        void swithCustomSound_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                if (e.Value)
                    useCustomSound = true;
                else
                    useCustomSound = false;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Applies the same rule as the Monday handler, for Saturday.
        /// </summary>
        void checkboxSaturday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkboxSaturday.IsChecked)
                {
                    if (checkboxMonday.IsChecked && checkboxTuesday.IsChecked && checkboxWednesday.IsChecked && checkboxThursday.IsChecked && checkboxFriday.IsChecked && checkboxSaturday.IsChecked && checkboxSunday.IsChecked)
                    {
                        Daily.IsChecked = true;
                    }
                }
                else
                {
                    Daily.IsChecked = false;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Applies the same rule as the Monday handler, for Sunday.
        /// </summary>
        void checkboxSunday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkboxSunday.IsChecked)
                {
                    if (checkboxMonday.IsChecked && checkboxTuesday.IsChecked && checkboxWednesday.IsChecked && checkboxThursday.IsChecked && checkboxFriday.IsChecked && checkboxSaturday.IsChecked && checkboxSunday.IsChecked)
                    {
                        Daily.IsChecked = true;
                    }
                }
                else
                {
                    Daily.IsChecked = false;
                }
            }
            catch
            {

            }
        }
        void Weekday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
        }
        void Weekend_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
        }
        /// <summary>
        /// Clearing CheckOutMute first fires its handler, which sets IsMute to 0, and only then is
        /// IsMute set to 1. If these two steps were swapped, switching from out-mute to in-mute
        /// would leave IsMute at 0.
        /// </summary>
        void CheckInMute_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (CheckInMute.IsChecked)
                {
                    CheckOutMute.IsChecked = false;
                    IsMute = 1;
                }
                else
                    IsMute = 0;
            }
                      
            catch
            {

            }
        }
        /// <summary>
        /// Mirrors CheckInMute_CheckedChanged. CheckInMute is cleared before IsMute becomes 2, so
        /// the value its handler writes is overwritten.
        /// </summary>
        void CheckOutMute_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (CheckOutMute.IsChecked)
                {
                    CheckInMute.IsChecked = false;
                    IsMute = 2;
                }
                else
                    IsMute = 0;
            }

            catch
            {

            }
        }
        /// <summary>
        /// Edit is still false here unless the edit icon was tapped earlier, so this normally adds
        /// a new alarm.
        /// </summary>
        void SaveIcon_Tapped(object sender, EventArgs e)
        {
            try
            {
                SendDailyNotification();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Edit must be set before the call so SendDailyNotification takes the update path; the
        /// layout is disabled for the duration of that synchronous call.
        /// </summary>
        void EditIcon_Tapped(object sender, EventArgs e)
        {
            try
            {
                MainStackLayout.IsEnabled = false;
                Edit = true;
                SendDailyNotification();
                MainStackLayout.IsEnabled = true;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Builds an AlarmModel from the page state and passes it to UpdateAlarm when Edit is set,
        /// or to OnSaveClicked otherwise. Any exception is swallowed after the loader is hidden and
        /// the icons and layout are enabled again.
        /// </summary>
        void SendDailyNotification()
        {
            int alarm_type=0;
            try
            {
                //Alarm type set

                if (Daily.IsChecked)
                {
                    sunon = true;
                    monon = true;
                    tueon = true;
                    wedon = true;
                    thuon = true;
                    frion = true;
                    saton = true;
                    alarm_type = 0;
                }
                else
                
                {
                    sunon = checkboxSunday.IsChecked;
                    monon = checkboxMonday.IsChecked;
                    tueon = checkboxTuesday.IsChecked;
                    wedon = checkboxWednesday.IsChecked;
                    thuon = checkboxThursday.IsChecked;
                    frion = checkboxFriday.IsChecked;
                    saton = checkboxSaturday.IsChecked;
                    alarm_type = 3;
                }
                //store Time in string
                string conver_time;
                // Today's date plus the picker time, formatted as 12-hour time in the current
                // culture; for example 19:05 becomes "07:05 PM" under en-US. A cleared picker
                // throws on Value, and the catch below handles it.
                conver_time = DateTime.Now.Date.Add(NotifyTimePicker.Time.Value).ToString("hh:mm tt");
                //Edit
                if (Edit == true)
                {
                    // Keeps the loaded alarm's alarmidval and NotificationId so the update refers
                    // to the same stored alarm; every other field comes from the current controls.
                    AlarmModel ed=new AlarmModel()
                    {
                        alarmidval = current_processing_request.alarmidval,
                        notifytime = conver_time,
                        alarmtype = alarm_type,
                        ison = isOn,
                        useCustomSound = useCustomSound,
                        Monday = monon,
                        Tueday = tueon,
                        Wednesday = wedon,
                        Thursday = thuon,
                        Friday = frion,
                        Saturday = saton,
                        Sunday = sunon,
                        NotificationId = current_processing_request.NotificationId,
                        ismute = IsMute
                    };
                    UpdateAlarm(ed);
                }

                //Add New
                else
                {
                    // The stored alarms are a JSON list of AlarmModel kept under the
                    // "NotificationList" preference key; a missing key yields null.
                    string notification_json = Preferences.Get("NotificationList", null);
                    List<AlarmModel> notification_records = notification_json == null ? null : JsonConvert.DeserializeObject<List<AlarmModel>>(notification_json);
                    // With no stored list the id starts at 101. Otherwise it is one above the highest
                    // stored id, never below 101.
                    if (notification_records == null)
                        notificationId = 101;
                    else
                    {
                        // The count starts from the field's value of 100. Stored ids 101 and 105
                        // give maxId 105 and a new id of 106, while an empty stored list gives
                        // 101.
                        int maxId = notificationId;
                        foreach (AlarmModel record in notification_records)
                            maxId = Math.Max(maxId, record.NotificationId);
                        notificationId = maxId + 1;
                    }
                    // A new alarm carries alarmid 0 and the NotificationId computed above.
                    AlarmModel test = new AlarmModel()
                    {
                        alarmid = 0,
                        notifytime = conver_time,
                        alarmtype = alarm_type,
                        ison = isOn,
                        useCustomSound = useCustomSound,
                        Monday = monon,
                        Tueday = tueon,
                        Wednesday = wedon,
                        Thursday = thuon,
                        Friday = frion,
                        Saturday = saton,
                        Sunday = sunon,
                        NotificationId = notificationId,
                        ismute = IsMute
                    };
                    OnSaveClicked(test);
                }
            }
            catch (Exception)
            {
                // Undoes the busy state so the page stays usable after a failure.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                saveIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                MainStackLayout.IsEnabled = true;
            }
        }
    }
}
