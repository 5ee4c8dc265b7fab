/*
 * Routes visit requests to the HTTP helpers and returns the raw response string without parsing or
 * caching it. It is registered with the DependencyService so it resolves through IVisitService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.Visit.VisitService))]
namespace ObveRia.Services.Visit
{
    public class VisitService : IVisitService
    {
        public VisitService()
        {
        }

        /// <summary>
        /// Mobile-API POST. By default it sends no body, sets AllowToken to false and adds no extra
        /// headers.
        /// </summary>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// Shared-API POST. ControllerType comes before the controller and action names, and the
        /// remaining arguments pass through as given.
        /// </summary>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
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
