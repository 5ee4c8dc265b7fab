/*
 * Service contract for DailyAttendanceSupervisor items, the same type that
 * IDailyAttendanceSupervisorService uses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.DailyAttendanceListSupervisorService
{
    public interface IDailyAttendanceListSupervisorService : IBaseService<DailyAttendanceSupervisor> { }
}
