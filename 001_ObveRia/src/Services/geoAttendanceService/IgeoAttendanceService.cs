/*
 * Service contract for GpsLog items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.geoAttendanceService
{
    public interface IgeoAttendanceService : IBaseService<GpsLog> { }
}
