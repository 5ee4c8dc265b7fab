/*
 * Payslip requests go through the shared HttpGlobalFunction helpers, and the raw response string
 * comes back unparsed for the caller to handle. It is registered with the Xamarin.Forms
 * DependencyService, so callers resolve it through IPayslipService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.Payslip.PayslipService))]
namespace ObveRia.Services.Payslip
{
    public class PayslipService : IPayslipService
    {
        public PayslipService()
        {
        }

        /// <summary>
        /// GETs the payslip list from the shared API with fixed controller and action names. It
        /// takes no arguments and does not await: it hands back the helper's task directly.
        /// </summary>
        public Task<string> GetPayslipList()
        {
            return HttpGlobalFunction.HttpGetShareApi("api", "Payslip", "GetPayslipList", true);
        }

        /// <summary>
        /// POSTs to the mobile API with the caller's controller, action, optional JSON body and
        /// headers. By default it sends no body, sets AllowToken to false and adds no extra
        /// headers.
        /// </summary>
        public async Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return await HttpGlobalFunction.HttpPostMobileApi(ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        public Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<PayslipModel>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<PayslipModel>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
