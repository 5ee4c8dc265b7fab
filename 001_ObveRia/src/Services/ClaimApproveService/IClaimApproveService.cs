/*
 * Service contract for ClaimRequest items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.ClaimApproveService
{
    public interface IClaimApproveService : IBaseService<ClaimRequest> { }
}
