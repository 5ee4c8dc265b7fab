/*
 * Handles deleting, editing and saving reminders on AlarmPage. Each path clears local
 * notifications where needed, changes the alarm in the local database through App.DatabaseManager,
 * refreshes the list with UpdateEventAndNotificationLIst, and then pops the page off the Shell
 * navigation stack. The methods share the partial class's current_processing_request,
 * notificationManager, resmgr, ci and message fields, so current_processing_request must be set
 * before delete or edit runs.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.PopupPages;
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
        /// <summary>
        /// Asks for confirmation first. On "No", or when the current alarm's alarmidval is 0,
        /// nothing is cancelled, deleted or popped.
        /// </summary>
        async void DeleteIcon_Tapped(object sender, EventArgs e)
        {
            bool answer = await App.Current.MainPage.DisplayAlert("", "Do you want to delete this Reminder?", "Yes", "No");
            if (answer)
            {
                if (current_processing_request.alarmidval != 0)
                {
                    // Cancels the pending notification, then stops repeats under the base id and
                    // six more ids in steps of 7; for a NotificationId of 100 that is 100, 107,
                    // 114, 121, 128, 135 and 142.
                    notificationManager.Cancel(current_processing_request.NotificationId);
                    notificationManager.StopRepeating(current_processing_request.NotificationId);
                    notificationManager.StopRepeating(current_processing_request.NotificationId + 7);
                    notificationManager.StopRepeating(current_processing_request.NotificationId + 14);
                    notificationManager.StopRepeating(current_processing_request.NotificationId + 21);
                    notificationManager.StopRepeating(current_processing_request.NotificationId + 28);
                    notificationManager.StopRepeating(current_processing_request.NotificationId + 35);
                    notificationManager.StopRepeating(current_processing_request.NotificationId + 42);
                    App.DatabaseManager.DeleteAlarm(current_processing_request.alarmidval);
                    UpdateEventAndNotificationLIst();
                    await ((NavigableElement)Shell.Current).Navigation.PopAsync();
                }
            }
        }
        /// <summary>
        /// Disables the save and delete icons and the form while it runs, so they cannot be used
        /// again mid-edit. Only a failure re-enables them, because success leaves the page.
        /// </summary>
        async void EditAlarm(AlarmModel editItem)
        {
            try
            {
                saveIcon.IsEnabled = false;
                deleteIcon.IsEnabled = false;
                MainStackLayout.IsEnabled = false;
                // resmgr is used through dynamic, so GetString is bound at run time; a binding
                // failure throws into the catch below like any other exception.
                message = ((dynamic)resmgr).GetString("GorButEditMessage",(System.Globalization.CultureInfo)ci);
                titleMessage = ((dynamic)resmgr).GetString("GorButTitleMessage",(System.Globalization.CultureInfo)ci);
                loadingMessage = ((dynamic)resmgr).GetString("GorButLoadingMessage",(System.Globalization.CultureInfo)ci);
                searchingMessage = ((dynamic)resmgr).GetString("SearchingMessage",(System.Globalization.CultureInfo)ci);
                FileHelper fileHelper = new FileHelper();
                List<AlarmModel> alarms = await App.DatabaseManager.LoadAllAlarms();
                // Clears the scheduled notifications of every stored alarm, not just the edited
                // one, using the same id pattern as delete.
                foreach (AlarmModel items in alarms)
                {
                    //Cancel Scheduled Notification
                    notificationManager.Cancel(items.NotificationId);
                    notificationManager.StopRepeating(items.NotificationId);
                    notificationManager.StopRepeating(items.NotificationId + 7);
                    notificationManager.StopRepeating(items.NotificationId + 14);
                    notificationManager.StopRepeating(items.NotificationId + 21);
                    notificationManager.StopRepeating(items.NotificationId + 28);
                    notificationManager.StopRepeating(items.NotificationId + 35);
                    notificationManager.StopRepeating(items.NotificationId + 42);
                }
                // The current alarm's row is deleted by its alarmidval before editItem is written
                // with UpdateAlarm.
                App.DatabaseManager.DeleteAlarm(current_processing_request.alarmidval);
   
                App.DatabaseManager.UpdateAlarm(editItem);
                UpdateEventAndNotificationLIst();
                await ((NavigableElement)Shell.Current).Navigation.PopAsync();
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                // On any exception the loading dialog is hidden and the controls are enabled again
                // so the user can retry; the exception itself is dropped.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                saveIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                MainStackLayout.IsEnabled = true;
            }

        }
        /// <summary>
        /// Disables the form, loads the localized add messages, stores Item with SaveAllAlarm and
        /// refreshes the list before popping the page.
        /// </summary>
        async void SaveAlarm(AlarmModel Item)
        {
            try
            {
                MainStackLayout.IsEnabled = false;
                message =((dynamic)resmgr).GetString("GorButAddMessage",(System.Globalization.CultureInfo)ci);
                titleMessage = ((dynamic)resmgr).GetString("GorButTitleMessage",(System.Globalization.CultureInfo)ci);
                loadingMessage = ((dynamic)resmgr).GetString("GorButLoadingMessage",(System.Globalization.CultureInfo)ci);
                searchingMessage = ((dynamic)resmgr).GetString("SearchingMessage",(System.Globalization.CultureInfo)ci);

                DateTime conver_time;
                conver_time = DateTime.Now.Date.Add(NotifyTimePicker.Time.Value);
                await App.DatabaseManager.SaveAllAlarm(Item);
                UpdateEventAndNotificationLIst();
                await ((NavigableElement)Shell.Current).Navigation.PopAsync();
            }
            catch
            {
                // A failure re-enables the icons and the form so the user can try again.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                saveIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                MainStackLayout.IsEnabled = true;
            }
        }
    }
}
