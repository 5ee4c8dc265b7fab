/*
 * Handles visit-approval requests by forwarding them to the HTTP helpers and returning the raw
 * response string. It uses VisitModel as its item type, like the visit service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.VisitApproveService.VisitApproveService))]
namespace ObveRia.Services.VisitApproveService
{
    /// <summary>
    /// The class is internal, so code outside this assembly reaches it only through
    /// IVisitApproveService resolved from the DependencyService.
    /// </summary>
    internal class VisitApproveService : IVisitApproveService
    {
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // ControllerType leads the route for the shared API; body, token flag and headers pass
            // through unchanged.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public Task<IEnumerable<VisitModel>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<VisitModel>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
