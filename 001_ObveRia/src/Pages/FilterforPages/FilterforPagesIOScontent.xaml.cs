/*
 * A filter panel, closed through PopupNavigation, lets the user pick companies, departments,
 * designations, locations and shifts, plus gender, two date ranges, a service-month range and
 * status checkboxes, then broadcasts the result. The constructor binds a FilterforPagesViewModel
 * and calls loadfilters, which loads the filter lists and either hides groups for the daily
 * attendance page or restores earlier choices from static App fields. Tap handlers flip a
 * selection flag and colours on the tapped item itself, and date handlers write the from/to
 * fields. Click_Done copies this state back to App, builds comma-separated id strings and sends
 * one anonymous object through MessagingCenter. Click_Reset restores defaults and reloads the
 * lists.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using ObveRia.Extensions;
using ObveRia.Models.Local;
using ObveRia.ViewModels.FilterforPagesViewModel;
using ObveRia.ViewModels.PeopleDirectoryViewModel;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.FilterforPages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterforPagesIOScontent : ContentView {
        /// <summary>
        /// Serves as the BindingContext and supplies the Companies, Departments, Designations,
        /// Locations and Shifts lists plus ExecuteFilters, which both loading and reset call.
        /// </summary>
        private FilterforPagesViewModel FilterforPagesViewModels;
        private PeopleDirectoryViewModel PeopledirectoryViewModel;
        public List<DataforFilter> dataforfitler = new List<DataforFilter>();
        /// <summary>
        /// Holds the anonymous object Click_Done builds and sends as the message payload.
        /// </summary>
        public object filters = new object();
        /// <summary>
        /// These string fields receive comma-separated ids or gender names in Click_Done, which
        /// appends to whatever value they already hold.
        /// </summary>
        public string designation = string.Empty;
        public string gender = string.Empty;
        public bool includeresign = false;
        public bool includeresignmonthlonly = false;
        public bool includeactive = false;
        public bool includeinactive = false;
        public bool includeresignthismonth = false;
        public string company = string.Empty;
        public string department = string.Empty;
        public string location = string.Empty;
        public string shift = string.Empty;
        /// <summary>
        /// Toggled by Click_Male and Click_Female and copied into App only when Done is tapped.
        /// </summary>
        public bool maleselect {get;set;}
        public bool femaleselect {get; set;}
        /// <summary>
        /// default(DateTime) means no date chosen: loadfilters restores only non-default App
        /// values, and Click_Reset writes new DateTime() to clear them.
        /// </summary>
        public DateTime fromdoe;
        public DateTime todoe;
        public DateTime fromdor;
        public DateTime todor;
        /// <summary>
        /// serviceMstatus 1 shows "Under", 2 shows "Over", any other non-zero value shows
        /// "Between", and 0 means no range.
        /// </summary>
        public int serviceMonth;
        public int serviceMstatus;
        private DateTime doeselectedfromdate = DateTime.Now;
        /// <summary>
        /// Set by Click_Reset when it moves a picker's date, so the DateSelected event caused by
        /// that move is skipped instead of recorded; the four DOE/DOR date handlers share this one
        /// flag, and the first of them to run clears it.
        /// </summary>
        private bool resetStatus = false;
        /// <summary>
        /// Placeholder text for an empty date label; the Unfocused handlers compare the label
        /// against it to find a range end that still has no date.
        /// </summary>
        private string defaultDate = "M/Y";
        /// <summary>
        /// Page name from the constructor, compared with dailyAttendance to choose which groups are
        /// shown and which message name is sent.
        /// </summary>
        private string _PAGENAME;
        private string dailyAttendance = "DailyAttendance";

        /// <summary>
        /// An empty pageName, the default, gives the full filter layout.
        /// </summary>
        public FilterforPagesIOScontent(string pageName="") {
            InitializeComponent();

            // The chained assignment makes the bound context and the field the same view model
            // instance.
            BindingContext = FilterforPagesViewModels = new FilterforPagesViewModel();
            _PAGENAME = pageName;
            // loadfilters is async void, so the constructor returns without waiting for it.
            loadfilters();
        }

        private async void loadfilters() {      
            // ExecuteFilters is queued on the main thread and not awaited, so the visibility and
            // restore code below runs before the lists may have loaded.
            Device.BeginInvokeOnMainThread(async () => {
                 await FilterforPagesViewModels.ExecuteFilters();
            });
            
            // The attendance page drops the DOE, DOR, shift, service, gender, location and "only"
            // groups; nulling ItemsSource empties the shift and location lists as well as hiding
            // them.
            if(_PAGENAME == dailyAttendance){
                DOEGp.IsVisible = false;
                DORGp.IsVisible = false;
                ShiftLblGp.IsVisible = false;
                ShiftGp.IsVisible = false;
                shiftlist.ItemsSource = null;

                ServiceGP.IsVisible = false;

                GenderGp.IsVisible = false;
                LocationLblGp.IsVisible = false;
                LocationGp.IsVisible = false;
                locationlist.ItemsSource = null;

                OnlyGp.IsVisible = false;
            }else{
                //IF FILTERS ARE ALREADY SELCTED
                if(App.serviceMonth != 0){
                       // Zero counts as unset, so a stored 0 leaves the control at its XAML value.
                       servicemonth.Value = App.serviceMonth;
                }

                if(App.serviceMstatus != 0){
                    serviceMstatus = App.serviceMstatus;
                    // Turns the saved status number back into the picker title using the same
                    // mapping described for serviceMstatus.
                    if(App.serviceMstatus == 1){
                        servicemonthstatus.Title = "Under";
                    }else if(App.serviceMstatus == 2){
                        servicemonthstatus.Title = "Over";
                    }else{
                        servicemonthstatus.Title = "Between";
                    } 
                }

                // Only switches gender on; when App.maleselect is false the image and flag keep
                // their defaults.
                if(App.maleselect){
                    maleimage.Source = "gender_male_blue.png";
                    maleselect = true;
                }

                if(App.femaleselect){
                    femaleimage.Source = "gender_female_blue.png";
                    femaleselect = true;
                }

                // The checkboxes are set both ways, so each one mirrors its App flag exactly.
                if(App.includeresign){
                    resign.IsChecked = true;
                }else{
                    resign.IsChecked = false;
                }

                if(App.includeactive){
                    active.IsChecked = true;
                }else{
                    active.IsChecked = false;
                }

                if(App.includeactive){
                    active.IsChecked = true;
                }else{
                    active.IsChecked = false;
                }

                if(App.includeinactive){
                    inactive.IsChecked = true;
                }else{
                    inactive.IsChecked = false;
                }

                if(App.includeresignthismonth){
                    resignthismonth.IsChecked = true;
                }else{
                    resignthismonth.IsChecked = false;
                }

                // A restored date sets the label (Date.ToString in the current culture, including
                // a midnight time part), the smaller font used for a chosen date, the field and
                // the picker.
                if(App.fromdoe !=  default(DateTime)){
                    doefrom.Text = App.fromdoe.Date.ToString();
                    doefrom.FontSize = 12;
                    fromdoe = App.fromdoe;
                    fromdateselected.Date = fromdoe;
                }

                if(App.todoe !=  default(DateTime)){
                    doeto.Text = App.todoe.Date.ToString();
                    doeto.FontSize = 12;
                    todoe = App.todoe;
                    todoeselect.Date = todoe;
                }

                if(App.fromdor !=  default(DateTime)){
                    dorfrom.Text = App.fromdor.Date.ToString();
                    dorfrom.FontSize = 12;
                    fromdor = App.fromdor;
                    dorfromdate.Date = fromdor;
                }

                if(App.todor != default(DateTime)){
                    dorto.Text = App.todor.Date.ToString();
                    dorto.FontSize = 12;
                    todor = App.todor;
                    todorselect.Date = todor;
                }
            }
        }        

        /// <summary>
        /// Order matters: lists and dates go to App first, the id strings are then built from App's
        /// lists, and only after that is the message sent and the popup closed.
        /// </summary>
        void Click_Done(object sender, EventArgs e){
            try{

                // These assign references, so App keeps the view model's own collections together
                // with their selection flags.
                App.Companies = FilterforPagesViewModels.Companies;
                App.Departments = FilterforPagesViewModels.Departments;
                App.Designations = FilterforPagesViewModels.Designations;
                App.Locations = FilterforPagesViewModels.Locations;
                App.Shifts = FilterforPagesViewModels.Shifts;

                App.maleselect = maleselect;
                App.femaleselect = femaleselect;

                App.fromdoe = fromdoe;
                App.todoe = todoe;
                App.fromdor = fromdor;
                App.todor = todor;

                // Gathers ids of selected items; with an empty field and selected ids 3 and 7,
                // company becomes "3,7". The four loops below follow the same pattern.
                foreach(Company a in App.Companies){
                    if(a.isCompanySelected){
                        if(company.Length == 0){
                            company = a.companyid.ToString();
                        }else{
                            company = company + "," + a.companyid.ToString();
                        }
                    }
                }

                foreach(Department a in App.Departments){
                    if(a.isDepartmentSelected){
                        if(department.Length == 0){
                            department = a.departmentid.ToString();
                        }else{
                            department = department + "," + a.departmentid.ToString();
                        }
                    }
                }
                foreach(Designation a in App.Designations){
                    if(a.isDesignationSelected){
                        if(designation.Length == 0){
                            designation = a.designationid.ToString();
                        }else{
                            designation = designation + "," + a.designationid.ToString();
                        }
                    }
                }

                foreach(Location a in App.Locations){
                    if(a.isLocationSelected){
                        if(location.Length == 0){
                            location = a.locationid.ToString();
                        }else{
                            location = location + "," + a.locationid.ToString();
                        }
                    }
                }
                foreach(ShiftName a in App.Shifts){
                    if(a.isShiftSelected){
                        if(shift.Length == 0){
                            shift = a.shiftid.ToString();
                        }else{
                            shift = shift + "," + a.shiftid.ToString();
                        }
                    }
                }
                // Selecting both genders yields "Male,Female", and selecting neither leaves gender
                // unchanged.
                if(App.maleselect){
                    if(gender.Length == 0){
                        gender = "Male";
                    }else{
                        gender = gender + ",Male";
                    }
                }
                if(App.femaleselect){
                    if(gender.Length == 0){
                        gender = "Female";
                    }else{
                        gender = gender + ",Female";
                    }
                }   

                // An anonymous type whose property names are the field names; receivers get it as
                // a plain object.
                filters = new {company,department,designation,gender,location,shift,fromdoe,todoe,fromdor,todor,serviceMonth,serviceMstatus,includeresign,
                includeactive,includeinactive,includeresignthismonth}; 

                // Saved to App so the next loadfilters can restore the same choices.
                App.fromdoe = fromdoe;
                App.todoe = todoe;
                App.fromdor = fromdor;
                App.todor = todor;
                App.serviceMonth = serviceMonth;
                App.serviceMstatus = serviceMstatus;
                App.gender = gender;
                App.includeresign = includeresign;
                App.includeactive = includeactive;
                App.includeinactive = includeinactive;
                App.includeresignthismonth = includeresignthismonth;

                // The attendance page gets its own message name, so only subscribers of that name
                // with this view as sender receive its filters.
                if(_PAGENAME == dailyAttendance){
                    MessagingCenter.Send(this,"AttendanceFilters",filters);
                }else{
                    MessagingCenter.Send(this,"Filters",filters);
                }
                // PopAsync is not awaited, and Done returns as soon as the close begins.
                PopupNavigation.Instance.PopAsync(true);

            }catch(Exception ex10){
                // Any failure closes the popup without sending a message.
                PopupNavigation.Instance.PopAsync(true);
            }
        }

        /// <summary>
        /// Wraps the reset in a loading dialog and hides it on both success and failure.
        /// </summary>
        async void Click_Reset(object sender, EventArgs e){
            try{

            UserDialogs.Instance.ShowLoading(("Reseting Filters..."), MaskType.Black);

            // Defaults: resign, active and resign-this-month are on, and inactive is off.
            resign.IsChecked = true;
            active.IsChecked = true;
            inactive.IsChecked = false;
            resignthismonth.IsChecked = true;
            includeresign = true;
            includeactive = true;
            includeinactive = false;
            includeresignthismonth = true;

            // Font 15 marks a placeholder label, while 12 marks a chosen date.
            doeto.FontSize = 15;
            doefrom.FontSize = 15;
            dorto.FontSize = 15;
            dorfrom.FontSize = 15; 

            // Clears the field to default; the picker is moved only if it is not already on today,
            // and resetStatus is raised only then, because only a real date change raises
            // DateSelected.
            fromdor = new DateTime();
            if(dorfromdate.Date != DateTime.Now.Date){
                resetStatus = true;
                dorfromdate.Date = DateTime.Now;
            }
            dorfrom.Text = defaultDate;

            todor = new DateTime();
             if(todorselect.Date != DateTime.Now.Date){
                resetStatus = true;
                todorselect.Date = DateTime.Now;
            }
            dorto.Text = defaultDate;

            fromdoe = new DateTime(); 
            if(fromdateselected.Date != DateTime.Now.Date){
                resetStatus = true;
                fromdateselected.Date = DateTime.Now;
            }
            doefrom.Text = defaultDate;

            todoe = new DateTime();  
            if(todoeselect.Date != DateTime.Now.Date){
                resetStatus = true;
                todoeselect.Date = DateTime.Now;
            }
            doeto.Text = defaultDate;

            // Sets the range picker back to its prompt and zeroes the value and status, which
            // loadfilters treats as unset.
            servicemonthstatus.Title = "Please select a range";
            servicemonth.Value = 0;
            serviceMonth = 0;
            serviceMstatus = 0;

            maleimage.Source = "gender_male.png";
            femaleimage.Source = "gender_female.png";
            maleselect = false;
            femaleselect = false;

            // If Done ran earlier, these are the view model's own collections, so clearing them
            // empties the lists before ExecuteFilters fills them again.
            App.Companies.Clear();
            App.Departments.Clear();
            App.Designations.Clear();
            App.Locations.Clear();
            App.Shifts.Clear();

            // Only the dates are cleared in App here; the App gender, service and include flags
            // keep their values until the next Done.
            App.fromdor = new DateTime();
            App.todor = new DateTime();
            App.fromdoe = new DateTime();
            App.todoe = new DateTime();

            await FilterforPagesViewModels.ExecuteFilters();

            UserDialogs.Instance.HideLoading();

            }catch(Exception ex6){
                // On failure the loading dialog is hidden and the popup closes.
                UserDialogs.Instance.HideLoading();
                await PopupNavigation.Instance.PopAsync(true);
            }   
        }

        /// <summary>
        /// The state lives only in the field and the image until Done copies it to App.
        /// </summary>
        async void Click_Male(object sender, EventArgs e){
            try{
                if(!maleselect){
                    maleimage.Source = "gender_male_blue.png";
                    maleselect = true;
                }else{
                    maleimage.Source = "gender_male.png";
                    maleselect = false;
                }
            }catch(Exception ex7){
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        async void Click_Female(object sender, EventArgs e){
            try{
                if(!femaleselect){
                    femaleimage.Source = "gender_female_blue.png";
                    femaleselect = true;
                }else{
                    femaleimage.Source = "gender_female.png";
                    femaleselect = false;
                }
            }catch(Exception ex8){
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        /// <summary>
        /// Clearing SelectedItem at the end raises SelectionChanged again with an empty selection;
        /// the Count check skips that second event, so the item is toggled only once.
        /// </summary>
        void CompanyTapped(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e){
            try{
                if(e.CurrentSelection.Count > 0){
                    Company company = (Company)e.CurrentSelection[0];
                    
                    if(!company.isCompanySelected){
                        company.isCompanySelected = true;
                        // The colours come from application resources, and a missing key throws
                        // into the empty catch, which leaves the flag already changed.
                        company.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                        company.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                    }else{
                        company.isCompanySelected = false;
                        company.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                        company.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                    }
                    ((CollectionView)sender).SelectedItem = null;
                }

            }catch(Exception){
                    
            }
        }

        /// <summary>
        /// There is no Count check here, so the empty-selection event caused by clearing
        /// SelectedItem throws on index 0 and is ignored by the catch; clearing the selection lets
        /// the same item be tapped again to toggle it off.
        /// </summary>
        void DepartmentTapped(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e){
            try{
                Department department = (Department)e.CurrentSelection[0];
                
                if(!department.isDepartmentSelected){
                    department.isDepartmentSelected = true;
                    department.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    department.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }else{
                    department.isDepartmentSelected = false;
                    department.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    department.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                ((CollectionView)sender).SelectedItem = null;

            }catch(Exception){
                    
            }
        }

        /// <summary>
        /// Same toggle as DepartmentTapped, using the designation flag and the same colour
        /// resources.
        /// </summary>
        void DesignationTapped(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e){
            try{
                Designation designation = (Designation)e.CurrentSelection[0];
                
                if(!designation.isDesignationSelected){
                    designation.isDesignationSelected = true;
                    designation.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    designation.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }else{
                    designation.isDesignationSelected = false;
                    designation.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    designation.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                ((CollectionView)sender).SelectedItem = null;

            }catch(Exception){
                    
            }
        }

        /// <summary>
        /// Same toggle for locations, and the empty second event again ends in the catch.
        /// </summary>
        void LocationTapped(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e){
            try{
                Location loc = (Location)e.CurrentSelection[0];
                
                if(!loc.isLocationSelected){
                    loc.isLocationSelected = true;
                    loc.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    loc.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }else{
                    loc.isLocationSelected = false;
                    loc.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    loc.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                ((CollectionView)sender).SelectedItem = null;

            }catch(Exception){
                    
            }
        }

        /// <summary>
        /// Same toggle for shifts, and the empty second event again ends in the catch.
        /// </summary>
        void ShiftTapped(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e){
            try{
                ShiftName shift = (ShiftName)e.CurrentSelection[0];
                
                if(!shift.isShiftSelected){
                    shift.isShiftSelected = true;
                    shift.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    shift.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }else{
                    shift.isShiftSelected = false;
                    shift.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    shift.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                ((CollectionView)sender).SelectedItem = null;

            }catch(Exception){
                    
            }
        }

       /// <summary>
       /// Records the new from date and shows it in the label, unless the change came from
       /// Click_Reset, in which case it only lowers the flag.
       /// </summary>
       void DOE_FromDateSelected(object sender, DateChangedEventArgs e){
            if(resetStatus == false){
                fromdoe = e.NewDate;
                doefrom.Text = fromdoe.Date.ToString();
                doefrom.FontSize = 12;
            }else{
                resetStatus = false;
            }
      }
      
      /// <summary>
      /// Same as the from handler for the DOE to date, sharing the same reset flag.
      /// </summary>
      void DOE_ToDateSelected(object sender, DateChangedEventArgs e){
            if(resetStatus == false){
                todoe = e.NewDate;
                doeto.Text = todoe.Date.ToString();
                doeto.FontSize = 12;
            }else{
                resetStatus = false;
            }
      }

      /// <summary>
      /// When the picker loses focus while the label still shows the placeholder, for example after
      /// accepting the date already shown, which raises no DateSelected, the picker's current date
      /// is taken as chosen.
      /// </summary>
      void fromdateselected_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e) {
            if(defaultDate == doefrom.Text){
                fromdoe = fromdateselected.Date;
                doefrom.Text = fromdoe.Date.ToString();
                doefrom.FontSize = 12;
            }
      }
      /// <summary>
      /// Same fallback for the DOE to date.
      /// </summary>
      void todoeselect_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e) {
            if(defaultDate == doeto.Text){
                todoe = todoeselect.Date;
                doeto.Text = todoe.Date.ToString();
                doeto.FontSize = 12;
            }
      }
      /// <summary>
      /// Same fallback for the DOR from date.
      /// </summary>
      void dorfromdate_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e) {
            if(defaultDate == dorfrom.Text){
                fromdor = dorfromdate.Date;
                dorfrom.Text = fromdor.Date.ToString();
                dorfrom.FontSize = 12;
            }
      }
      /// <summary>
      /// Same fallback for the DOR to date.
      /// </summary>
      void todorselect_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e) {
            if(defaultDate == dorto.Text){
                todor = todorselect.Date;
                dorto.Text = todor.Date.ToString();
                dorto.FontSize = 12;
            }
      }


    }
}
