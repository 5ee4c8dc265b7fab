/*
 * Serves as the dependency-registered endpoint for daily attendance detail requests. It forwards a
 * controller name, action name, optional JSON body, token flag and headers to the mobile API
 * helper and hands back the raw response text. The assembly attribute lets the Xamarin.Forms
 * DependencyService create it through IDailyAttendanceDetailService. GetList is the only member
 * here that sends anything, and no response parsing happens in this class.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.DailyAttendanceDetailService.DailyAttendanceDetailService))]
namespace ObveRia.Services.DailyAttendanceDetailService
{
    class DailyAttendanceDetailService : IDailyAttendanceDetailService
    {
        /// <summary>
        /// It returns a duty detail supervisor.
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetList>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Passes every argument through unchanged, so a null body or null headers reach
            // HttpPostMobileApi as null. Any exception from that call surfaces to the awaiting
            // caller.
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            throw new NotImplementedException();
        }





        public Task<IEnumerable<DailyAttendanceMap>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<DailyAttendanceMap>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
