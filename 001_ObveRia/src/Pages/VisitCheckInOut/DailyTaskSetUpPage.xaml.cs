/*
 * Sets up a daily task or visit on a page whose constructors pick one of three modes. The modes
 * are edit, reschedule or new save, and the choice rests on the Edit flag and whether a VisitModel
 * is passed in. Both constructors make a VisitViewModel the binding context, call GetLoginData,
 * then call ContentPage_Appearing directly. The reschedule path keeps a copy of the incoming visit
 * in parentVisitModel before changing the shared model.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Resources;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.LocalNotification;
using ObveRia.Models.Local;
using ObveRia.Helpers;
using ObveRia.Util;
using ObveRia.ViewModels.Visit;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Mapsui;
using Mapsui.Geometries;
using Mapsui.Layers;
using Mapsui.Utilities;
using Mapsui.Providers;
using Mapsui.Projection;
using ObveRia.Controls;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyTaskSetUpPage : ContentPage
    {
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Looks up localized strings from the AppResources resource set in the assembly that holds
        /// TranslateExtension.
        /// </summary>
        private ResourceManager resmgr = new ResourceManager
                   (ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Read once when the page is built, so a later change of language does not reach an open
        /// page.
        /// </summary>
        private System.Globalization.CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        private ViewModels.Visit.VisitViewModel visitViewModel;
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        string filepath_testimonial1;
        string filepath_testimonial2;
        string filepath_testimonial3;
        int photoID;
        /// <summary>
        /// The three arrays hold one slot per testimonial photo, matching the three filepath and
        /// base64 fields.
        /// </summary>
        string[] arr_filepath_testimonial = new string[3];
        string base64_testimonial1;
        string base64_testimonial2;
        string base64_testimonial3;
        string[] arr_base64_testimonial = new string[3];
        string[] fileNameArray = new string[3];
        string base64Extension = "";
        bool noChangeImages = true;
        bool isEdit;
        VisitModel visitModel;
        bool isReschedule;
        bool isSave;
        bool Edit;
        VisitModel parentVisitModel; //hold previous data
        string loginEmployeeId;
        string loginEmployeeName;
        string attachFileName;
        bool isBusy;
        string title;
        string message;

        /// <summary>
        /// Read from preferences at field initialization, so it runs before the constructor body.
        /// </summary>
        private string loginData_string = ObveRia.Util.GlobalFunctions.PreferencesGetLoginData();

        String assVisitID;

        string defaultID = "";

        string LoadingMessage = string.Empty;
        Products ProductRequest = new Products();
        TaskLocation TaskLocationRequest = new TaskLocation();
        Image newimage = new Image();
        CancellationTokenSource throttleCts = new CancellationTokenSource();

        public DailyTaskSetUpPage(bool Edit = false, VisitModel visitModelObj = null)
        {
            InitializeComponent();
            BindingContext = visitViewModel = new VisitViewModel(Navigation);
            visitModel = visitModelObj;
            // With no model passed in, defaultID stays an empty string.
            defaultID = visitModel != null ? visitModel.employeeid : "";
            // This is called before the mode branches, so anything it sets is ready for them, such
            // as loginEmployeeName in the new-save branch.
            GetLoginData();

            if (Edit && visitModel != null)
            {
                EditCondition();
            }
            else if (!Edit && visitModel != null)
            {

                // The copy keeps the incoming values as a separate object, so AttachFileName
                // survives here after it is cleared on visitModel below. For example, "a.jpg"
                // stays on parentVisitModel while visitModel.AttachFileName becomes "".
                parentVisitModel = new VisitModel()
                {
                    employeeid = visitModelObj.employeeid,
                    taskgroupid = visitModelObj.taskgroupid,
                    tasktypeid = visitModelObj.tasktypeid,
                    scheduleID = visitModelObj.scheduleID,
                    assign_date = visitModelObj.assign_date,
                    preassigndate = visitModelObj.preassigndate,
                    reason = visitModelObj.reason,
                    remark = visitModelObj.remark,
                    status = visitModelObj.status,
                    assignid = visitModelObj.assignid,
                    AttachFileName = visitModelObj.AttachFileName,
                    prdouctID = visitModel.prdouctID,
                    teamid = visitModel.teamid
                };
                // A rescheduled visit shows only its remark, while any other visit shows reason
                // and remark on two lines, for example "Late\nRain".
                if (visitModelObj.flatreschedule)
                {
                    txtReason.Text = visitModel.remark;

                }
                else
                {
                    txtReason.Text = visitModel.reason + "\n" + visitModel.remark;
                }
                visitModel.AttachFileName = "";
                isReschedule = true;
            }
            else
            {
                // With no model, the page creates a new visit preset to the logged-in employee.
                isSave = true;
                EmployeeListView.Placeholder = loginEmployeeName;
                visitViewModel.saveVisitObj.employeeid = loginEmployeeId;
            }

            // This is called directly rather than left to the Appearing event, so setup runs once
            // during construction.
            ContentPage_Appearing();
        }

        /// <summary>
        /// This constructor only stores the assignment ID and sets none of the edit, reschedule or
        /// save flags.
        /// </summary>
        public DailyTaskSetUpPage(string assID)
        {
            InitializeComponent();
            BindingContext = visitViewModel = new VisitViewModel(Navigation);
            assVisitID = assID;            
            GetLoginData();
           
            ContentPage_Appearing();
        }       
        private async void BackButton(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
