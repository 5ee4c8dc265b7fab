/*
 * Lists leave entries for one employee and hands the chosen one back to the page that opened it.
 * The constructor stores the employee id and the extra value. Each time the page appears it posts
 * them with the current date to the shared leave-request API, deserializes the "data" array into
 * LeaveHistory items and binds them to the list. Tapping an entry broadcasts it through
 * MessagingCenter as "Selected_Leave_Object" and pops this page, so the caller must subscribe to
 * that message before pushing the page.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace ObveRia.Pages.LeaveRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeaveSelect : ContentPage
    {
        string val;
        string employeeId;

        const string ResourceId = "ObveRia.Resources.AppResources";

        JObject objLeaveHistory = new JObject();
        List<LeaveHistory> lstLeaveHistory = new List<LeaveHistory>();

        private readonly dynamic resmgr = new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        string LoadingMessage = string.Empty;

        public frmLeaveSelect(string val1 = null,string employeeID = null)
        {
            InitializeComponent();

            val = val1;
            employeeId = employeeID;
        }

        // Leave type select event
        private void LeaveItemTabbed(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A tapped item that is not a LeaveHistory makes this cast throw; the empty catch
                // then means nothing is sent and the page stays open.
                var item = (LeaveHistory)e.Item;
                if (item != null)
                {
                    // The message goes out before the pop, so subscribers get the item while this
                    // page is still on the navigation stack.
                    MessagingCenter.Send(this, "Selected_Leave_Object", item);
                    Shell.Current.Navigation.PopAsync();
                }  
            }
            catch (Exception)
            {
                
            }            
        }
        
        // Page appearing
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Runs on the UI thread because it shows the loading dialog and sets ItemsSource; any
            // failure in the block only hides the loader.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    LoadingMessage = resmgr.GetString("Loading", ci);

                    UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

                    var headers = new Dictionary<string, string>();
                    headers = new Dictionary<string, string>();
                    headers.Add("currentMenu", "Leave Request");

                    JObject param = new JObject();
                    param.Add("FromDate", DateTime.Now);
                    param.Add("EmployeeID", employeeId);
                    param.Add("val", val);
                    param.Add("FormName", "Leave Request");

                    string result = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "GetLeaveTakenBalanceForLeaveRequest", param, true, headers);

                    // When the call returns "false", the list from an earlier load is kept and
                    // rebound, so it stays visible; on the first appearance that list is empty.
                    if (result != "false")
                    {
                        objLeaveHistory = JObject.Parse(result);
                        lstLeaveHistory = JsonConvert.DeserializeObject<List<LeaveHistory>>(objLeaveHistory["data"].ToString());
                    }

                    ListViewLeaveSelect.ItemsSource = lstLeaveHistory;

                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception)
                {
                    UserDialogs.Instance.HideLoading();
                }
            });
        }

        // back page event
        private void BackButtonPressed(object sender, EventArgs e)
        {
            Shell.Current.Navigation.PopAsync();
        }        
    }
}
