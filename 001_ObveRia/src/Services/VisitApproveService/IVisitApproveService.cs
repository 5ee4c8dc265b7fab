/*
 * Service contract for VisitModel items, the type that IVisitService also uses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.VisitApproveService
{
    public interface IVisitApproveService : IBaseService<VisitModel> { }
}
