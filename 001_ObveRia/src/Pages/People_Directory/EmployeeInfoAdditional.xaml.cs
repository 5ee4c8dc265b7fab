/*
 * Shows a given list of additional employee details in a view that binds to itself. The
 * constructor stores the list in a property that raises change notification, so XAML bindings pick
 * it up, and sizes the list element to the main page's height.
 */
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeInfoAdditional : ContentView
    {
        JObject dir_req_json;
        bool busyIndicator;
        /// <summary>
        /// Every set raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public bool BusyIndicator
        {
            get
            {
                return this.busyIndicator;
            }
            set
            {
                this.busyIndicator = value;
                OnPropertyChanged(nameof(BusyIndicator));
            }
        }

        public List<Models.Local.Additional> employeeadditionalinfo;
        /// <summary>
        /// Replacing the list notifies bindings, but adding to or removing from the same list does
        /// not.
        /// </summary>
        public List<Models.Local.Additional> EmployeeAdditionalInfo
        {
            get
            {
                return this.employeeadditionalinfo;
            }
            set
            {
                this.employeeadditionalinfo = value;
                OnPropertyChanged(nameof(EmployeeAdditionalInfo));
            }
        }

        public EmployeeInfoAdditional(List<Models.Local.Additional> employeeadditionalinfo)
        {
            InitializeComponent();
            // Binding to itself lets XAML expressions reach BusyIndicator and
            // EmployeeAdditionalInfo by name.
            BindingContext = this;
            try
            {
                BusyIndicator = true;
                loading.IsVisible = true;

                // Uses the main page's current height, which is -1 until that page has been laid
                // out.
                additional.HeightRequest = Xamarin.Forms.Application.Current.MainPage.Height;
                EmployeeAdditionalInfo = employeeadditionalinfo;

                BusyIndicator = false;
                loading.IsVisible = false;
            }
            catch(Exception)
            {
            }

        }
    }
}
