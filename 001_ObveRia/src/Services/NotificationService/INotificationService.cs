/*
 * Service contract for Notifications items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.NotificationService
{
    public interface INotificationService : IBaseService<Notifications> { }
}
