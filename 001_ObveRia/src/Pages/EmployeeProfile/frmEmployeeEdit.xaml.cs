/*
 * Loads the signed-in employee's profile from the employeeprofileweb API into seven entry fields
 * each time the page appears. On Save it posts those same fields back as JSON, shows a localized
 * result alert, and pops the page only when the reply reports success. Exceptions in either step
 * are swallowed.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.EmployeeProfile
{
    /// <summary>
    /// The page of route "employeeinfoedit", opened by the Edit button of frmEmployeeInformation
    /// with no arguments: it fills its fields from the profile the server holds, and Save sends
    /// them back the way frmEmployeeInformation.Add_EmpInfo does, then returns to the profile.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEmployeeEdit : ContentPage
    {
        /// <summary>
        /// Localized strings come from the AppResources table in the assembly that holds
        /// TranslateExtension.
        /// </summary>
        ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

        public frmEmployeeEdit()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                string mResult = await HttpGlobalFunction.HttpPostSharedApi("api", "employeeprofileweb", "GetEmployeeProfileInformationWeb", null, true, new Dictionary<string, string>());
                // A reply of exactly "false" leaves the fields as they are; otherwise the reply's
                // "data" object is deserialized and its values copied in. Because OnAppearing runs
                // on every appearance, the fields are refilled from the server each time the page
                // shows.
                if (mResult != "false")
                {
                    var info = JsonConvert.DeserializeObject<EmployeeProfileInformation>(JObject.Parse(mResult)["data"].ToString());
                    emp_DOB.Date = info.DOB;
                    emp_Nrc.Text = info.NRC;
                    emp_Nationality.Text = info.Nationality;
                    emp_Email.Text = info.Email;
                    emp_Phone.Text = info.Phone;
                    emp_Address.Text = info.Address;
                    emp_ContactAddress.Text = info.ContactAddress;
                }
            }
            catch (Exception ex)
            { }
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            // The button stays disabled for the whole request to block double submission, and is
            // re-enabled after the try block even when an exception was swallowed.
            btnSave.IsEnabled = false;
            try
            {
                // DOB is sent as yyyy-MM-dd, so 5 March 1990 becomes "1990-03-05"; the text fields
                // are sent as typed.
                var Data = new JObject
                {
                    {"DOB", emp_DOB.Date.ToString("yyyy-MM-dd")},
                    {"NRC", emp_Nrc.Text},
                    {"Nationality", emp_Nationality.Text},
                    {"Email", emp_Email.Text},
                    {"Phone", emp_Phone.Text},
                    {"Address", emp_Address.Text},
                    {"ContactAddress", emp_ContactAddress.Text}
                };
                var Results = await HttpGlobalFunction.HttpPostSharedApi("api", "employeeprofileweb", "SaveEmployeeProfileInformationWeb", Data, true, new Dictionary<string, string>());
                // Any reply whose lowercase text contains "true" counts as success; for example,
                // {"Success":True} passes.
                bool saved = Results.ToLower().Contains("true");
                await DisplayAlert(resmgr.GetString("EmployeeProfile", ci), resmgr.GetString(saved ? "SaveSuccess" : "FailProfile", ci), "OK");
                if (saved)
                    await Shell.Current.Navigation.PopAsync(true);
            }
            catch (Exception ex)
            { }
            btnSave.IsEnabled = true;
        }
    }
}
