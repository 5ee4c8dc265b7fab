/*
 * Supplies the fixed search-field choices: the constructor fills Filters from Getfilters, which
 * builds a new collection holding three entries, EmployeeName, EmployeeCode and PhoneNumber.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using System.Collections.ObjectModel;
using Local = ObveRia.Models.Local;

namespace ObveRia.ViewModels.SearchingforPagesViewModel
{
   public class SearchingforPagesViewModel
    {

        public SearchingforPagesViewModel()
        {
            Filters = Getfilters();
        }
        public ObservableCollection<SearchingforPagesModel> Filters { get; set; }
        /// <summary>
        /// Static, and returns a fresh collection on each call, so each instance gets its own list
        /// to change.
        /// </summary>
        public static ObservableCollection<SearchingforPagesModel> Getfilters()
        {
             return new ObservableCollection<SearchingforPagesModel>()
        {
            new SearchingforPagesModel
            {

               Filtername= "EmployeeName"
            },
             new SearchingforPagesModel
                {

                 Filtername= "EmployeeCode"
            },

            new SearchingforPagesModel
                {

                 Filtername= "PhoneNumber"
            }
        };
        }
    }
}
