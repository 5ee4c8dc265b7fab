/*
 * Provides the announcement service and registers it with the Xamarin.Forms DependencyService
 * through the assembly-level Dependency attribute. Its members implement
 * IBaseService<Announcement> explicitly, so callers reach them through an interface reference, not
 * the class type. GetListShare passes its arguments to HttpGlobalFunction.HttpPostSharedApi and
 * returns the awaited response string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Util;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.AnnouncementServvice.AnnouncementService))]
namespace ObveRia.Services.AnnouncementServvice
{
    public class AnnouncementService : IAnnouncementService
    {
        public AnnouncementService()
        {
        }
        Task<string> IBaseService<Announcement>.GetList(string ControllerName, string ActionName, Newtonsoft.Json.Linq.JObject PostDataObject, bool AllowToken, Dictionary<string, string> Headers)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Forwards all six arguments in the same order, including the controller type, to the
        /// shared-API helper and returns its response string.
        /// </summary>
        async Task<string> IBaseService<Announcement>.GetListShare(string ControllerType, string ControllerName, string ActionName, Newtonsoft.Json.Linq.JObject PostDataObject, bool AllowToken, Dictionary<string, string> Headers)
        {
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName,PostDataObject, AllowToken, Headers);
        }

        Task<IEnumerable<Announcement>> IBaseService<Announcement>.GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        Task<List<Announcement>> IBaseService<Announcement>.PostStringAsync(dynamic obj)
        {
            throw new NotImplementedException();
        }

        Task<string> IBaseService<Announcement>.PostTaskAsync(dynamic obj)
        {
            throw new NotImplementedException();
        }
    }
}
