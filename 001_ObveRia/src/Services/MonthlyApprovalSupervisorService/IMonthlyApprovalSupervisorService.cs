/*
 * Service contract for SupervisorDashboard items, adding no members to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.MonthlyApprovalSupervisorService
{
    public interface IMonthlyApprovalSupervisorService : IBaseService<SupervisorDashboard> { }
}
