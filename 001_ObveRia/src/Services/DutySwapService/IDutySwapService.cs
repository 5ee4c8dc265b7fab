/*
 * Service contract for DutySwap items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.DutySwapService
{
    public interface IDutySwapService : IBaseService<DutySwap> { }
}
