/*
 * Service contract for VisitModel items, the type that IVisitApproveService also uses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.Visit
{
    public interface IVisitService : IBaseService<VisitModel> { }
}
