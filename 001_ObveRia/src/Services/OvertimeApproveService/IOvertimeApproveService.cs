/*
 * Service contract for OvertimeRequest that adds GetListShareOut, which takes the same parameters
 * as IBaseService's GetListShare and also returns a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using Newtonsoft.Json.Linq;

namespace ObveRia.Services.OvertimeApproveService
{
    public interface IOvertimeApproveService : IBaseService<OvertimeRequest>
    {
        Task<string> GetListShareOut(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null);
    }
}
