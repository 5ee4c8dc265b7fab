/*
 * Service contract for DailyAttendanceSupervisor items, the same type that
 * IDailyAttendanceListSupervisorService uses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.DailyAttendanceSupervisorService
{
    public interface IDailyAttendanceSupervisorService : IBaseService<DailyAttendanceSupervisor> { }
}
