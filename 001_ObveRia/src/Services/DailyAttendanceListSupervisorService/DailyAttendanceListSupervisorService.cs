using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.DailyAttendanceListSupervisorService.DailyAttendanceListSupervisorService))]
namespace ObveRia.Services.DailyAttendanceListSupervisorService
{
    /// <summary>
    /// Service behind the supervisor's daily attendance list. It shares the
    /// DailyAttendanceSupervisor type with the overview service.
    /// </summary>
    public class DailyAttendanceListSupervisorService : IDailyAttendanceListSupervisorService
    {
        /// <summary>
        /// It returns duty supervisor list. 
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetList>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the mobile API and returns the raw JSON reply. Null arguments are passed on
            // unchanged.
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// It returns a duty supervisor list.
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Posts to the shared API and returns the reply unparsed. Token use follows
            // AllowToken.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }




        /// <summary>
        /// IBaseService members that are not supported here. All three throw
        /// NotImplementedException.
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
