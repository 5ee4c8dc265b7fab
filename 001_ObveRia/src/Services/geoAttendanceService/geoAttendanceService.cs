using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.geoAttendanceService.geoAttendanceService))]
namespace ObveRia.Services.geoAttendanceService
{
    /// <summary>
    /// Service behind GPS attendance. It also implements IBaseService&lt;GpsLog&gt;, and its
    /// PostTaskAsync is the only working member of that interface.
    /// </summary>
    public class geoAttendanceService : IgeoAttendanceService, IBaseService<GpsLog>
    {
        public geoAttendanceService() { }

        /// <summary>
        /// It returns a geoAttendance from view. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetList>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the mobile API with the caller's token flag and headers. Null headers and a
            // null body are passed on unchanged.
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// It returns a geoAttendance from view.
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the shared API and returns the raw JSON reply for the caller to parse.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }



        public Task<IEnumerable<GpsLog>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<GpsLog>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always calls api/AttendanceRequest/GetShiftAssignList with a token. The dynamic cast
        /// defers the type check to run time, so obj must be usable as the JObject body there.
        /// </summary>
        public Task<string> PostTaskAsync(object obj)
        {
            return HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceRequest", "GetShiftAssignList", (dynamic)obj, true);
        }
    }
}
