/*
 * Service contract for PeopleDirectory items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.PeopleDirectoryService
{
    public interface IPeopleDirectoryService : IBaseService<PeopleDirectory> { }
}
