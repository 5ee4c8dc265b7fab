using ObveRia.Models.Local;
using ObveRia.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.OvertimeRequests.OvertimeRequestService))]
namespace ObveRia.Services.OvertimeRequests
{
    /// <summary>
    /// Defines the <see cref="OvertimeRequestService" />.
    /// </summary>
    class OvertimeRequestService : IOvertimeRequestService
    {
        private JObject OTJson;

        /// <summary>
        /// Interface for calling the API
        /// </summary>
        /// <param name="ControllerName">Controller from where to find the action</param>
        /// <param name="ActionName">Action to obtain</param>
        /// <param name="PostDataObject">Json Object containing input for the function</param>
        /// <param name="AllowToken"> set true for API actions that require authentification token</param>
        /// <param name="Headers"> Container of additional headers Key - Value pair</param>
        /// <returns></returns>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Forwards straight to the mobile API helper; any exception from the request surfaces
            // through the awaited task unchanged.
            return await ObveRia.Util.HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        /// <summary>
        /// Same as GetList but routed through the shared API, so ControllerType selects the route
        /// segment ahead of the controller name.
        /// </summary>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public Task<IEnumerable<OvertimeRequest>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }


        public Task<List<OvertimeRequest>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Explicit interface implementation, so this upload is reachable only through an
        /// IBaseService&lt;OvertimeRequest&gt; reference, not on the class itself.
        /// </summary>
        async Task<string> IBaseService<OvertimeRequest>.PostTaskAsync(dynamic obj)
        {

            // Dots in the coordinates become dashes so the token stays dot-free, e.g. lat 13.75,
            // lng 100.5 gives "ot_empID_pressTime_13-75_100-5". Because obj is dynamic, a missing
            // lat or lng fails at run time, not at compile time.
            string OTtoken = "ot_empID_pressTime_" + obj.lat.ToString().Replace(".", "-") + "_" +
                           obj.lng.ToString().Replace(".", "-");

            // The suffix records whether the photo is an arrival (_Intime) or a departure
            // (_Outtime); isin must be a bool, or the dynamic check throws.
            if (obj.isin)
                OTtoken += "_Intime";
            else
                OTtoken += "_Outtime";

            string PhotoToken = obj.photoPath;

            string RelatedEntryId = obj.AttendanceRequestIDval;

            // The trailing true is passed as the last argument to the upload helper, as AllowToken
            // is for the other calls, and the helper's string result is returned unchanged.
            return await ObveRia.Util.HttpGlobalFunction.UploadOTCheckInOutPhoto("UploadLogPhoto", PhotoToken, RelatedEntryId, OTtoken, true);
        }
    }
}
