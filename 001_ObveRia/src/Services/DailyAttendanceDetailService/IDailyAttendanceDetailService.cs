/*
 * Service contract for DailyAttendanceMap items; it is internal because it has no access modifier.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.DailyAttendanceDetailService
{
    interface IDailyAttendanceDetailService : IBaseService<DailyAttendanceMap> { }
}
