/*
 * Two department-list handlers, one for iOS item taps and one for selection changes, toggle a
 * department's selected flag. Each refills tmpdepartment from App.Departments, flips
 * isDepartmentSelected on entries whose departmentname matches the chosen item, copies the result
 * into kpiviewmodel.Departments and clears the list's SelectedItem; any exception is swallowed.
 */
using System.Collections.Generic;
using System.Linq;
using ObveRia.Extensions;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;
using SelectionChangedEventArgs = Xamarin.Forms.SelectionChangedEventArgs;

namespace ObveRia.Pages.KPI
{
    public partial class KPIPage : ContentPage
    {

        private void DepartmentTappedIOS(object sender, ItemTapEventArgs e)
        {
            try
            {
                var item = ((Models.Local.Department)e.Item);

                tmpdepartment.Clear();
                App.Departments.ToList().ForEach(tmpdepartment.Add);

                foreach (var dp in tmpdepartment)
                {
                    // Matching is by name, so every entry sharing a name flips: two selected
                    // "Sales" entries both become unselected.
                    if (dp.departmentname == item.departmentname)
                    {
                        if (!dp.isDepartmentSelected)
                            dp.isDepartmentSelected = true;
                        else
                            dp.isDepartmentSelected = false;
                    }
                }

                // Clearing before AddRange replaces the contents rather than appending duplicates.
                kpiviewmodel.Departments.Clear();
                kpiviewmodel.Departments.AddRange(tmpdepartment);

                departmentlistView.SelectedItem = null;

            }
            catch 
            {

            }
        }

        private void listView_SelectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
          
            try
            {
                // A change with no new items leaves NewItems null, so this throws and the empty
                // catch exits with nothing changed.
                var item = ((Models.Local.Department)e.NewItems[0]);

                tmpdepartment.Clear();
                App.Departments.ToList().ForEach(tmpdepartment.Add);

                foreach (var dp in tmpdepartment)
                {
                    if (dp.departmentname == item.departmentname)
                    {
                        if (!dp.isDepartmentSelected)
                            dp.isDepartmentSelected = true;
                        else
                            dp.isDepartmentSelected = false;
                    }
                }

                kpiviewmodel.Departments.Clear();
                kpiviewmodel.Departments.AddRange(tmpdepartment);

                departmentlistView.SelectedItem = null;

            }
            catch 
            {
               
            }
        }
    }
}
