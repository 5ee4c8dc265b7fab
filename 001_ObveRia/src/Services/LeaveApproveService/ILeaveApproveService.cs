/*
 * Service contract for LeaveRequest items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.LeaveApproveService
{
    public interface ILeaveApproveService : IBaseService<LeaveRequest> { }
}
