/*
 * A popup offering three sort choices for the people directory. Each button handler builds an
 * anonymous object with Field "asc", SortAssending true and a label, broadcasts it through
 * MessagingCenter under the message "OrderBy" with this page as the sender type, and then closes
 * the popup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using ObveRia.ViewModels.PeopleDirectoryViewModel;

namespace ObveRia.Pages.People_Directory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeopleDirectorySortingPopUpPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        PeopleDirectoryViewModel PeopledirectoryViewModel;
        public bool sortassending = true;

        public PeopleDirectorySortingPopUpPage()
        {
            InitializeComponent();
            // One new view model serves as both the XAML binding context and the stored field.
            BindingContext = PeopledirectoryViewModel = new PeopleDirectoryViewModel();

        }

        // Method to Sorting People Directory Employee Code
        private void Click_EmployeeCodeSorting(object sender, EventArgs e)
        {
            try
            {
                string Field = "asc";
                bool SortAssending = true;
                string ClassificationName = "By Employee Code";

                // Receivers read these values by property name, so renaming a local here renames
                // the property they must look up.
                dynamic SortingDetails = new { Field, SortAssending, ClassificationName };
                // A subscriber must register with this page type, object arguments and "OrderBy"
                // to receive this. Send runs its callbacks before the popup pops.
                MessagingCenter.Send<PeopleDirectorySortingPopUpPage, object>(this, "OrderBy", SortingDetails);
                PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {

            }
        }

        //Method to Sorting People Directory Employee Name
        private void Click_EmployeeNameSorting(object sender, EventArgs e)
        {

            try
            {
                string Field = "asc";
                bool SortAssending = true;
                // Only the label differs between the three handlers; the direction is always
                // ascending.
                string ClassificationName = "By Employee Name";

                dynamic SortingDetails = new { Field, SortAssending, ClassificationName };
                MessagingCenter.Send<PeopleDirectorySortingPopUpPage, object>(this, "OrderBy", SortingDetails);
                PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {

            }
            
        }

        //Method to Sorting People Directory Department
        private void Click_DepartmentSorting(object sender, EventArgs e)
        {
            try
            {
                string Field = "asc";
                bool SortAssending = true;
                string ClassificationName = "By Department";

                // Same payload shape as the other handlers, with the department label.
                dynamic SortingDetails = new { Field, SortAssending, ClassificationName };
                MessagingCenter.Send<PeopleDirectorySortingPopUpPage, object>(this, "OrderBy", SortingDetails);
                PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {

            }
        }

        // Default method called when the page is opened
        protected override void OnAppearing()
        {
        }
    }
}
