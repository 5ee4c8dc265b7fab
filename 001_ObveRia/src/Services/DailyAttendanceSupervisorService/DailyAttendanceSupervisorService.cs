using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.DailyAttendanceSupervisorService.DailyAttendanceSupervisorService))]
namespace ObveRia.Services.DailyAttendanceSupervisorService
{
    /// <summary>
    /// Service behind the supervisor's daily attendance overview. It holds no state and forwards
    /// raw requests.
    /// </summary>
    public class DailyAttendanceSupervisorService : IDailyAttendanceSupervisorService
    {
        public DailyAttendanceSupervisorService() { }

        /// <summary>
        /// It returns a duty supervisor data. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetList>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the mobile API and returns the reply string unparsed. No token is sent
            // unless AllowToken is true.
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// It returns a duty supervisor data.
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns></returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the shared API. The JSON reply is handed back untouched for the caller to
            // parse.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }




        /// <summary>
        /// IBaseService&lt;DailyAttendanceSupervisor&gt; members that are not supported here. Each
        /// one throws NotImplementedException.
        /// </summary>
        public Task<IEnumerable<DailyAttendanceSupervisor>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<DailyAttendanceSupervisor>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
