/*
 * Shows the user's reminder list from the shared API's Alarm/GetAlarmList call, pages in more
 * items as the list scrolls, and keeps the saved "NotificationList" preference and the scheduled
 * notifications in step with it. Each time the page appears, LoadAlarmList fetches page 1,
 * replaces the static GLOBAL_ALARM_LIST and lstOriginalList, saves the list and reschedules
 * notifications through the platform ILocalNotificationService. Pull-to-refresh repeats the fetch
 * with the standard page size but only updates the view and the two lists. Scrolling to the last
 * item fetches the next page, appends only reminders whose alarmid is new, and rewrites the saved
 * preference. CurrentPageNumber and the two lists are the state these handlers share.
 */
using CrossFAB.Controls;
using ObveRia.Models.Local;
using ObveRia.Services.LocalNotificationService;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LocalNotification;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Alarm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmListPage : ContentPage
    {
        JObject alarm_req_json;
        /// <summary>
        /// Static, so it is shared by every instance of this page and outlives it. The fetch paths
        /// replace it and load-more appends to it. Its contents are what gets serialized to the
        /// "NotificationList" preference after load-more.
        /// </summary>
        public static List<AlarmModel> GLOBAL_ALARM_LIST = new List<AlarmModel>();
        public List<AlarmModel> ret_object = new List<AlarmModel>();
        public ListViewLoadOnDemandCollection _AlarmSource;
        ObservableCollection<AlarmModel> alarm_request;
        public DateTime toDay = System.DateTime.Today;
        /// <summary>
        /// Its last element is the item that triggers load-more in ListViewAlarm_ItemAppearing.
        /// Only the initial load and refresh assign it.
        /// </summary>
        List<AlarmModel> lstOriginalList = new List<AlarmModel>();
        private bool IsLoading = false;
        /// <summary>
        /// Page index sent to the API. The initial load and refresh reset it to 1, and each
        /// load-more trigger raises it by one.
        /// </summary>
        int CurrentPageNumber = 1;
        JObject alarm_req_jsonnew;

        /// <summary>
        /// Platform implementation resolved in the constructor. Every scheduling and deleting call
        /// in SendNotification and LoadAlarmList goes through it.
        /// </summary>
        ILocalNotificationService notificationManager;

        public AlarmListPage()
        {
            InitializeComponent();
            // Floating add button. Tapping it opens AlarmPage with no model, unlike a list tap,
            // which passes the tapped item.
            FloatingMenu FM = new FloatingMenu()
            {
                Margin = new Thickness(0, 0, 10, 10),
                BGColor = Color.FromHex("#1358FB"),
                CloseIcon = "add_new_rounted_blue.png",
                HeightRequest = 50,
                OpenIcon = "add_new_rounted_blue.png",
                WidthRequest = 50,
            };

            FM.ExtraCommand = new Command(async () =>
            {
                FM.rotatebacktonormal();
                await Navigation.PushAsync(new AlarmPage(null, null));
            });
            // Proportional position (1,1) with automatic size places the button in the
            // bottom-right corner of the absolute layout, inset by its margin.
            AbsoluteLayout.SetLayoutFlags(FM, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(FM, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            alarm_list.Children.Add(FM);
            notificationManager = DependencyService.Get<ILocalNotificationService>();
        }
        private async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The icon is disabled while navigating so repeated taps cannot start a second
                // navigation. The catch re-enables it if GoToAsync throws.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch
            {
                personImg.IsEnabled = true;
            }
        }

        private async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                // Same guard as the person icon: it is disabled during navigation and re-enabled
                // whether or not GoToAsync succeeds.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch
            {
                notiImg.IsEnabled = true;
            }
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                base.OnAppearing();
                // Runs on every appearance, so returning from AlarmPage reloads page 1 and
                // reschedules all notifications.
                LoadAlarmList();
            }
            catch
            {

            }
        }
        private void LoadAlarmList()
        {
            // Strings are looked up for the culture from CrossMultilingual, so the empty-list
            // message follows the app's chosen language.
            ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(ObveRia.Helpers.TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            alarm_request = new ObservableCollection<AlarmModel>();
            alarm_req_json = new JObject();
            CurrentPageNumber = 1;
            // The whole load runs on the main thread because it sets list, layout and label
            // properties around the awaited request.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // This shows the refresh indicator during the initial load. It is ended
                    // below, also if an exception is thrown.
                    alarmlistView.BeginRefresh();
                    alarm_list.IsEnabled = false;
                    var body = new JObject();
                    body.Add("pageNumber", CurrentPageNumber);
                    // The first load asks for up to 1000 items in one page, so that every reminder
                    // is stored and scheduled below. Refresh and load-more use
                    // HttpGlobalFunction._PAGE_SIZE instead, so load-more can return reminders
                    // already shown; those are not appended again.
                    body.Add("pageSize", 1000);
                    var header = new Dictionary<string, string>();
                    header.Add("currentMenu", "Alarm");
                    var json_string = await HttpGlobalFunction.HttpPostSharedApi("api", "Alarm", "GetAlarmList", body, true, header);
                    // HttpPostSharedApi reports failure as the string "false". In that case the
                    // view, the lists and the saved preference keep their previous values, and
                    // only the refresh indicator is ended.
                    if(json_string != "false")
                    {
                        alarm_req_json = JObject.Parse(json_string);
                        List<AlarmModel> lstresult = JsonConvert.DeserializeObject<List<AlarmModel>>(alarm_req_json["data"].ToString());
                        // lstOriginalList and GLOBAL_ALARM_LIST become the same list instance. A
                        // later AddRange on GLOBAL_ALARM_LIST therefore also extends
                        // lstOriginalList and moves the load-more trigger to the newly appended
                        // last item.
                        lstOriginalList = lstresult;
                        GLOBAL_ALARM_LIST = lstresult;
                        if (lstresult.Count() > 0)
                        {
                            Nodataicon.IsVisible = false;
                            alarmlistView.ItemsSource = lstresult;
                            // Serialized copy of the full list. It is cleared to an empty string
                            // only on a successful empty response, not when the request fails.
                            Preferences.Set("NotificationList", JsonConvert.SerializeObject(lstresult));
                            SendNotification(lstresult);
                        }
                        else
                        {
                            Preferences.Set("NotificationList", "");
                            notificationManager.DeleteNotification();
                            alarmlistView.ItemsSource = null;
                            Nodataicon.IsVisible = true;
                            NodataLabel.Text = resmgr.GetString("You have no reminder", ci);
                        }
                    }
                    alarmlistView.EndRefresh();
                    alarm_list.IsEnabled = true;
                }
                catch
                {
                    alarmlistView.EndRefresh();
                    alarm_list.IsEnabled = true;
                }
            });
        }

        /// <summary>
        /// Replaces the scheduled notifications with one per reminder in the given list. On Android
        /// each call gets a delay 100 larger than the one before (100, 200, 300 for three
        /// reminders), and SaveAlarmIntentGlobal runs after the loop. On other platforms every
        /// reminder is sent with delay 0. An exception stops the loop and is swallowed, so
        /// reminders sent before it stay scheduled.
        /// </summary>
        private void SendNotification(List<AlarmModel> ret_object)
        {
            try
            {
                int delaysecond = 0;
                if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                {
                    notificationManager.DeleteNotification();

                    foreach (AlarmModel alarm in ret_object)
                    {
                        delaysecond += 100;
                        notificationManager.SendNotification(alarm, delaysecond);
                    }

                    notificationManager.SaveAlarmIntentGlobal();
                }
                else
                {
                    notificationManager.DeleteNotification();
                    foreach (AlarmModel alarm in ret_object)
                    {
                        notificationManager.SendNotification(alarm, delaysecond);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Schedules notifications directly through Plugin.LocalNotification rather than the
        /// service. It saves the list and cancels all pending notifications. Then, for each
        /// reminder whose ison is true, it builds a request that repeats every day from
        /// GetNotifyDateTime of its notifytime, using the icon and channel set below on Android.
        /// </summary>
        private void ReNewNotificationOLD(List<AlarmModel> ret_object)
        {
            try
            {
                int NotificationId = 0;
                Preferences.Set("NotificationList", JsonConvert.SerializeObject(ret_object));
                NotificationCenter.Current.CancelAll();
                foreach (AlarmModel alarm in ret_object)
                {
                    string title = "ObveRia Cloud Reminder";
                    string description = "Hello " + App.strLoginUsername + ", Don't Forget to do check in/out before your shift assigned time.";
                    string seriliz = JsonConvert.SerializeObject(alarm);
                    if(alarm.ison)
                    {
                        NotificationRequest nr = new NotificationRequest()
                        {
                            BadgeNumber = 1,
                            NotificationId = alarm.NotificationId,
                            Title = title,
                            Description = description,
                            NotifyTime = GetNotifyDateTime(Convert.ToDateTime(alarm.notifytime)),
                            ReturningData = seriliz,
                            NotifyRepeatInterval = new TimeSpan(1, 0, 0, 0, 0),
                            Repeats = NotificationRepeat.TimeInterval,
                            Android =
                            {
                                IconName = "Noti_Icon.png",
                                ChannelId = "obveria_customsoundnoti_channel"
                            }
                        };
                        // For ismute 1 the first time moves one day later when the saved last
                        // check-in date equals its date. For ismute 2 it moves when the saved last
                        // check-out date is on or after its date. Example: notify at 08:00 on day
                        // D with last check-out on day D gives 08:00 on day D+1.
                        if (alarm.ismute == 1)
                        {
                            string strlastcheckin = Preferences.Get("LastCheckInDate", "");
                            if (!string.IsNullOrEmpty(strlastcheckin))
                            {
                                DateTime pdtlastcheckin = nr.NotifyTime.Value;
                                if (System.DateTime.Parse(strlastcheckin).Date == pdtlastcheckin.Date)
                                {
                                    nr.NotifyTime = pdtlastcheckin.AddDays(1);
                                }
                            }
                        }
                        else if (alarm.ismute == 2)
                        {
                            string strlastcheckout = Preferences.Get("LastCheckOutDate", "");
                            if (!string.IsNullOrEmpty(strlastcheckout))
                            {
                                DateTime pdtlastcheckout = nr.NotifyTime.Value;
                                if (System.DateTime.Parse(strlastcheckout).Date >= pdtlastcheckout.Date)
                                {
                                    nr.NotifyTime = pdtlastcheckout.AddDays(1);
                                }
                            }
                        }
                        NotificationCenter.Current.Show(nr);
                        // On iOS a second, non-repeating copy is shown with IDs 1, 2, 3 and so on
                        // from a local counter. nr is reused, so the repeating request has already
                        // been shown before it is changed.
                        if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                        {
                            nr.Repeats = NotificationRepeat.No;
                            nr.NotificationId = ++NotificationId;
                            NotificationCenter.Current.Show(nr);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves a time that is not in the future forward by exactly one day: 08:00 today, with the
        /// clock at 09:00, gives 08:00 tomorrow. Only one day is added, so a time two days past
        /// still comes back in the past.
        /// </summary>
        private DateTime GetNotifyDateTime(DateTime notifyTime)
        {
            DateTime _notifyTime = notifyTime;
            if (_notifyTime <= DateTime.Now)
            {
                _notifyTime = _notifyTime.AddDays(1);
            }
            return _notifyTime;
        }

        void ListViewAlarm_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsLoading = false;
                AlarmModel itemmodel = (AlarmModel)e.Item;
                // Comparison is by reference, so the trigger fires only for the exact object held
                // as the last element of lstOriginalList.
                AlarmModel lastitem = lstOriginalList.LastOrDefault();
                try
                {
                    if (itemmodel == lastitem)
                    {
                        if (IsLoading == false)
                        {
                            CurrentPageNumber = CurrentPageNumber + 1;
                            var body = new JObject();
                            body.Add("pageNumber", CurrentPageNumber);
                            body.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                            var header = new Dictionary<string, string>();
                            header.Add("currentMenu", "Alarm");
                            var json_string = await HttpGlobalFunction.HttpPostSharedApi("api", "Alarm", "GetAlarmList", body, true, header);
                            if (json_string != "false")
                            {
                                alarm_req_jsonnew = JObject.Parse(json_string);
                                List<AlarmModel> lstresult = JsonConvert.DeserializeObject<List<AlarmModel>>(alarm_req_jsonnew["data"].ToString());
                                // Drops reminders already held, matched by alarmid. Example: if
                                // GLOBAL_ALARM_LIST holds alarmid 1 to 20 and the page returns 11
                                // to 20, the result is empty and neither the view nor the
                                // preference changes.
                                lstresult = lstresult.Where(a => !GLOBAL_ALARM_LIST.Any(g => g.alarmid == a.alarmid)).ToList();
                                if (lstresult.Count > 0)
                                {
                                    GLOBAL_ALARM_LIST.AddRange(lstresult);
                                    // A new ObservableCollection copy of the combined list becomes
                                    // the ItemsSource, so the view shows the earlier and the
                                    // appended reminders in order.
                                    ObservableCollection<AlarmModel> lstdefaultnew = new ObservableCollection<AlarmModel>(GLOBAL_ALARM_LIST);
                                    alarmlistView.ItemsSource = lstdefaultnew;
                                    // Only the saved preference is updated here. The appended
                                    // reminders are not passed to SendNotification.
                                    ReNewNotification(lstresult);
                                }
                            }
                            IsLoading = true;
                        }
                    }
                }
                catch
                {
                }
            });
        }

        private void ReNewNotification(List<AlarmModel> ret_object)
        {
            try
            {
                // Writes the entire GLOBAL_ALARM_LIST so the saved copy matches the combined list
                // now shown. Serialization errors are ignored.
                Preferences.Set("NotificationList", JsonConvert.SerializeObject(GLOBAL_ALARM_LIST));
            }
            catch
            {

            }
        }

        private async void AlarmListItemTabbed(object sender, ItemTappedEventArgs e)
        {
            // The page is disabled while AlarmPage is pushed and enabled again when PushAsync
            // completes, so a second tap cannot open another page in the meantime.
            alarm_list.IsEnabled = false;
            AlarmModel model = (AlarmModel)e.Item;
            if (model != null)
            {
                await Navigation.PushAsync(new AlarmPage(model, null));
            }
            alarm_list.IsEnabled = true;
        }

        /// <summary>
        /// Pull-to-refresh reloads page 1 with _PAGE_SIZE and replaces both lists and the view.
        /// Unlike LoadAlarmList, it does not touch the "NotificationList" preference or the
        /// scheduled notifications, even when the result is empty.
        /// </summary>
        private async void ListView_Refreshing(object sender, EventArgs e)
        {
            ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(ObveRia.Helpers.TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            alarm_request = new ObservableCollection<AlarmModel>();
            alarm_req_json = new JObject();
            CurrentPageNumber = 1;
            try
            {
                alarm_list.IsEnabled = false;
                var body = new JObject();
                body.Add("pageNumber", CurrentPageNumber);
                body.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                var header = new Dictionary<string, string>();
                header.Add("currentMenu", "Alarm");
                var json_string = await HttpGlobalFunction.HttpPostSharedApi("api", "Alarm", "GetAlarmList", body, true, header);
                // On the "false" failure result the current list stays in place and only the
                // indicator and page state are restored.
                if (json_string != "false")
                {
                    alarm_req_json = JObject.Parse(json_string);
                    List<AlarmModel> lstresult = JsonConvert.DeserializeObject<List<AlarmModel>>(alarm_req_json["data"].ToString());
                    lstOriginalList = lstresult;
                    GLOBAL_ALARM_LIST = lstresult;
                    if (lstresult.Count() > 0)
                    {
                        Nodataicon.IsVisible = false;
                        alarmlistView.ItemsSource = lstresult; 
                    }
                    else
                    {
                        alarmlistView.ItemsSource = null;
                        Nodataicon.IsVisible = true;
                        NodataLabel.Text = resmgr.GetString("You have no reminder", ci);
                    }
                }
                alarmlistView.EndRefresh();
                alarm_list.IsEnabled = true;
            }
            catch
            {
                // The refresh indicator is ended and alarm_list re-enabled on failure too.
                alarmlistView.EndRefresh();
                alarm_list.IsEnabled = true;
            }
        }
    }
}
