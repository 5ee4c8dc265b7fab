/*
 * Backs a family-member page by loading the member list and two choice lists, one for dependent
 * relation and one for dependent status, through the service taken from DependencyService. Save,
 * edit and delete are passed straight to that service. Each command wraps one async loader, and
 * each loader fills its ObservableCollection in place rather than replacing it. The two choice
 * loaders share the Headers dictionary and the combo_req_json and ret_object fields, so those
 * fields hold whichever response was parsed last. Errors in the loaders are caught with no report
 * to the user.
 */
using ObveRia.Models.Local;
using ObveRia.Services.FamilyServiceCS;
using ObveRia.ViewModels;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObveRia.ViewModels.FamilyPage
{
    public class FamilyViewModel : BaseViewModel
    {
        private IFamilyService _FamilyService;
        public Command LoadItemsCommand { get; }
        public Command LoadComboCommand { get; }
        public Command LoadStatusCommand { get; }
        public Task Initialization { get; private set; }
        public List<Models.Local.FamilyModel> ret_object = new List<Models.Local.FamilyModel>();
        public ObservableCollection<FamilyModel> FamilyTypeList { get; set; }
        public ObservableCollection<FamilyModel> StatusTypeList { get; set; }
        public ObservableCollection<FamilyModel> FamilyListModel { get; set; }
        public JObject combo_req_json;
        public FamilyModel TestModel { get; set; }

        public double HalfWidth
        {
            get;set;
            
        }

        public string SaveFamily { get; set; }
        public string EditFamily { get; set; }
        public string DeleteFamily { get; set; }
        /// <summary>
        /// Sent with both choice-list requests; nothing in this class adds entries, so it stays
        /// empty unless other code fills it.
        /// </summary>
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        /// <summary>
        /// Field initializers run before the constructor body, so this reads the main page width
        /// once, at construction, and later size changes do not update HalfWidth.
        /// </summary>
        double devicewidth = Application.Current.MainPage.Width;
        public FamilyViewModel(FamilyModel FM) : base(null)
        {
            // Example: a page width of 360 gives a HalfWidth of 200.
            HalfWidth = (devicewidth / 1.8);
            _FamilyService = DependencyService.Get<IFamilyService>();
            TestModel = new FamilyModel();
            FamilyListModel = new ObservableCollection<FamilyModel>();
            StatusTypeList = new ObservableCollection<FamilyModel>();
            FamilyTypeList = new ObservableCollection<FamilyModel>();         
            SaveFamily = "";          
            EditFamily = "";          
            DeleteFamily = "";
             // Each command starts its async loader without the caller awaiting it, so completion
             // shows only through the bound collections changing.
             LoadItemsCommand = new Command(async () => await InitializeAsync());
            LoadComboCommand = new Command(async () => await ExecuteLoadComboCommand());
            LoadStatusCommand = new Command(async () => await ExecuteLoadStatusCommand());
        }
        private async Task ExecuteLoadStatusCommand()
        {
            try
            {
                JObject Obj = new JObject();
                Obj.Add("ComboType", "DependentStatus");
                // The response is a JSON string, and "false", empty and null all count as failure
                // and leave the list untouched.
                var result = await _FamilyService.GetListShare("api", "employeeprofileweb", "GetComboDataForProfile", Obj, true, Headers);
                if (result != "false" && result != "" && result != null)
                {
                    combo_req_json = JObject.Parse(result);
                    // Only the "data" value is deserialized; a missing "data" key throws before
                    // the Clear, so the empty catch leaves StatusTypeList as it was.
                    ret_object = JsonConvert.DeserializeObject<List<Models.Local.FamilyModel>>(combo_req_json["data"].ToString());

                    // The list is cleared first, so running the command again replaces the choices.
                    StatusTypeList.Clear();
                    foreach (var item in ret_object)
                    {
                        StatusTypeList.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private async Task ExecuteLoadComboCommand()
        {
            try
            {
                JObject Obj = new JObject();
                // This is the same request as the status loader apart from the ComboType value, so
                // both choice lists come from one endpoint.
                Obj.Add("ComboType", "DependentRelation");
                var result = await _FamilyService.GetListShare("api", "employeeprofileweb", "GetComboDataForProfile", Obj, true, Headers);
                if (result != "false" && result != "" && result != null)
                {
                    combo_req_json = JObject.Parse(result);
                    ret_object = JsonConvert.DeserializeObject<List<Models.Local.FamilyModel>>(combo_req_json["data"].ToString());

                    FamilyTypeList.Clear();
                    foreach (var item in ret_object)
                    {
                        FamilyTypeList.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Save, Edit and Delete call the service synchronously, keep its returned string in the
        /// matching property and also return it; the string is not checked here.
        /// </summary>
        public string Save(Models.Local.FamilyModel FM)
        {
            SaveFamily = _FamilyService.SaveFamily(FM);
            return SaveFamily;
            
        }
        public string Edit(Models.Local.FamilyModel FM)
        {
            EditFamily = _FamilyService.EditFamily(FM);
            return EditFamily;

        }
        public string Delete(FamilyModel FM)
        {
            DeleteFamily = _FamilyService.DeleteFamily(FM);
            return DeleteFamily;
        }
        public async Task InitializeAsync()
        {
            try
            {
                // Returning here still runs the finally block, which sets IsBusy back to false.
                if (IsBusy == true)
                {
                    return;
                }
                IsBusy = true;
                // The list is fetched before the Clear below, so a failed fetch leaves the current
                // members on screen.
                var FamilyResult1 = await _FamilyService.FamilyList();
                List<ObveRia.Models.Local.FamilyModel> FamilyList = FamilyResult1.ToList();
                // The list is cleared first, so a reload shows every member once.
                FamilyListModel.Clear();
                foreach (var item in FamilyList)
                {
                    // A Gender of false gets Male.png, and any other value gets Female.png.
                    if (item.Gender == false)
                    {
                        item.GenderImage = "Male.png";
                    }
                    else
                    {
                        item.GenderImage = "Female.png";
                    }
                    FamilyListModel.Add(item);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // This runs on success, on failure and on the early return alike, so an exception
                // from the fetch cannot leave IsBusy set to true.
                IsBusy = false;
            }
        }
    }
}
