using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.DutyRosterService.DutyRosterService))]
namespace ObveRia.Services.DutyRosterService
{
    /// <summary>
    /// Service behind the duty roster. It holds no state, and the two working members only forward
    /// requests.
    /// </summary>
    public class DutyRosterService : IDutyRosterService
    {
        public DutyRosterService() { }

        /// <summary>
        /// It returns a duty roster from view. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetList>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the mobile API. A null body and null headers are passed on unchanged, and
            // the reply is returned as raw JSON.
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// It returns a duty roster.
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the shared API and returns the reply unparsed. Tokens are sent only when
            // AllowToken is true.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }





        /// <summary>
        /// IBaseService&lt;DutyRosterModel&gt; members that are not supported here. Each one throws
        /// NotImplementedException.
        /// </summary>
        public Task<IEnumerable<DutyRosterModel>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<DutyRosterModel>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
