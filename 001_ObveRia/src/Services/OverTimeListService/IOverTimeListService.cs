/*
 * Service contract for OverTimeModel items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.OverTimeList
{
    public interface IOverTimeListService : IBaseService<OverTimeModel> { }
}
