/*
 * Exposes password-reset requests through IforgotpasswordService, so the Xamarin.Forms
 * DependencyService, via the assembly attribute, can supply it to callers. GetListShare is the
 * only member that sends a request. It forwards controller type, controller name, action, optional
 * JSON body, token flag and headers to the shared API helper and returns the response text
 * unparsed. GetTaskAsync and PostStringAsync are implemented explicitly for
 * IBaseService<forgotpassword>, so they can be reached only through a reference typed as that
 * interface.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.ForgotPasswordService.forgotpasswordService))]
namespace ObveRia.Services.ForgotPasswordService
{
    public class forgotpasswordService : IforgotpasswordService
    {
        public forgotpasswordService() { }

        public Task<string> GetList(string ControllerName, string ActionName, Newtonsoft.Json.Linq.JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// It returns a forgotpassword from view.
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as ForgotPasswordList>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, Newtonsoft.Json.Linq.JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Arguments pass through as given; with the defaults the helper receives a null body
            // and AllowToken false.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }

        Task<IEnumerable<forgotpassword>> IBaseService<forgotpassword>.GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        Task<List<forgotpassword>> IBaseService<forgotpassword>.PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }
    }
}
