/*
 * Service contract for OvertimeRequest items, the type that IOvertimeApproveService also uses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.OvertimeRequests
{
    public interface IOvertimeRequestService : IBaseService<OvertimeRequest> { }
}
