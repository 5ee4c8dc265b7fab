/*
 * Forwards people-directory requests to the HTTP helpers and returns the raw response text for the
 * caller to parse. GetList targets the mobile API, while GetListShare targets the shared API. It
 * is registered with the DependencyService and resolved through IPeopleDirectoryService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.PeopleDirectoryService.PeopleDirectoryService))]
namespace ObveRia.Services.PeopleDirectoryService
{
    public class PeopleDirectoryService : IPeopleDirectoryService
    {
        public PeopleDirectoryService()
        {
        }

        /// <summary>
        /// All arguments pass through unchanged, so the caller builds the JSON body and any
        /// headers.
        /// </summary>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// Same as GetList, but it also takes ControllerType; other callers in the app pass "api"
        /// for it.
        /// </summary>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }

		/// <summary>
		/// These members are implemented explicitly, so they are reachable only through an
		/// IBaseService&lt;PeopleDirectory&gt; reference, not through the class type.
		/// </summary>
		Task<IEnumerable<PeopleDirectory>> IBaseService<PeopleDirectory>.GetTaskAsync()
		{
			throw new NotImplementedException();
		}

		Task<List<PeopleDirectory>> IBaseService<PeopleDirectory>.PostStringAsync(object obj)
		{
			throw new NotImplementedException();
		}
	}
}
