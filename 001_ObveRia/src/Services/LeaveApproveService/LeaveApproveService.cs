using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.LeaveApproveService.LeaveApproveService))]
namespace ObveRia.Services.LeaveApproveService
{
    /// <summary>
    /// Service behind the leave approval screens. It holds no state, so one instance can serve
    /// every call.
    /// </summary>
    public class LeaveApproveService : ILeaveApproveService
    {
        public LeaveApproveService() { }

        /// <summary>
        /// It returns a leave approve from view. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetList>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject, bool AllowToken, Dictionary<string, string> Headers)
        {
            // Sends the request to the mobile API. The reply string is handed back unparsed, so
            // callers must read the JSON themselves.
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// It returns a leave approve from view. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Sends the request to the shared API, addressed by controller type, controller and
            // action. The reply is returned as raw JSON text.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// Members from IBaseService that this service does not support. Each one throws
        /// NotImplementedException, so callers must use GetList or GetListShare.
        /// </summary>
        public Task<IEnumerable<LeaveRequest>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<LeaveRequest>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<LeaveRequest>> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Explicit implementation for IBaseService&lt;LeaveRequest&gt;, whose PostTaskAsync
        /// returns a string. It is reached only through that interface type, and it also throws.
        /// </summary>
        Task<string> IBaseService<LeaveRequest>.PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
