/*
 * Two handlers that take a Task switch the directory's search filter: one hides it, unfocuses the
 * search bar and reruns OnAppearing; the other empties the employee list, shows the filter and
 * searches again.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObveRia.Pages.People_Directory
{    
	public partial class Peopledirectorypage : ContentPage
    {
        private void OnSearchClosed(Task task)
        {
            this.searchbarfilter.IsVisible = false;
            this.searchbar.Unfocus();
            OnAppearing();
        }

        private void OnSearchRestarted(Task task)
        {
            this.PeopledirectoryViewModel.employeeList.Clear();
            this.searchbarfilter.IsVisible = true;
            this.PerformSearch();
        }
    }
}
