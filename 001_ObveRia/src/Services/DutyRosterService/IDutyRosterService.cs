/*
 * Service contract for DutyRosterModel items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.DutyRosterService
{
    public interface IDutyRosterService : IBaseService<DutyRosterModel> { }
}
