/*
 * Shows an employee's approvers and which request kinds (leave, attendance, overtime, duty swap)
 * they may approve. The constructor copies these from an EmployeeProfileInfo into properties that
 * raise change notifications, and the view's XAML binds to the view itself.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeInfoApproverAssign : ContentView {
        public EmployeeInfoApproverAssign(EmployeeProfileInfo info) {
            InitializeComponent();
            // The view becomes its own binding context before the assignments below, so each
            // setter's notification reaches bindings that are already attached.
            this.BindingContext = this;

            // If anything here throws, such as a null info or main page, the remaining assignments
            // are skipped and stay at their defaults: null approvers and false flags.
            try {
                // This runs first, so a failure reading the page height skips every copy below it.
                this.approverforrequests.HeightRequest = Application.Current.MainPage.Height;
                this.Approvers = info.Approver;
                this.isAllowLeave = info.ApprovingLeave;
                this.isAllowAttendance = info.ApprovingAttendance;
                this.isAllowOvertime = info.ApprovingOverTime;
                this.isAllowDutySwap = info.ApprovingDutySwap;
            } catch (Exception ex) { }
        }

        public List<Approver> approvers;
        /// <summary>
        /// The notification fires only when the whole list is replaced, not when items are later
        /// added to it.
        /// </summary>
        public List<Approver> Approvers {
            get { return approvers; }

            set {
                approvers = value;
                OnPropertyChanged(nameof(Approvers));
            }
        }

        private bool isallowleave;
        public bool isAllowLeave {
            get { return isallowleave; }

            set {
                isallowleave = value;
                OnPropertyChanged(nameof(isAllowLeave));
            }
        }

        private bool isallowattendance;
        public bool isAllowAttendance {
            get { return isallowattendance; }

            set {
                isallowattendance = value;
                OnPropertyChanged(nameof(isAllowAttendance));
            }
        }

        private bool isallowovertime;
        public bool isAllowOvertime {
            get { return isallowovertime; }

            set {
                isallowovertime = value;
                OnPropertyChanged(nameof(isAllowOvertime));
            }
        }

        private bool isallowdutyswap;
        public bool isAllowDutySwap {
            get { return isallowdutyswap; }

            set {
                isallowdutyswap = value;
                OnPropertyChanged(nameof(isAllowDutySwap));
            }
        }
    }
}
