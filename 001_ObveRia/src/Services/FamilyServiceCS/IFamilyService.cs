/*
 * Service contract for FamilyModel: an async FamilyList read, plus save, edit and delete calls
 * that each return a string synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.FamilyServiceCS
{
    public interface IFamilyService : IBaseService<FamilyModel>
    {
        Task<IEnumerable<FamilyModel>> FamilyList();
        string SaveFamily(FamilyModel FM);
        string EditFamily(FamilyModel FM);
        string DeleteFamily(FamilyModel FM);
    }
}
