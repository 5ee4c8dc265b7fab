using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.DutySwapService.DutySwapService))]
namespace ObveRia.Services.DutySwapService
{
    /// <summary>
    /// Service behind duty swap requests. It holds no state and only forwards raw requests.
    /// </summary>
    public class DutySwapService : IDutySwapService
    {
        public DutySwapService() { }

        /// <summary>
        /// It returns a duty from view. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetList>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the mobile API and returns the reply string as is. By default no token is
            // sent unless AllowToken is set.
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// It returns a duty swap from view. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken=false, Dictionary<string, string> Headers = null)
        {
            // Posts to the shared API. The caller chooses the controller type, controller and
            // action, and the JSON reply comes back unparsed.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }






        /// <summary>
        /// IBaseService&lt;DutySwap&gt; members that are not supported here. All three throw
        /// NotImplementedException.
        /// </summary>
        public Task<IEnumerable<DutySwap>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<DutySwap>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
