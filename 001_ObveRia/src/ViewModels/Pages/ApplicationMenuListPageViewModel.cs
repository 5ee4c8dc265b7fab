/*
 * Exposes the shared application menu groups for binding and tracks one selected group, raising a
 * change notification only when the selection changes.
 */
using ObveRia.Models.Local;
using OBVERIA.ViewModels;
using System.Collections.ObjectModel;

namespace ObveRia.ViewModels.Pages
{
    public class ApplicationMenuListPageViewModel : BaseViewModel
    {
        /// <summary>
        /// No collection is stored here; each read returns
        /// ApplicationMenuInfoData.ApplicationMenuList.
        /// </summary>
        public ObservableCollection<ApplicationMenuGroup> _ApplicationMenuList
        {
            get { return ApplicationMenuInfoData.ApplicationMenuList; }
        }

        ApplicationMenuGroup selectedInfo;
        public ApplicationMenuGroup SelectedInfo
        {
            get
            {
                return this.selectedInfo;
            }
            set
            {
                // Assigning the current value again does nothing, so SelectedInfo is not
                // re-announced.
                if (this.selectedInfo != value)
                {
                    this.selectedInfo = value;

                    this.OnPropertyChanged("SelectedInfo");

                }

            }
        }
    }
}
