/*
 * Runs a filter panel shown in a popup. On creation it loads the option lists through
 * FilterforPagesViewModel and restores earlier choices from static fields on App. For the
 * DailyAttendance page it instead hides the date, shift, service, gender, location and OnlyGp
 * groups. Tap, check and date handlers keep the choices in fields of this view and in selected
 * flags on the list items. Click_Done turns them into comma-joined id strings and an anonymous
 * filters object, saves them back to App, sends the object through MessagingCenter and closes the
 * popup; Click_Reset returns every control and App field to its empty state and reloads the lists.
 */
using System;
using System.Collections.Generic;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using ObveRia.ViewModels.FilterforPagesViewModel;
using ObveRia.Models.Local;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using FFImageLoading;
using FFImageLoading.Svg.Forms;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Telerik.XamarinForms.Input;
using System.Runtime.CompilerServices;

namespace ObveRia.Pages.FilterforPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterforpagesAndroidcontent : ContentView
    {
        /// <summary>
        /// Serves as the BindingContext, so the XAML lists bind to its Companies, Departments,
        /// Designations, Locations and Shifts. Click_Done reads the same collections to find which
        /// items were tapped.
        /// </summary>
        readonly FilterforPagesViewModel FilterforPagesViewModels;
        public List<DataforFilter> dataforfitler;
        /// <summary>
        /// This is built in Click_Done as an anonymous object and read by the receiving screens as
        /// dynamic, so its property names are the contract; renaming a field renames a property the
        /// receivers look up. It is sent typed as object, the argument type the receivers subscribe
        /// with.
        /// </summary>
        public object filters;
        /// <summary>
        /// Each of these four flags mirrors one checkbox through its IsCheckedChanged handler.
        /// Click_Done copies them into the filters object and into App. Click_Reset sets resign,
        /// active and resign-this-month to true and inactive to false.
        /// </summary>
        public bool includeresign;
        public bool includeresignmonthlonly;
        public bool includeactive;
        public bool includeinactive;
        public bool includeresignthismonth;

        /// <summary>
        /// Toggled by Click_Male and Click_Female and restored from App in loadfilters. Click_Done
        /// turns these two flags into the gender text.
        /// </summary>
        public bool maleselect { get; set; }
        public bool femaleselect { get; set; }

        /// <summary>
        /// Click_Done fills each string with the comma-joined ids of the selected items, or with
        /// the gender names. An empty string means nothing in that group was chosen.
        /// </summary>
        public string designation = string.Empty;
        public string gender = string.Empty;
        public string company = string.Empty;
        public string department = string.Empty;
        public string location = string.Empty;
        public string shift = string.Empty;
        private DateTime doeselectedfromdate = DateTime.Now;
        /// <summary>
        /// DateTime.MinValue, the default for these fields, means no date was picked. loadfilters
        /// skips MinValue when restoring, and Click_Reset writes it back.
        /// </summary>
        public DateTime fromdoe;
        public DateTime todoe;
        public DateTime fromdor;
        public DateTime todor;

        /// <summary>
        /// serviceMonth is the count taken from the numeric input. serviceMstatus is 1, 2 or 3 from
        /// the range picker, and 0 when no range is chosen; loadfilters treats 0 as nothing saved.
        /// </summary>
        public int serviceMonth;
        public int serviceMstatus;
        /// <summary>
        /// Set by Click_Reset just before it moves a date picker back to today. The next date
        /// handler that runs sees the flag, clears it and skips its update, so the reset date is
        /// not stored as a chosen one.
        /// </summary>
        bool resetStatus = false;

        private string defaultDate = "M/Y";
        /// <summary>
        /// Compared with dailyAttendance in loadfilters and Click_Done. A match shrinks the panel
        /// and changes the message name that Click_Done sends.
        /// </summary>
        private string _PAGENAME;
        private string dailyAttendance = "DailyAttendance";
        #region CONSTRUCTOR

        /// <summary>
        /// With the default empty pageName the full panel is shown and earlier choices are restored
        /// from App.
        /// </summary>
        public FilterforpagesAndroidcontent(string pageName = "")
        {
            InitializeComponent();
            // The view model must be created before loadfilters, which queues its ExecuteFilters
            // call.
            BindingContext = FilterforPagesViewModels = new FilterforPagesViewModel();
            _PAGENAME = pageName;
            // loadfilters is async void, so the constructor does not wait for it.
            loadfilters();
       
           
        }

        private async void loadfilters()
        {
            // The list load is queued on the main thread and not awaited. The control restoring
            // below runs without waiting for the lists to arrive.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await FilterforPagesViewModels.ExecuteFilters();
            });

            

            if (_PAGENAME == dailyAttendance)
            {
                // The attendance variant hides seven groups and sets the stack height to the
                // screen height plus 120.
                FilterStack.HeightRequest = (App._SCREEN_HEIGHT+120);
                DOEGp.IsVisible = false;
                DORGp.IsVisible = false;
                ShiftGp.IsVisible = false;
                ServiceGP.IsVisible = false;
                GenderGp.IsVisible = false;
                LocationGp.IsVisible = false;
                OnlyGp.IsVisible = false;
            }
            else
            {


                // A saved value of 0 is skipped, so the numeric input keeps its XAML value.
                if (App.serviceMonth != 0)
                {
                    servicemonth.Value = App.serviceMonth;
                }

                // These titles are the reverse of ServiceMonth_SelectedIndexChanged: 1 shows
                // "Under", 2 shows "Over", and any other non-zero code, such as 3, shows
                // "Between".
                if (App.serviceMstatus != 0)
                {
                    serviceMstatus = App.serviceMstatus;
                    if (App.serviceMstatus == 1)
                    {
                        servicemonthstatus.Title = "Under";
                    }
                    else if (App.serviceMstatus == 2)
                    {
                        servicemonthstatus.Title = "Over";
                    }
                    else
                    {
                        servicemonthstatus.Title = "Between";
                    }
                }


                // The saved gender choice is restored both as the highlight tint and as the local
                // flag. Click_Done rebuilds the gender text from that flag.
                if (App.maleselect)
                {
                    maleimage.TintColor = (Color)Application.Current.Resources["ImageTintBlueColor"];
                    maleselect = true;
                }

                if (App.femaleselect)
                {
                    femaleimage.TintColor = (Color)Application.Current.Resources["ImageTintBlueColor"];
                    femaleselect = true;
                }

                // Each checkbox is set from its saved App flag. Its change handler copies the
                // state into the matching include field.
                if (App.includeresign)
                {
                    resign.IsChecked = true;
                }
                else
                {
                    resign.IsChecked = false;
                }


                if (App.includeactive)
                {
                    active.IsChecked = true;
                }
                else
                {
                    active.IsChecked = false;
                }

                if (App.includeactive)
                {
                    active.IsChecked = true;
                }
                else
                {
                    active.IsChecked = false;
                }

                if (App.includeinactive)
                {
                    inactive.IsChecked = true;
                }
                else
                {
                    inactive.IsChecked = false;
                }

                if (App.includeresignthismonth)
                {
                    resignthismonth.IsChecked = true;
                }
                else
                {
                    resignthismonth.IsChecked = false;
                }

                // A saved date fills the label, switches it to the 12-point size that marks a set
                // date, and moves the picker onto that date.
                if (App.fromdoe != DateTime.MinValue)
                {
                    doefrom.Text = App.fromdoe.Date.ToString();
                    doefrom.FontSize = 12;
                    fromdoe = App.fromdoe;
                    fromdateselected.Date = fromdoe;
                }

                if (App.todoe != DateTime.MinValue)
                {
                    doeto.Text = App.todoe.Date.ToString();
                    doeto.FontSize = 12;
                    todoe = App.todoe;
                    todoeselect.Date = todoe;
                }

                if (App.fromdor != DateTime.MinValue)
                {
                    dorfrom.Text = App.fromdor.Date.ToString();
                    dorfrom.FontSize = 12;
                    fromdor = App.fromdor;
                    dorfromdate.Date = fromdor;
                }

                if (App.todor != DateTime.MinValue)
                {
                    dorto.Text = App.todor.Date.ToString();
                    dorto.FontSize = 12;
                    todor = App.todor;
                    todorselect.Date = todor;
                }
            }
        }
        #endregion CONSTRUCTOR

        #region
        //Filter Actions

        private void Click_Done(object sender, EventArgs e)
        {
            try
            {
                // The view model lists are copied to App. The selected flags live on the item
                // objects, so App now holds the choices, and Click_Reset clears these same App
                // lists.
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




                // Ids of selected companies are joined with commas. With companies 3 and 7
                // selected, in that order, company becomes "3,7"; with none selected it stays
                // empty. The four loops below build department, designation, location and shift
                // the same way.
                foreach (var company in App.Companies)
                {
                    if (company.isCompanySelected)
                    {
                        if (this.company.Length == 0)
                        {
                            this.company = company.companyid.ToString();
                        }
                        else
                        {
                            this.company += "," + company.companyid.ToString();
                        }
                    }
                }

                foreach (var dep in App.Departments)
                {
                    if (dep.isDepartmentSelected)
                    {
                        if (department.Length == 0)
                        {
                            department = dep.departmentid.ToString();
                        }
                        else
                        {
                            department += "," + dep.departmentid.ToString();
                        }
                    }
                }

                foreach (var des in App.Designations)
                {
                    if (des.isDesignationSelected)
                    {
                        if (designation.Length == 0)
                        {
                            designation = des.designationid.ToString();
                        }
                        else
                        {
                            designation += "," + des.designationid.ToString();
                        }
                    }
                }

                foreach (var loc in App.Locations)
                {
                    if (loc.isLocationSelected)
                    {
                        if (location.Length == 0)
                        {
                            location = loc.locationid.ToString();
                        }
                        else
                        {
                            location += "," + loc.locationid.ToString();
                        }
                    }
                }

                foreach (var shifts in App.Shifts)
                {
                    if (shifts.isShiftSelected)
                    {
                        if (shift.Length == 0)
                        {
                            shift = shifts.shiftid.ToString();
                        }
                        else
                        {
                            shift += "," + shifts.shiftid.ToString();
                        }
                    }
                }

                // With both genders selected, gender becomes "Male,Female"; with neither, it stays
                // empty.
                if (App.maleselect)
                {
                    if (gender.Length == 0)
                    {
                        gender = "Male";
                    }
                    else
                    {
                        gender += ",Male";
                    }
                }

                if (App.femaleselect)
                {
                    if (gender.Length == 0)
                    {
                        gender = "Female";
                    }
                    else
                    {
                        gender += ",Female";
                    }
                }

                // The property names come from the field names, and the receivers look up exactly
                // these names.
                filters = new
                {
                    company,
                    department,
                    designation,
                    gender,
                    location,
                    shift,
                    fromdoe,
                    todoe,
                    fromdor,
                    todor,
                    serviceMonth,
                    serviceMstatus,
                    includeresign,
                    includeactive,
                    includeinactive,
                    includeresignthismonth
                };

                // Saving to App lets loadfilters restore these choices the next time the panel
                // opens.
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

              

                // The attendance page's panel sends under "AttendanceFilters" and every other page
                // under "Filters". Both send this view as the sender and filters as an object.
                if (_PAGENAME == dailyAttendance)
                {
                    MessagingCenter.Send(this,"AttendanceFilters", filters);
                }
                else
                {
                    MessagingCenter.Send(this,"Filters", filters);
                }
                // PopAsync is not awaited here. The message has already been sent, so receivers
                // act before the popup closes.
                PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                // A failure anywhere above still closes the popup, and in that case no message is
                // sent.
                PopupNavigation.Instance.PopAsync(true);
            }
        }

        private async void Click_Reset(object sender, EventArgs e)
        {

            try
            { 
                // The loading overlay covers the list reload at the end of this method and is
                // hidden on both the success and failure paths.
                UserDialogs.Instance.ShowLoading("Reseting Filters...", MaskType.None);

                // Setting the checkboxes fires their handlers. The fields are also set directly,
                // so they hold the defaults either way.
                resign.IsChecked = true;
                active.IsChecked = true;
                inactive.IsChecked = false;
                resignthismonth.IsChecked = true;
                includeresign = true;
                includeactive = true;
                includeinactive = false;
                includeresignthismonth = true;
                // Font size 15 marks an unset date label; a picked date shows at size 12.
                doeto.FontSize = 15;
                doefrom.FontSize = 15;
                dorto.FontSize = 15;
                dorfrom.FontSize = 15;

                // The picker is moved only when it is not already on today, so resetStatus is
                // raised only when a date handler will run to clear it. The three date groups
                // below repeat this pattern.
                fromdor = DateTime.MinValue;
                if (dorfromdate.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    dorfromdate.Date = DateTime.Now;
                }
                dorfrom.Text = "M/Y";

                todor = DateTime.MinValue;
                if (todorselect.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    todorselect.Date = DateTime.Now;
                }
                dorto.Text = "M/Y";

                fromdoe = DateTime.MinValue;
                if (fromdateselected.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    fromdateselected.Date = DateTime.Now;
                }
                doefrom.Text = "M/Y";


                todoe = DateTime.MinValue;
                if (todoeselect.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    todoeselect.Date = DateTime.Now;
                }
                doeto.Text = "M/Y";

                // The service range title goes back to its prompt and both service values go back
                // to 0, the "nothing saved" value in loadfilters.
                servicemonthstatus.Title = "Please select a range";
                servicemonth.Value = 0;
                serviceMonth = 0;
                serviceMstatus = 0;
                // Gender is cleared both locally and in App, so Click_Done and the next
                // loadfilters both see no gender.
                maleselect = false;
                femaleselect = false;
                App.maleselect = false;
                App.femaleselect = false;
                maleimage.TintColor =Color.FromHex("#919AA3");
                femaleimage.TintColor = Color.FromHex("#919AA3");
                // The App lists are emptied and the dates set to MinValue, so no old choice
                // survives into Click_Done or the next opening.
                App.Companies.Clear();
                App.Departments.Clear();
                App.Designations.Clear();
                App.Locations.Clear();
                App.Shifts.Clear();
                App.fromdor = DateTime.MinValue;
                App.todor = DateTime.MinValue;
                App.fromdoe = DateTime.MinValue;
                App.todoe = DateTime.MinValue;

                // This refills the view model lists from ExecuteFilters, the same call the
                // constructor queues.
                await FilterforPagesViewModels.ExecuteFilters();

                UserDialogs.Instance.HideLoading();
            } 
            catch(Exception ex)
            {
                // If any step fails, the overlay is hidden and the panel is closed rather than
                // left half reset.
                UserDialogs.Instance.HideLoading();
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        private async void Click_Male(object sender, EventArgs e)
        {
            try
            {
                // Each tap flips the flag and swaps the icon between its selected and cleared
                // tints. Click_Female does the same for the female icon.
                if (maleselect == false)
                {
                    maleimage.TintColor = Color.FromHex("#0A98F4");

                    maleselect = true;
                }
                else
                {
                    maleimage.TintColor = Color.FromHex("#919AA3");
                    
                    maleselect = false;
                }
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        private async void Click_Female(object sender, EventArgs e)
        {
            try
            {
                if (femaleselect == false)
                {
                    femaleimage.TintColor = Color.FromHex("#0A98F4");
                    femaleselect = true;
                }
                else
                {
                    femaleimage.TintColor = Color.FromHex("#919AA3");
                    femaleselect = false;
                }
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
  
        private void CompanyTapped(object sender, EventArgs e)
        {
            try
            {
                // The tapped Frame's BindingContext is the Company row it shows. A tap flips
                // isCompanySelected and swaps the row's colors between the Select and Primary
                // button resources. A failed cast leads into the empty catch.
                Company company = ((sender as Frame).BindingContext as Company);
                if (company.isCompanySelected == false)
                {
                    company.isCompanySelected = true;
                    company.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    company.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }
                else
                {
                    company.isCompanySelected = false;
                    company.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    company.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }

            }
            catch (Exception ex)
            {
                
            }
        }

        private void DepartmentTapped(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first item of the new selection is toggled. SelectedItem is then
                // cleared so the same row can be tapped again. Any run with an empty selection
                // fails at the index and ends in the empty catch. Designation, Location and Shift
                // below follow the same pattern.
                Department department = e.CurrentSelection[0] as Department;
                if (department.isDepartmentSelected == false)
                {
                    department.isDepartmentSelected = true;
                    department.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    department.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }
                else
                {
                    department.isDepartmentSelected = false;
                    department.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    department.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                (sender as CollectionView).SelectedItem = null;
            }
            catch (Exception ex)
            { }
        }

        private void DesignationTapped(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            try
            {
                Designation designation = e.CurrentSelection[0] as Designation;
                if (designation.isDesignationSelected == false)
                {
                    designation.isDesignationSelected = true;
                    designation.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    designation.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }
                else
                {
                    designation.isDesignationSelected = false;
                    designation.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    designation.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                (sender as CollectionView).SelectedItem = null;
            }
            catch (Exception ex)
            {

            }

        }
 
        private void LocationTapped(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            try
            {
                Location location = e.CurrentSelection[0] as Location;
                if (location.isLocationSelected == false)
                {
                    location.isLocationSelected = true;
                    location.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    location.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }
                else
                {
                    location.isLocationSelected = false;
                    location.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    location.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                (sender as CollectionView).SelectedItem = null;
            }
            catch (Exception ex)
            {

            }
        }

        private void ShiftTapped(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            try
            {
                ShiftName shifts = e.CurrentSelection[0] as ShiftName;
                if (shifts.isShiftSelected == false)
                {
                    shifts.isShiftSelected = true;
                    shifts.Backgroundcolor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    shifts.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                }
                else
                {
                    shifts.isShiftSelected = false;
                    shifts.Backgroundcolor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    shifts.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                }
                (sender as CollectionView).SelectedItem = null;
            }
            catch (Exception ex)
            {

            }
        }
        
        private void DOE_FromDateSelected(object sender, DateChangedEventArgs e)
        {
            // If this run came from Click_Reset moving the picker, only the flag is cleared.
            // Otherwise the new date is stored for Click_Done and shown at 12 points. The other
            // three date handlers follow this pattern.
            if (resetStatus == false)
            {
                fromdoe = e.NewDate;
                // The label shows DateTime.ToString of the date, so its format follows the device
                // culture and includes a midnight time part.
                doefrom.Text = fromdoe.Date.ToString();
                doefrom.FontSize = 12;
            }
            else
            {
                resetStatus = false;
            }
        }

        private void DOE_ToDateSelected(object sender, DateChangedEventArgs e)
        {
            if (resetStatus == false)
            {
                todoe = e.NewDate;
                doeto.Text = todoe.Date.ToString();
                doeto.FontSize = 12;
            }
            else
            {
                resetStatus = false;
            }
        }

        private void DOR_FromDateSelected(object sender, DateChangedEventArgs e)
        {
            if (resetStatus == false)
            {
                fromdor = e.NewDate;
                dorfrom.FontSize = 12;
                dorfrom.Text = fromdor.Date.ToString();
            }
            else
            {
                resetStatus = false;
            }
        }

        private void DOR_ToDateSelected(object sender, DateChangedEventArgs e)
        {
            if (resetStatus == false)
            {
                todor = e.NewDate;
                dorto.Text = todor.Date.ToString();
                dorto.FontSize = 12;
            }
            else
            {
                resetStatus = false;
            }
        }

        private void resign_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            // NewValue is read through Value and stored as the flag that Click_Done sends. The
            // three handlers below do the same for their own checkboxes.
            includeresign = e.NewValue.Value;
        }

        private void active_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            includeactive = e.NewValue.Value;
        }

        private void inactive_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            includeinactive = e.NewValue.Value;
        }
        private void resignthismonth_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            includeresignthismonth = e.NewValue.Value;
        }

        #endregion
        /// <summary>
        /// "Under" stores 1 and "Over" 2, the codes the panel restores; any other title,
        /// including "Between", stores 3.
        /// </summary>
        private void ServiceMonth_SelectedIndexChanged(object sender, EventArgs e)
        {

            // SelectedItem is null when nothing is chosen, and that case also stores 3.
            var selectedValue = (sender as Picker).SelectedItem;

            if (selectedValue == "Under")
            {
                serviceMstatus = 1;
            }
            else if (selectedValue == "Over")
            {
                serviceMstatus = 2;
            }
            else
                serviceMstatus = 3;
        }
        private void servicemonth_ValueChanged(object sender, Telerik.XamarinForms.Input.NumericInput.ValueChangedEventArgs e)
        {
            // Convert.ToInt32 rounds a fractional value to the nearest whole number, with halves
            // going to the even one: 2.5 becomes 2 and 3.5 becomes 4.
            serviceMonth = Convert.ToInt32(e.NewValue);
        }
    }
}
