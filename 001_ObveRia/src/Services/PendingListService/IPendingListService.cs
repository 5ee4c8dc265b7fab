/*
 * Service contract for PendingListModel items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.PendingListService
{
    public interface IPendingListService : IBaseService<PendingListModel> { }
}
