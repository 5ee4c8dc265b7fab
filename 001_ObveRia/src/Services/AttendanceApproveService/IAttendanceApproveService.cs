/*
 * Service contract for AttendanceRequest items, adding no members to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.AttendanceApproveService
{
    public interface IAttendanceApproveService : IBaseService<AttendanceRequest> { }
}
