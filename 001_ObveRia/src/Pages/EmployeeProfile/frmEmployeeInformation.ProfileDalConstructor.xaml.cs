/*
 * Builds the employee information page. The constructor creates the profile data access object,
 * fills the gender, employment type and marital status pickers from the tables it returns, and
 * lists the current culture's language first in the language picker. Each appearance reapplies the
 * stored language code, and the back button asks for confirmation before returning to the
 * non-admin menu.
 */
using ObveRia.Constants;
using ObveRia.DAL;
using ObveRia.Helpers;
using ObveRia.Pages.Dashboards;
using ObveRia.Pages.SubMenu.Approver;
using Plugin.Multilingual;
using System;
using System.Data;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.EmployeeProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEmployeeInformation : ContentPage
    {
        #region Constructor
        public frmEmployeeInformation()
        {
            InitializeComponent();
            // The DAL must exist before the three Bind calls below, because each reads this field
            // and it stays null until here.
            objEmployeeProfileDAL = new EmployeeProfileDAL();
            BindGender();
            BindEmploymentType();
            BindMaritalStatus();
            // The culture name is compared as exact text, so only "ms-MY" puts Bahasa Melayu first
            // and selects it; any other culture, plain "ms" included, gets the English ordering.
            if (CrossMultilingual.Current.CurrentCultureInfo.ToString() == "ms-MY")
            {
                arrLanguage = new string[] { "Bahasa Melayu", "English (Malaysia)" };
                this.pckrSelectLanguage.ItemsSource = arrLanguage;
                pckrSelectLanguage.SelectedItem = "Bahasa Melayu";
            }
            else
            {
                arrLanguage = new string[] { "English (Malaysia)", "Bahasa Melayu" };
                this.pckrSelectLanguage.ItemsSource = arrLanguage;
                pckrSelectLanguage.SelectedItem = "English (Malaysia)";
            }
        }
        #endregion

        #region Local Variables
        cmnFunction objcmnFunction = new cmnFunction();
        EmployeeProfileDAL objEmployeeProfileDAL;
        EmployeeInformationService.InformationService objInformationService = new EmployeeInformationService.InformationService();
        string seldt;
        string strCheckInOut;
        /// <summary>
        /// Read once when the page instance is created, so a later change to the constant is not
        /// seen by this page.
        /// </summary>
        string EmpId = CommonConstants.EmployeeId;
        string[] arrLanguage;
        string genderSelectedValue;
        string employmentSelectedValue;
        string maritalSelectedValue;
        #endregion 

        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so returning to the page reapplies the stored
            // language code.
            CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo(CommonConstants.LanguageCode);
        }

        protected override bool OnBackButtonPressed()
        {
            // The dialog is awaited inside a task that is not awaited here, so the method returns
            // before the user answers.
            Device.InvokeOnMainThreadAsync(async () => {
                try
                {
                    if (await DisplayAlert(Helpers.cmnFunction.getTranslateValueByKey("Confirm_Exit_Title"), Helpers.cmnFunction.getTranslateValueByKey("Confirm_Exit_Message"), Helpers.cmnFunction.getTranslateValueByKey("Yes"), Helpers.cmnFunction.getTranslateValueByKey("No")))
                    {
                        Device.InvokeOnMainThreadAsync(() => {
                            // Replacing MainPage drops the whole navigation stack instead of
                            // popping one page.
                            Application.Current.MainPage = new NavigationPage(new frmMenuNonAdmin());
                        });
                    }
                }
                catch
                {
                }
            });

            // Returning true cancels the default back navigation, so the page is left only through
            // the Yes branch above.
            return true;
        }
        #endregion

        #region Methods 
        private void BindGender()
        {
            DataTable dtbl;
            dtbl = objEmployeeProfileDAL.GetGender();

            // A null or empty table leaves the picker without items; display and value use the
            // same column, so the selected value equals the shown text.
            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                this.pckrGender.ItemsSource = dtbl;
                this.pckrGender.DisplayMemberPath = "Gender";
                this.pckrGender.SelectedValuePath = "Gender";
            }
        }
        
        private void BindMaritalStatus()
        {
            DataTable dtbl;
            dtbl = objEmployeeProfileDAL.GetMaritalStatus();

            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                this.pckrMaritalStatus.ItemsSource = dtbl;
                this.pckrMaritalStatus.DisplayMemberPath = "MaritalStatus";
                this.pckrMaritalStatus.SelectedValuePath = "MaritalStatus";
            }
        }

        private void BindEmploymentType()
        {
            DataTable dtbl;
            dtbl = objEmployeeProfileDAL.GetEmploymentType();

            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                this.pckrEmploymentType.ItemsSource = dtbl;
                this.pckrEmploymentType.DisplayMemberPath = "EmploymentType";
                this.pckrEmploymentType.SelectedValuePath = "EmploymentType";
            }
        }
        #endregion 
    }
}
