/*
 * Manages an employee's dependents against the shared API "familydata" controller: FamilyList
 * fetches the list, and SaveFamily, EditFamily and DeleteFamily each post one dependent record.
 * Each request goes out with the token flag set and an empty header dictionary. Each response is
 * parsed as a JSON object whose "data" property carries the result. FamilyList awaits its request
 * and keeps the list in a field, while the other three block on Result and return the "data" text,
 * or null when any step throws.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.FamilyServiceCS.FamilyService))]
namespace ObveRia.Services.FamilyServiceCS
{
    public class FamilyService : IFamilyService
    {
        /// <summary>
        /// Holds the list most recently loaded by FamilyList. The FM parameters of the save, edit
        /// and delete methods hide this field, so inside those methods FM means the passed record.
        /// </summary>
        List<FamilyModel> FM = new List<FamilyModel>();
        public FamilyService() { }
        public Task<IEnumerable<FamilyModel>> FamilyAdd(FamilyModel FM)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<FamilyModel>> FamilyEdit(FamilyModel FM)
        {
            throw new NotImplementedException();
        }

        public async Task<IEnumerable<FamilyModel>> FamilyList()
        {
            Dictionary<string,string> Headers = new Dictionary<string, string>();
            var response =  await HttpGlobalFunction.HttpPostSharedApi("api", "familydata", "GetEmployeeDependentWeb", null, true,Headers);
            var contents = new JObject();
            // The response must be a JSON object; a bare array or non-JSON text makes
            // JObject.Parse throw. Since FamilyList has no catch, that exception reaches the
            // awaiting caller.
            contents = JObject.Parse(response);
            // Reads the "data" property and deserializes its JSON text into FamilyModel items; if
            // "data" is absent the indexer yields null and ToString throws. The result replaces
            // the field, so each call overwrites the earlier list.
            FM =  JsonConvert.DeserializeObject<List<FamilyModel>>(contents["data"].ToString());
         
            return FM;
        }
        

        public string SaveFamily(FamilyModel FM)
        {
            try
            {
                // Builds the body key by key. "ComboType" is always the constant
                // "DependentStatus", and the record's DependentName goes out under the key "Name",
                // so wire names do not all match model names.
                var PostDataObject = new JObject();
                PostDataObject.Add("DOB", FM.DOB);
                PostDataObject.Add("ComboType", "DependentStatus");
                PostDataObject.Add("Count", FM.Count);
                PostDataObject.Add("EmployeeDependentID", FM.EmployeeDependentID);
                PostDataObject.Add("Gender",FM.Gender);
                PostDataObject.Add("NRC", FM.NRC);
                PostDataObject.Add("Name", FM.DependentName);
                PostDataObject.Add("Relation", FM.Relation);
                PostDataObject.Add("Status", FM.Status);
                PostDataObject.Add("TempEmployeeDependentID", FM.TempEmployeeDependentID);
                PostDataObject.Add("TempProfileID", FM.TempProfileID);
                PostDataObject.Add("Remark", FM.Remark);

                Dictionary<string,string> Headers = new Dictionary<string, string>();
                // Waits synchronously on the shared API task via Result. A failure there arrives
                // wrapped in an AggregateException, which the catch below absorbs along with parse
                // errors.
                var response = HttpGlobalFunction.HttpPostSharedApi("api", "familydata", "SaveEmployeeProfileDependent", PostDataObject, true, Headers).Result;
           
                var contents = new JObject();
                contents = JObject.Parse(response);
               
                // Returns the "data" token as text, whatever its JSON type, so the caller receives
                // a string rather than a parsed object.
                return contents["data"].ToString();

            }
            catch (Exception ex)
            {
                
            }
            // Reached only when the try block threw, so null tells the caller the request, the
            // parse or the "data" lookup failed.
            return null;
        }

        public string EditFamily(FamilyModel FM)
        {
            try
            {
               
                // Sends the same fields with the same key mapping as SaveFamily; only the action
                // name differs, so a field change must be repeated in all three methods.
                var PostDataObject = new JObject();
                PostDataObject.Add("DOB", FM.DOB);
                PostDataObject.Add("ComboType", "DependentStatus");
                PostDataObject.Add("Count", FM.Count);
                PostDataObject.Add("EmployeeDependentID", FM.EmployeeDependentID);
                PostDataObject.Add("Gender", FM.Gender);
                PostDataObject.Add("NRC", FM.NRC);
                PostDataObject.Add("Name", FM.DependentName);
                PostDataObject.Add("Relation", FM.Relation);
                PostDataObject.Add("Status", FM.Status);
                PostDataObject.Add("TempEmployeeDependentID", FM.TempEmployeeDependentID);
                PostDataObject.Add("TempProfileID", FM.TempProfileID);
                PostDataObject.Add("Remark", FM.Remark);

                Dictionary<string,string> Headers = new Dictionary<string, string>();
                var response = HttpGlobalFunction.HttpPostSharedApi("api", "familydata", "UpdateEmployeeProfileDependent", PostDataObject, true, Headers).Result;
                var contents = new JObject();
                contents = JObject.Parse(response);

                return contents["data"].ToString();
                
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        public string DeleteFamily(FamilyModel FM)
        {
            try
            {
                
                var PostDataObject = new JObject();
                PostDataObject.Add("DOB", FM.DOB);
                PostDataObject.Add("ComboType", "DependentStatus");
                PostDataObject.Add("Count", FM.Count);
                PostDataObject.Add("EmployeeDependentID", FM.EmployeeDependentID);
                PostDataObject.Add("Gender", FM.Gender);
                PostDataObject.Add("NRC", FM.NRC);
                PostDataObject.Add("Name", FM.DependentName);
                PostDataObject.Add("Relation", FM.Relation);
                PostDataObject.Add("Status", FM.Status);
                PostDataObject.Add("TempEmployeeDependentID", FM.TempEmployeeDependentID);
                PostDataObject.Add("TempProfileID", FM.TempProfileID);
                PostDataObject.Add("Remark", FM.Remark);

                Dictionary<string,string> Headers = new Dictionary<string, string>();
                // Targets DeleteEmployeeProfileDependent with the full record rather than only the
                // ID. The response is handled exactly as in the save and edit paths.
                var response = HttpGlobalFunction.HttpPostSharedApi("api", "familydata", "DeleteEmployeeProfileDependent", PostDataObject, true, Headers).Result;
                
                var contents = new JObject();
                contents = JObject.Parse(response);

                return contents["data"].ToString();

            }
            catch (Exception ex)
            {
            }
            return null;
        }

        public Task<IEnumerable<FamilyModel>> GetTaskAsync()
        {
            throw new NotImplementedException();
        }

        public Task<string> PostTaskAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<List<FamilyModel>> PostStringAsync(object obj)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetList(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            throw new NotImplementedException();
        }
    

        /// <summary>
        /// It returns family data from view.
        /// </summary>
        /// <param name="PostDataObject"></param>
        /// <param name="ControllerName"></param>
        /// <returns>It will returns a request(array) as string</returns>
        /// <remarks Can use as interface for dependency injection as GetListShare>
        public async Task<string> GetListShare(string ControllerType, string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Forwards all arguments unchanged to the shared API helper and returns the raw
            // response, unlike FamilyList, which fixes the controller and parses the result.
            return await HttpGlobalFunction.HttpPostSharedApi(ControllerType, ControllerName, ActionName, PostDataObject, AllowToken, Headers);
        }
    }
}
