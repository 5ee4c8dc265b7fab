/*
 * Notifications are addressed by an int ID: SendNotification takes one together with its
 * AlarmModel, and Cancel and StopRepeating take that same ID.
 */
using ObveRia.Models.Local;

namespace ObveRia.Services.LocalNotificationService
{
    /// <summary>
    /// Platform alarm notifications, reached through DependencyService.
    /// </summary>
    public interface ILocalNotificationService
    {
        void SendNotification(AlarmModel alarm, int notiID);
        void DeleteNotification();
        void SaveAlarmIntentGlobal();
        void Cancel(int notiID);
        void StopRepeating(int notiID);
    }
}
