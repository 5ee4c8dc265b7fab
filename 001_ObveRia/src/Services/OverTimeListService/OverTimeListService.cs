using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.OverTimeListService.OverTimeListService))]
namespace ObveRia.Services.OverTimeListService
{
    /// <summary>
    /// Defines the <see cref="OverTimeListService" />.
    /// </summary>
    public class OverTimeListService : ObveRia.Services.OverTimeList.IOverTimeListService
    {

        public Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Interface for calling the API
        /// </summary>
        /// <param name="ControllerName">Controller from where to find the action</param>
        /// <param name="ActionName">Action to obtain</param>
        /// <param name="PostDataObject">Json Object containing input for the function</param>
        /// <param name="AllowToken"> set true for API actions that require authentification token</param>
        /// <param name="Headers"> Container of additional headers Key - Value pair</param>
        /// <returns></returns>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the shared API; ControllerType is the first route part, ahead of the
            // controller and action names.
            return await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }


        /// <summary>
        /// Holds the most recent OverTimeList result and is replaced on every call, so one instance
        /// shared across callers sees the last response.
        /// </summary>
        List<OverTimeModel> OM = new List<OverTimeModel>();

        public Task<IEnumerable<OverTimeModel>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public async Task<IEnumerable<OverTimeModel>> OverTimeList()
        {
            Dictionary<string, string> Headers = new Dictionary<string, string>();
            // The empty headers dictionary and true for AllowToken go to the request together
            // with a null body.
            string responce = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "myattendance", "GetOTApprovedListForDetail", null, true, Headers);
            JObject Objout = new JObject();
            // A body that is not a JSON object makes Parse throw; the new JObject from the line
            // before is never used.
            Objout = JObject.Parse(responce);
            // The list is read from the "data" property; if it is absent, Objout["data"] is null
            // and ToString throws. If "data" is JSON null, the deserialized list can be null and
            // is returned as is.
            OM = JsonConvert.DeserializeObject<List<OverTimeModel>>(Objout["data"].ToString());
            return OM;
        }

        public Task<List<OverTimeModel>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
