/*
 * Loads the filter choices for list pages (companies, departments, designations, locations and
 * shifts) from the GetMobileFilter request. It keeps them in static collections on App and exposes
 * them as bindable properties. Each App collection is filled from the response only while it is
 * empty, and afterwards the view model's properties point at those same App instances.
 * ExecuteFilters hides the Acr.UserDialogs loading dialog on each of its exit paths. On an
 * exception it empties all five App collections and shows the error message in an alert.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.ViewModels;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObveRia.ViewModels.FilterforPagesViewModel
{
    public class FilterforPagesViewModel : BaseViewModel
    {
        public Command LoadFilterCommand { get; set; }
        /// <summary>
        /// The public backing fields sit beside properties whose setters go through SetProperty, so
        /// writing a field directly bypasses that setter.
        /// </summary>
        public ObservableCollection<Company> companies = new ObservableCollection<Company>();
        public ObservableCollection<Company> Companies
        {
            get
            {
                return companies;
            }
            set
            {
                SetProperty(ref companies, value);
            }
        }
        public ObservableCollection<Department> departments = new ObservableCollection<Department>();
        public ObservableCollection<Department> Departments
        {
            get
            {
                return departments;
            }
            set
            {
                SetProperty(ref departments, value);
            }
        }
        public ObservableCollection<Designation> designations = new ObservableCollection<Designation>();
        public ObservableCollection<Designation> Designations
        {
            get
            {
                return designations;
            }
            set
            {
                SetProperty(ref designations, value);
            }
        }
        public ObservableCollection<Location> locations = new ObservableCollection<Location>();
        public ObservableCollection<Location> Locations
        {
            get { return locations; }
            set
            {
                SetProperty(ref locations, value);
            }
        }
        public ObservableCollection<ShiftName> shifts = new ObservableCollection<ShiftName>();
        public ObservableCollection<ShiftName> Shifts
        {
            get { return shifts; }
            set
            {
                SetProperty(ref shifts, value);
            }
        }
        string Designation = string.Empty;
        public string designation
        {
            get
            {
                return Designation;
            }
            set
            {
                SetProperty(ref Designation, value);
            }
        }
        public List<FilterList> ret_object = new List<FilterList>();
        JObject filter_req_json;
        public FilterforPagesViewModel() : base(null)
        {
            LoadFilterCommand = new Command(async () => await ExecuteFilters());
            // Replaces the collection created by the field initializer with another empty one;
            // ExecuteFilters later assigns App.Companies here.
            Companies = new ObservableCollection<Company>();
        }

        public async Task ExecuteFilters()
        {
            try
            {
                ObservableCollection<FilterforPagesModel> company = new ObservableCollection<FilterforPagesModel>();
                ObservableCollection<FilterforPagesModel> department = new ObservableCollection<FilterforPagesModel>();
                // A null or non-JSON result makes JObject.Parse throw, and the outer catch handles
                // it.
                var result = await HttpGlobalFunction.HttpGetShareApi("api", "employeelistreport", "GetMobileFilter", true);
                filter_req_json = JObject.Parse(result);

                // A "data" value of "False" skips every assignment; the loading dialog is still
                // hidden in that case.
                if (filter_req_json["data"].ToString() != "False")
                {
                    // When the payload deserializes to null, the dialog is hidden and nothing is
                    // assigned.
                    FilterList filterlist = JsonConvert.DeserializeObject<FilterList>(filter_req_json["data"].ToString());
                    if (filterlist == null)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        return;
                    }

                    // companies
                    if (App.Companies.Count == 0)
                    {
                        // A null list in the payload throws here, and the outer catch then hides
                        // the loading dialog and clears the shared lists.
                        foreach (var item in filterlist.company)
                        {
                            // Because each list is filled only while it is empty, the first
                            // successful call populates App's lists and later responses do not
                            // alter a list that already has items.
                            App.Companies.Add(item);
                        }
                    }
                    //department
                    if (App.Departments.Count == 0)
                    {
                        foreach (var item in filterlist.department)
                        {
                            App.Departments.Add(item);
                        }
                    }
                    //designation
                    if (App.Designations.Count == 0)
                    {
                        foreach (var item in filterlist.designation)
                        {
                            App.Designations.Add(item);
                        }
                    }

                    // location
                    if (App.Locations.Count == 0)
                    {
                        foreach (var item in filterlist.location)
                        {
                            App.Locations.Add(item);
                        }
                    }
                    // shift
                    if (App.Shifts.Count == 0)
                    {
                        foreach (var item in filterlist.shift)
                        {
                            // The five lists are checked separately, so an empty one is filled
                            // even when the others already have items.
                            App.Shifts.Add(item);
                        }
                    }

                    // These assignments have their own catch, so a failure here does not skip the
                    // HideLoading call below, though the assignments after the failing one are
                    // skipped.
                    try
                    {
                        // assign
                        Companies = App.Companies;
                        // After these lines the properties and App's static lists are the same
                        // instances, so adding to or clearing App's lists elsewhere changes what
                        // this page shows.
                        Departments = App.Departments;
                        Designations = App.Designations;
                        Locations = App.Locations;
                        Shifts = App.Shifts;
                    }
                    catch (Exception ex)
                    {
                        string error = ex.Message;

                    }
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception e)
            {
                string error = e.Message;
                // All five lists must be cleared because the Count == 0 checks would otherwise
                // keep a half-filled list on every later call; for example, if companies received
                // three items and the department loop then threw, the next call would skip
                // companies.
                App.Companies.Clear();
                App.Departments.Clear();
                App.Designations.Clear();
                App.Locations.Clear();
                App.Shifts.Clear();
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                // The exception's message is shown to the user after the dialog is hidden.
                Acr.UserDialogs.UserDialogs.Instance.Alert(error);
            }
        }
    }
}
