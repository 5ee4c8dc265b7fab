/*
 * Exposes the shared leave request list for binding and tracks one selected request, notifying
 * listeners only when the selection changes.
 */
using ObveRia.Models.Local;
using OBVERIA.ViewModels;
using System.Collections.ObjectModel;

namespace ObveRia.ViewModels.Pages
{
    public class LeaveRequestListPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Nothing is cached here; each read returns LeaveRequestInfoData.LeaveRequestList.
        /// </summary>
        public ObservableCollection<LeaveRequest> _LeaveRequestList
        {
            get { return LeaveRequestInfoData.LeaveRequestList; }
        }

        LeaveRequest selectedInfo;
        public LeaveRequest SelectedInfo
        {
            get
            {
                return this.selectedInfo;
            }
            set
            {
                // Re-assigning the same request is ignored, so no redundant SelectedInfo
                // notification fires.
                if (this.selectedInfo != value)
                {
                    this.selectedInfo = value;

                    this.OnPropertyChanged("SelectedInfo");

                }

            }
        }
    }
}
