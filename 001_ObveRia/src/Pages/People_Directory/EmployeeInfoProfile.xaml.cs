/*
 * Shows one employee's profile as a bindable view: a set of string and number properties, each
 * raising a change notification, feeds the XAML bindings because the view is its own binding
 * context. The constructor that takes an id posts that id to the people-directory API from a
 * main-thread callback. It parses the JSON reply, deserializes its "data" array into profile
 * records and copies the first record field by field into the bound properties. A busy flag and
 * the "loading" element are shown before the request and hidden once it finishes, whether or not
 * it succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObveRia.ViewModels.PeopleDirectoryViewModel;
using ObveRia.Models.Local;
using ObveRia.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ObveRia.Pages.People_Directory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeInfoProfile : ContentView, INotifyPropertyChanged
    {
        PeopleDirectoryViewModel PeopledirectroyViewModel;
        private string employeecode = string.Empty;
        /// <summary>
        /// Every bound property below follows the same pattern: the setter stores the value and
        /// then raises PropertyChanged with the property's own name, so a binding that uses that
        /// name refreshes the view. All the string fields start as empty strings, so labels show
        /// blank text until data arrives.
        /// </summary>
        public string EmployeeCode
        {
            get
            {
                return employeecode;
            }
            set
            {
                employeecode = value;
                OnPropertyChanged("EmployeeCode");
            }
        }

        private string employeename = string.Empty;
        public string Name
        {
            get
            {
                return employeename;
            }
            set
            {
                employeename = value;
                OnPropertyChanged("Name");
            }
        }

        private string myanmarname = string.Empty;
        public string MyanmarName
        {
            get
            {
                return myanmarname;
            }
            set
            {
                myanmarname = value;
                OnPropertyChanged("MyanmarName");
            }
        }

        private string cardid = string.Empty;
        public string CardID
        {
            get
            {
                return cardid;
            }
            set
            {
                cardid = value;
                OnPropertyChanged("CardID");
            }
        }

        private string nationality = string.Empty;
        public string Nationality
        {
            get
            {
                return nationality;
            }
            set
            {
                nationality = value;
                OnPropertyChanged("Nationality");
            }
        }

        private string nrc = string.Empty;
        public string NRC
        {
            get
            {
                return nrc;
            }
            set
            {
                nrc = value;
                OnPropertyChanged("NRC");
            }
        }

        private string dob = string.Empty;
        public string DOB
        {
            get
            {
                return dob;
            }
            set
            {
                dob = value;
                OnPropertyChanged("DOB");
            }
        }

        private string email = string.Empty;
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                OnPropertyChanged("Email");
            }
        }

        private string address = string.Empty;
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
                OnPropertyChanged("Address");
            }
        }

        private string contactaddress = string.Empty;
        public string ContactAddress
        {
            get
            {
                return contactaddress;
            }
            set
            {
                contactaddress = value;
                OnPropertyChanged("ContactAddress");
            }
        }

        private string phone = string.Empty;
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
                OnPropertyChanged("Phone");
            }
        }

        private string userlevel = string.Empty;
        public string UserLevel
        {
            get
            {
                return userlevel;
            }
            set
            {
                userlevel = value;
                OnPropertyChanged("UserLevel");
            }
        }

        private string employeetype = string.Empty;
        public string EmployeeType
        {
            get
            {
                return employeetype;

            }
            set
            {
                employeetype = value;
                OnPropertyChanged("EmployeeType");
            }
        }

        private string gender = string.Empty;
        public string Gender
        {
            get
            {
                return gender;
            }
            set
            {
                gender = value;
                OnPropertyChanged("Gender");
            }
        }

        // Showing inactive employee
        private string inactivecardcolor = "Green";
        /// <summary>
        /// Starts as "Green" and keeps that value unless the loaded profile replaces it; the setter
        /// notifies under "InactiveCardColor".
        /// </summary>
        public string InactiveCardColor
        {
            get
            {
                return inactivecardcolor;
            }
            set
            {
                inactivecardcolor = value;
                OnPropertyChanged("InactiveCardColor");
            }
        }

        private string inactiveemployeecardcolor = "Green";
        /// <summary>
        /// The property name differs from its backing field name, and the notification uses the
        /// property name "InactiveEmployeeColor", which is what bindings must refer to.
        /// </summary>
        public string InactiveEmployeeColor
        {
            get
            {
                return inactiveemployeecardcolor;
            }
            set
            {
                inactiveemployeecardcolor = value;
                OnPropertyChanged("InactiveEmployeeColor");
            }
        }

        /// <summary>
        /// Holds the deserialized API records; it starts as an empty list, so it is still empty if
        /// deserialization fails.
        /// </summary>
        public List<EmployeeProfileInfo> EmployeeProfileInfo = new List<EmployeeProfileInfo>();
        /// <summary>
        /// Set to the first record of the list once loading succeeds; it otherwise stays a new,
        /// default profile.
        /// </summary>
        public EmployeeProfileInfo info = new EmployeeProfileInfo();

        public int employeeid;
        private int enroll;
        public int EnrollNumber
        {
            get
            {
                return enroll;
            }
            set
            {
                enroll = value;
                OnPropertyChanged("EnrollNumber");
            }
        }

        //for showing/hiding progress indicator
        private bool busyIndicator;
        /// <summary>
        /// Paired with the "loading" element's IsVisible; both are set together in each constructor
        /// so the indicator state and the element agree.
        /// </summary>
        public bool BusyIndicator
        {
            get
            {
                return busyIndicator;
            }
            set
            {
                busyIndicator = value;
                OnPropertyChanged("BusyIndicator");
            }
        }

        /// <summary>
        /// Keeps the parsed API reply after the request completes.
        /// </summary>
        JObject dir_req_json;
        /// <summary>
        /// Shows the loading state and never starts a request, so nothing in this class sets
        /// BusyIndicator back to false for this path.
        /// </summary>
        public EmployeeInfoProfile()
        {
            InitializeComponent();
            // Binding to the view itself is what lets the property names above resolve in the
            // XAML.
            BindingContext = this;
            BusyIndicator = true;
            loading.IsVisible = true;
        }

        //EmployeeProfile Detail 
        public EmployeeInfoProfile(int id)
        {
            InitializeComponent();
            BindingContext = this;
            // The work is posted to the main thread and awaits the HTTP call, so the constructor
            // returns before any data arrives; the properties fill in later and their change
            // notifications update the already displayed view.
            Device.BeginInvokeOnMainThread(async () =>
            { 
            try
            {
                    BusyIndicator = true;
                    loading.IsVisible = true;
                    // The request body is a JSON object of the form {"EmployeeID": id}, for
                    // example {"EmployeeID": 42}.
                    JObject content = new JObject();
                    content.Add("EmployeeID", id);
                    string apiRespond = await HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory", "GetEmployeeByID", content, true);

                    // With a null reply nothing is parsed and every property keeps its empty
                    // default.
                    if (apiRespond != null)
                    {
                        // If the reply has no "data" key, calling ToString on the missing token
                        // throws; the outer catch absorbs it and the indicator is still hidden
                        // below.
                        dir_req_json = JObject.Parse(apiRespond);
                        string data_string = dir_req_json["data"].ToString();
                        try
                        {
                            // A failure here is absorbed and leaves the previous, empty list in
                            // place, so the indexing below then throws and is absorbed in turn.
                            EmployeeProfileInfo = JsonConvert.DeserializeObject<List<EmployeeProfileInfo>>(dir_req_json["data"].ToString());
                        }
                        catch (Exception ex) { }

                        try
                        {
                            // Only the first record is used. An empty "data" array makes this
                            // index throw, so none of the assignments below run and the properties
                            // stay empty.
                            this.info = EmployeeProfileInfo[0];
                            this.EmployeeCode = info.EmployeeCode;
                            this.EnrollNumber = info.EnrollNumber;
                            this.Name = info.EmployeeName;
                            this.MyanmarName = info.MyanmarName;
                            this.CardID = info.CardID;
                            this.Nationality = info.Nationality;
                            this.NRC = info.nrc;

                            // App._ShowDOBYear selects between the full custom date format and the
                            // variant without the year; both come from GlobalFunctions.
                            if (App._ShowDOBYear){
                                this.DOB = info.DOB.ToString(GlobalFunctions.GetCustomDateFormat());
                            }else{
                                this.DOB = info.DOB.ToString(GlobalFunctions.GetCustomDateFormatWithoutYear());
                                }

                                this.Email = info.Email;
                            this.Address = info.Address;
                            this.ContactAddress = info.ContactAddress;
                            this.Phone = info.Phone;
                            this.UserLevel = info.UserLevel;
                            this.EmployeeType = info.employmentype;
                            this.Gender = info.gender;
                            // These replace the "Green" defaults with whatever the record carries.
                            this.InactiveCardColor = info.InactiveCardColor;
                            this.InactiveEmployeeColor = info.InactiveEmployeeColor;
                        }
                        catch (Exception ex) { }
                    }
                }
                catch (Exception ex)
                {
                }

                // This runs after both try blocks, so the indicator is cleared on success, on a
                // null reply and after any absorbed exception.
                BusyIndicator = false;
                loading.IsVisible = false;
            });
        }
    }
}
