/*
 * Handles checking of request rows: SelectItem flips one row's IsChecked and SelectAll sets
 * IsChecked on every row at once, in both cases skipping rows whose DocNo is null or empty.
 */
using Xamarin.Forms;
using Acr.UserDialogs;
using Xamarin.Essentials;

using MvvmHelpers;
using ObveRia.Models;
using ObveRia.DAL;
using ObveRia.Services;
using ObveRia.Class;

namespace ObveRia.Pages.OvertimeApprove.Controls
{
    public partial class OvertimeViewModel
    {
        #region Mechanism to select item from list
        public void SelectItem(OverTimeRequest _item) 
        {
            if(!string.IsNullOrEmpty(_item.DocNo))
            { 
                _item.IsChecked = !_item.IsChecked;
            }
        }
        #endregion



        #region Select all or diselect all listview items
        /// <summary>
        /// RemarksIsChecked is set to the inverse of isAllChecked; when isAllChecked is true every
        /// row is checked, otherwise every row is unchecked. isAllChecked is then reset to false,
        /// so after a load with real rows each call unchecks them.
        /// </summary>
        public  void SelectAll()
        {
            RemarksIsChecked = isAllChecked == false;

            if (!RemarksIsChecked) // is currently unchecked, with RemarksIsChecked = isAllChecked == false;
            {
                foreach (var item in Items)
                {
                    if (!string.IsNullOrEmpty(item.DocNo))
                    {
                        item.IsChecked = true;
                    }
                }
            }
            else
            {
                foreach (var item in Items)
                {
                    if (!string.IsNullOrEmpty(item.DocNo))
                    {
                        item.IsChecked = false;
                    }
                }
            }

            isAllChecked = false;
        }
        #endregion
    }
}
