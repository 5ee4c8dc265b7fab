/*
 * Loads the department filter list from the share API and exposes it as a bindable collection.
 * LoadFilterCommand runs ExecuteFilters, which fetches GetMobileFilter, parses the response, and
 * deserializes its data member into a FilterList. The departments are copied into the app-wide
 * App.Departments only while that list is empty, and Departments is then pointed at that shared
 * collection. Every path through ExecuteFilters, including the catch, ends by hiding the loading
 * indicator.
 */
using XF.Material.Forms.UI.Dialogs;
using Acr.UserDialogs;
using ObveRia.Controls;
using ObveRia.Models;
using ObveRia.Models.Local;
using ObveRia.Util;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace ObveRia.ViewModels.KPIViewModel
{
    public class KPIViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the last parsed filter response and is overwritten on each call.
        /// </summary>
        JObject filter_req_json;
       
        public Command LoadFilterCommand { get; set; }


        /// <summary>
        /// SetProperty raises the change notification, so assigning a new collection rebinds the
        /// view.
        /// </summary>
        public ObservableCollection<Department> Departments { get { return departments; } set { SetProperty(ref departments, value); } }

        public string department { get { return Department; } set { SetProperty(ref Department, value); } }
      
        /// <summary>
        /// Starts empty and stays empty until a successful load swaps in App.Departments.
        /// </summary>
        public ObservableCollection<Department> departments = new ObservableCollection<Department>();
        string Department = string.Empty;

      
        
        public KPIViewModel()
        {
            
            // The command does not await this lambda, so ExecuteFilters catches its own
            // exceptions.
            LoadFilterCommand = new Command(async () => await ExecuteFilters());
        }
       
       
        /// <summary>
        /// load data
        /// </summary>
        public async Task ExecuteFilters()
        {

            try
            {
                string responseFilter = await HttpGlobalFunction.HttpGetShareApi("api", "employeelistreport", "GetMobileFilter");
                filter_req_json = JObject.Parse(responseFilter);
                // The server sends "False" in data when there is nothing to show; in that case the
                // loading indicator is hidden below.
                if (filter_req_json["data"].ToString() != "False")
                {
                    // The data token's text is deserialized a second time into the typed
                    // FilterList.
                    var filterlist = JsonConvert.DeserializeObject<FilterList>(filter_req_json["data"].ToString());
                    if (filterlist == null)
                    {
                        UserDialogs.Instance.HideLoading();
                        return;
                    }
                    else
                    {
                        // Filling only an empty list prevents duplicates: a first call adds each
                        // department, and a later call sees a count above zero and skips the loop.
                        if (App.Departments.Count == 0)
                        {
                            foreach (var item in filterlist.department)
                            {

                                App.Departments.Add(item);
                            }
                        }
                        try
                        {
                            // Assigns the shared instance itself, so later changes to
                            // App.Departments show through this property.
                            Departments = App.Departments;

                        }
                        catch (Exception ex)
                        {
                            // Catching here lets the HideLoading call below still run.
                            string mes = ex.Message;
                        }
                        UserDialogs.Instance.HideLoading();

                    }
                    
                    
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                }

               

            }
            catch (Exception ex)
            {
                // Any failure, including a missing data key or bad JSON, is swallowed here after
                // hiding the loading indicator.
                string message = ex.Message;
                UserDialogs.Instance.HideLoading();
            }
          
        }
        
    }
}
