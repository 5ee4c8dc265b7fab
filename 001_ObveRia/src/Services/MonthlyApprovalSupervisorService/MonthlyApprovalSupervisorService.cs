using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.MonthlyApprovalSupervisorService.MonthlyApprovalSupervisorService))]
namespace ObveRia.Services.MonthlyApprovalSupervisorService
{
    /// <summary>
    /// Defines the <see cref="MonthlyApprovalSupervisorService" />.
    /// </summary>
    public class MonthlyApprovalSupervisorService : IMonthlyApprovalSupervisorService
    {
        /// <summary>
        /// Interface for calling the API
        /// </summary>
        /// <param name="ControllerName">Controller from where to find the action</param>
        /// <param name="ActionName">Action to obtain</param>
        /// <param name="PostDataObject">Json Object containing input for the function</param>
        /// <param name="AllowToken"> set true for API actions that require authentification token</param>
        /// <param name="Headers"> Container of additional headers Key - Value pair</param>
        /// <returns></returns>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Thin pass-through to the mobile API helper; the raw response string is returned for
            // the caller to parse.
            return await ObveRia.Util.HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// Routes through the shared API with ControllerType as the leading route segment.
        /// </summary>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// Throws NotImplementedException on every call, so dashboard data comes only from the
        /// string-returning methods above.
        /// </summary>
        public Task<IEnumerable<SupervisorDashboard>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }


        public Task<List<SupervisorDashboard>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }
        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
