/*
 * Service contract for Announcement items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.AnnouncementServvice
{
    public interface IAnnouncementService : IBaseService<Announcement> { }
}
