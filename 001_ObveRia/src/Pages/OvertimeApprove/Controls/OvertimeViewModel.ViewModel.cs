/*
 * Holds the view model's state: the request list, the list sent for approval or rejection, the
 * image gallery, and bindable properties for the chosen request, the form contents and the list
 * flags. Each settable property stores its value and raises a change notification. The constructor
 * wires those notifications back to the reload handler, so setting any of these properties also
 * triggers LoadOvertimeRequests.
 */
using MvvmHelpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using ObveRia.Models;
using System.Runtime.CompilerServices;
using XF.Material.Forms;

namespace ObveRia.Pages.OvertimeApprove.Controls
{
    public partial class OvertimeViewModel
    {
        public OvertimeViewModel()
        {
            // The three collections are created once here and exposed through get-only properties,
            // so the page and its bindings can hold the references for the life of the view model.
            Items = new ObservableCollection<OverTimeRequest>();
            TmpOtListForApproveReject = new List<OverTimeRequest>();
            ImageGallery = new ObservableCollection<HrImg>();

            // Comments starts empty, so ApproveSingleOT and RejectSingleOT refuse to send until
            // text is entered.
            ApproveForm = new ApproveFormDetails
            {
                Comments = "",
                IsChecked = false
            };

            RejectForm = new RejectFormDetails
            {
                Comments = "",
                IsChecked = false
            };

            // Subscribes to this object's own notifications, which covers every setter below,
            // including PullToRefreshCount.
            PropertyChanged += OnPullToRefreshCountPropertyChanged;
        }





        public ObservableCollection<OverTimeRequest> Items { get; }

        /// <summary>
        /// The page fills this with one request before each approve or reject call, and the send
        /// methods clear it afterwards.
        /// </summary>
        public List<OverTimeRequest> TmpOtListForApproveReject { get; }

        public ObservableCollection<HrImg> ImageGallery { get; }



        private string _listAction;

        public string ListAction
        {
            get => _listAction;
            set
            {
                _listAction = value;
                OnPropertyChanged();
            }
        }

        private OverTimeRequest _chosen;

        /// <summary>
        /// The request opened by tapping a card; approve and reject remove it from Items on
        /// success, and the gallery reads its photo.
        /// </summary>
        public OverTimeRequest Chosen
        {
            get => _chosen;
            set
            {
                _chosen = value;
                OnPropertyChanged();
            }
        }

        private bool _remarksIsChecked = false;

        public bool RemarksIsChecked
        {
            get => _remarksIsChecked;
            set
            {
                _remarksIsChecked = value;
                OnPropertyChanged();
            }
        }

    
    


        private Color _selectAllisCheckedColor = Color.Gray;

        public Color SelectAllisCheckedColor
        {
            get => _selectAllisCheckedColor;
            set
            {
                _selectAllisCheckedColor = value;
                OnPropertyChanged();
            }
        }
        
        private OverTimeRequest _newList;
        /// <summary>
        /// Holds the placeholder row added when a load returns no requests.
        /// </summary>
        public OverTimeRequest newList
        {
            get => _newList;
            set
            {
                _newList = value;
                OnPropertyChanged();
            }
        }
             
        private bool _hasNoRecords = false;
        public bool HasNoRecords
        {
            get => _hasNoRecords;
            set
            {
                _hasNoRecords = value;
                OnPropertyChanged();
            }
        }

        private bool _isAllChecked = false;
        /// <summary>
        /// True only after a load that produced the placeholder row; SelectAll reads it and then
        /// resets it.
        /// </summary>
        public bool isAllChecked
        {
            get => _isAllChecked;
            set
            {
                _isAllChecked = value;
                OnPropertyChanged();
            }
        }

        private int _pullToRefreshCount = 0;

        /// <summary>
        /// Incremented once per load; its change notification is what starts the follow-up reload
        /// handler.
        /// </summary>
        public int PullToRefreshCount
        {
            get => _pullToRefreshCount;
            set
            {
                _pullToRefreshCount = value;
                OnPropertyChanged();
            }
        }

        private ApproveFormDetails _approveForm;

        public ApproveFormDetails ApproveForm
        {
            get => _approveForm;
            set
            {
                _approveForm = value;
                OnPropertyChanged();
            }
        }

        private RejectFormDetails _rejectForm;

        public RejectFormDetails RejectForm
        {
            get => _rejectForm;
            set
            {
                _rejectForm = value;
                OnPropertyChanged();
            }
        }
    }
}
