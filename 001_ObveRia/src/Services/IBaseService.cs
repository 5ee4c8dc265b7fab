using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ObveRia.Services
{
    /// <summary>
    /// The calls every service class offers: GetList posts to the mobile API, GetListShare to the
    /// shared API under a route; the T members are the service's own.
    /// </summary>
    public interface IBaseService<T>
    {
        Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null);
        Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null);
        Task<IEnumerable<T>> GetTaskAsync();
        Task<List<T>> PostStringAsync(dynamic obj);
        Task<string> PostTaskAsync(dynamic obj);
    }
}
