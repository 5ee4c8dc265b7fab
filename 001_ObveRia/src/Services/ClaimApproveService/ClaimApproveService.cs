using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.ClaimApproveService.ClaimApproveService))]
namespace ObveRia.Services.ClaimApproveService
{
    /// <summary>
    /// Internal service behind claim approvals. It holds no state and forwards raw requests to
    /// either API.
    /// </summary>
    class ClaimApproveService : IClaimApproveService
    {
        public ClaimApproveService() { }

        /// <summary>
        /// It returns a claim approve from view. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetList>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the mobile API. The reply string is returned unparsed, and a token is sent
            // only if AllowToken is true.
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// It returns a claim approve from view. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the shared API, addressed by controller type, controller and action. The
            // JSON reply is returned untouched.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }




        /// <summary>
        /// IBaseService&lt;ClaimRequest&gt; members that are not supported here. All three throw
        /// NotImplementedException.
        /// </summary>
        public Task<IEnumerable<ClaimRequest>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<ClaimRequest>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
