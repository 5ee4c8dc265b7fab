/*
 * Implements the attendance-request service and registers it with the Xamarin.Forms
 * DependencyService through the assembly-level attribute. GetList forwards its arguments to the
 * mobile-API post helper, and GetListShare forwards them to the shared-API post helper.
 * PostCheckUser and PostTaskAsync fix the route instead: both use the "api" controller type and
 * the AttendanceRequest controller, choose the CheckUser or GetShiftAssignList action, and set the
 * token flag to true.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using ObveRia.Models.Local;
using ObveRia.Properties;
using ObveRia.Util;
using ObveRia.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.AttendanceRequestService.AttendanceRequestService))]
namespace ObveRia.Services.AttendanceRequestService
{
    public class AttendanceRequestService : IAttendaceRequestService
    {
        public AttendanceRequestService()
        {
        }

        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType ,ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public Task<IEnumerable<AboutItemViewModel>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Obj becomes the post body. Because obj is dynamic, the helper overload is chosen at run
        /// time, and the helper's task is returned without an await.
        /// </summary>
        public Task<string> PostCheckUser(dynamic obj)
        {
            return HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceRequest", "CheckUser", obj, true);

        }
        public Task<List<AboutItemViewModel>> PostStringAsync(dynamic obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Despite its generic name, this method posts obj to the GetShiftAssignList action.
        /// </summary>
        public Task<string> PostTaskAsync(dynamic obj)
        {
            return HttpGlobalFunction.HttpPostSharedApi("api","AttendanceRequest", "GetShiftAssignList", obj, true);
        }
    }
}
