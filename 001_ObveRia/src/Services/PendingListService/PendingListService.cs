/*
 * Loads attendance entries awaiting action from the shared API and turns them into
 * PendingListModel objects. PendingList posts with an empty header dictionary and the token flag
 * set, parses the JSON reply, and deserializes its "data" member. GetListShare is the generic
 * pass-through to the same shared-API helper, returning the raw response text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.PendingListService.PendingListService))]
namespace ObveRia.Services.PendingListService
{
    public class PendingListService : IPendingListService
    {
        public Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            throw new NotImplementedException();
        }

        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public Task<IEnumerable<PendingListModel>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Holds the list from the most recent PendingList call; each call replaces it rather than
        /// appending.
        /// </summary>
        private List<PendingListModel> PM = new List<PendingListModel>();
        public async Task<IEnumerable<PendingListModel>> PendingList()
        {
            Dictionary<string, string> _dictPost = new Dictionary<string, string>() { };
            // Uses a fixed "api"/"myattendance" route with no JSON body; the only inputs are the
            // route names and the empty header set.
            var response = await HttpGlobalFunction.HttpPostSharedApi("api", "myattendance", "GetAttendancePendingDetailList", null, true, _dictPost);
            JObject _raw = new JObject();
            // JObject.Parse throws if the response is not a JSON object, and that exception
            // propagates to the caller of PendingList.
            _raw = JObject.Parse(response);

            // Expects the reply to carry its items under "data". If that property is absent, the
            // indexer returns null and ToString throws before deserialization runs.
            PM = JsonConvert.DeserializeObject<List<PendingListModel>>(_raw["data"].ToString());
            return PM;
        }

        public Task<List<PendingListModel>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
