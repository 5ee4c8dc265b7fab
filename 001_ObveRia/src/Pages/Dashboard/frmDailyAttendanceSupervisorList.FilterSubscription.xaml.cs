/*
 * Applies list filters chosen on the platform's filter content to the supervisor daily attendance
 * list, one message at a time. The handler copies company, department and designation into static
 * fields of DailyAttendanceListSupervisorViewModel, with empty strings stored as null. It writes
 * them into the request body under PostDataObject["data"] and then reloads the list. Because the
 * handler unsubscribes itself, filterSubscribe must run again before each later filter choice.
 */
using ObveRia.Pages.FilterforPages;
using ObveRia.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    public partial class frmDailyAttendanceSupervisorList : ContentPage
    {
        void filterSubscribe()
        {
            // Only Android and iOS subscribe, so other platforms never receive filter changes.
            if(Device.RuntimePlatform == "Android")
            {
                MessagingCenter.Subscribe<FilterforpagesAndroidcontent,Object>(this, "AttendanceFilters", (objSender, arg) =>
                  {
                      // dynamic binds members at runtime, so an argument lacking company,
                      // department or designation throws when it is read.
                      dynamic msg = arg;
                      
                      // An empty string becomes null, so a company of "" is sent as null rather
                      // than "".
                      DailyAttendanceListSupervisorViewModel.company = msg.company == "" ? null : (string)msg.company;
                      DailyAttendanceListSupervisorViewModel.department = msg.department == "" ? null : (string)msg.department;
                      DailyAttendanceListSupervisorViewModel.designation = msg.designation == "" ? null : (string)msg.designation;

                      // Unsubscribing inside the handler makes it fire only once, so a later
                      // subscription does not stack a second reload.
                      MessagingCenter.Unsubscribe<FilterforpagesAndroidcontent, Object>(this, "AttendanceFilters");
                    
                      // PostDataObject must already hold a "data" object for these writes to
                      // succeed.
                      DailyAttendanceListSupervisorViewModel.PostDataObject["data"]["Company"] = DailyAttendanceListSupervisorViewModel.company;
                      DailyAttendanceListSupervisorViewModel.PostDataObject["data"]["Department"] = DailyAttendanceListSupervisorViewModel.department;
                      DailyAttendanceListSupervisorViewModel.PostDataObject["data"]["Designation"] = DailyAttendanceListSupervisorViewModel.designation;

                      // The reload runs only after the request body is updated, so it uses the new
                      // filters.
                      DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                  });
            }
           else if(Device.RuntimePlatform == "iOS")
            {
                // iOS follows the same flow, but only messages sent by FilterforPagesIOScontent
                // reach this handler.
                MessagingCenter.Subscribe<FilterforPagesIOScontent,Object>(this, "AttendanceFilters", (objSender, arg) =>
                {
                    dynamic msg = arg;

                    DailyAttendanceListSupervisorViewModel.company = msg.company == "" ? null : (string)msg.company;
                    DailyAttendanceListSupervisorViewModel.department = msg.department == "" ? null : (string)msg.department;
                    DailyAttendanceListSupervisorViewModel.designation = msg.designation == "" ? null : (string)msg.designation;

                    MessagingCenter.Unsubscribe<FilterforPagesIOScontent, Object>(this, "AttendanceFilters");

                    DailyAttendanceListSupervisorViewModel.PostDataObject["data"]["Company"] = DailyAttendanceListSupervisorViewModel.company;
                    DailyAttendanceListSupervisorViewModel.PostDataObject["data"]["Department"] = DailyAttendanceListSupervisorViewModel.department;
                    DailyAttendanceListSupervisorViewModel.PostDataObject["data"]["Designation"] = DailyAttendanceListSupervisorViewModel.designation;

                    DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                });
            }
        }
    }
}
