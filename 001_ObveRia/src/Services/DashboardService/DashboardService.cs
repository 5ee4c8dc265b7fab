/*
 * Lets screens obtain dashboard data through IDashboardService from the Xamarin.Forms
 * DependencyService, which the assembly attribute registers this class with. GetListShare forwards
 * controller type, controller name, action, optional JSON body, token flag and headers to the
 * shared API helper. It returns the response string unparsed, leaving deserialization to the
 * caller. Unlike sibling services that route GetList to the mobile API, this class sends requests
 * only through the shared API path.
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

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.DashboardService.DashboardService))]
namespace ObveRia.Services.DashboardService
{
    public class DashboardService : IDashboardService
    {
        public DashboardService() { }

        /// <summary>
        /// It returns a dashboard.
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Arguments are passed through as given, so the defaults (null body, AllowToken false,
            // null headers) apply when a caller omits them.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }




        public Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<AttendanceData>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<AttendanceData>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
