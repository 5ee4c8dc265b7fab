/*
 * Supplies the attendance-approval service and registers it through the assembly-level
 * Xamarin.Forms Dependency attribute, so callers can resolve it with DependencyService. Its two
 * request methods differ only in which helper they call. GetList posts to the mobile API by
 * controller and action name. GetListShare also takes a controller type and posts to the shared
 * API. Both await the helper and return its response string unchanged.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.AttendanceApproveService.AttendanceApproveService))]
namespace ObveRia.Services.AttendanceApproveService
{
    class AttendanceApproveService : IAttendanceApproveService
    {
        public AttendanceApproveService()
        {
        }

        /// <summary>
        /// The optional parameters default to no post body, no token and no extra headers, and all
        /// of them are passed through as given.
        /// </summary>
        public async Task<string> GetList(string ControllerName, string ActionName, Newtonsoft.Json.Linq.JObject PostDataObject = null,bool AllowToken = false, System.Collections.Generic.Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken,  Headers);
        }
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, Newtonsoft.Json.Linq.JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public Task<IEnumerable<AttendanceRequest>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<AttendanceRequest>> PostStringAsync(dynamic obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(dynamic obj)
        {
            throw new NotImplementedException();
        }
    }
}
