/*
 * Service contract for AttendanceData items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.DashboardService
{
    public interface IDashboardService : IBaseService<AttendanceData> { }
}
