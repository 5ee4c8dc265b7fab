/*
 * Holds the bindable state for the duty swap screens: filter text, three pickable dates, approval
 * status and remarks, shift IDs for requester, substitute and approver, and four lists of DutySwap
 * records. Every bindable property except EmployeeImage writes through the inherited SetProperty,
 * so views read and change these values only through the properties. The class is partial, so
 * these fields and properties are shared with the other parts of the same view model. The service
 * client, navigation handle and result fields are held here for that shared use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObveRia.Models.Local;
using Xamarin.Forms;
using ObveRia.Services.DutySwapService;
using Xamarin.Essentials;
using System.Resources;
using ObveRia.Services;
using Plugin.Messaging;
using Newtonsoft.Json.Linq;

namespace ObveRia.ViewModels.DutySwapViewModel
{
    public partial class DutySwapViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        /// <summary>
        /// Filter string for the lists; like most properties here it stores its value through
        /// SetProperty rather than assigning the field directly.
        /// </summary>
        public string FilterText
        {
            get { return _FilterText; }
            set
            {
                SetProperty(ref _FilterText, value);
            }
        }
        /// <summary>
        /// Starts at the saved travel date when that date is today or later, otherwise at today's
        /// date; for example a saved date of yesterday yields today, while a saved date three days
        /// ahead is kept as is.
        /// </summary>
        DateTime selected_date = ObveRia.Helpers.Settings.TaTravelDate >= DateTime.Now.Date ? ObveRia.Helpers.Settings.TaTravelDate : DateTime.Now.Date;
        public DateTime Selected_Date
        {
            get { return selected_date; }
            set { SetProperty(ref selected_date, value); }
        }

        /// <summary>
        /// Same starting rule as the requester date, but a separate field, so changing one picked
        /// date never moves the others.
        /// </summary>
        DateTime substitute_selected_date = ObveRia.Helpers.Settings.TaTravelDate >= DateTime.Now.Date ? ObveRia.Helpers.Settings.TaTravelDate : DateTime.Now.Date;
        public DateTime Substitute_Selected_Date
        {
            get { return substitute_selected_date; }
            set { SetProperty(ref substitute_selected_date, value); }
        }

        DateTime approver_substitute_selected_date = ObveRia.Helpers.Settings.TaTravelDate >= DateTime.Now.Date ? ObveRia.Helpers.Settings.TaTravelDate : DateTime.Now.Date;
        public DateTime Approver_Substitute_Selected_Date
        {
            get { return approver_substitute_selected_date; }
            set { SetProperty(ref approver_substitute_selected_date, value); }
        }

        /// <summary>
        /// Flags for the empty-list label and the busy indicator; both start false until set.
        /// </summary>
        bool _LblNoRecordVisible;
        public bool LblNoRecordVisible
        {
            get { return _LblNoRecordVisible; }
            set { SetProperty(ref _LblNoRecordVisible, value); }
        }
        bool _BusyIndicator;
        public bool BusyIndicator
        {
            get { return _BusyIndicator; }
            set { SetProperty(ref _BusyIndicator, value); }
        }
        public int ApproveStatus
        {
            get { return _ApproveStatus; }
            set { SetProperty(ref _ApproveStatus, value); }
        }
        public string ApproveReason
        {
            get { return _ApproveReason; }
            set { SetProperty(ref _ApproveReason, value); }
        }


        /// <summary>
        /// Each shift ID starts at 0 and keeps that value until something assigns it.
        /// </summary>
        int _RequesterShiftID =0;
        public int RequesterShiftID
        {
            get { return _RequesterShiftID; }
            set { SetProperty(ref _RequesterShiftID, value); }
        }

        int _SubstituteShiftID = 0;
        public int SubstituteShiftID
        {
            get { return _SubstituteShiftID; }
            set { SetProperty(ref _SubstituteShiftID, value); }
        }

        int _ApproverShiftID = 0;
        public int ApproverShiftID
        {
            get { return _ApproverShiftID; }
            set { SetProperty(ref _ApproverShiftID, value); }
        }
        int _ApproverSubstituteShiftID = 0;
        public int ApproverSubstituteShiftID
        {
            get { return _ApproverSubstituteShiftID; }
            set { SetProperty(ref _ApproverSubstituteShiftID, value); }
        }

        int _RequestType = 0;
        public int RequestType
        {
            get { return _RequestType; }
            set { SetProperty(ref _RequestType, value); }
        }

        public string ApproverRemark
        {
            get { return _ApproverRemark; }
            set { SetProperty(ref _ApproverRemark, value); }
        }

        /// <summary>
        /// Four separate lists back the team member, request, approve and final-approve views;
        /// setting a property swaps in a whole new collection instead of editing the old one.
        /// </summary>
        ObservableCollection<DutySwap> _TeamMemberListSource;
        public ObservableCollection<DutySwap> TeamMemberListSource
        {
            get { return _TeamMemberListSource; }
            set { SetProperty(ref _TeamMemberListSource, value); }
        }
        ObservableCollection<DutySwap> _DutySwappedFinalApproveListSource;
        public ObservableCollection<DutySwap> DutySwappedFinalApproveListSource
        {
            get { return _DutySwappedFinalApproveListSource; }
            set { SetProperty(ref _DutySwappedFinalApproveListSource, value); }
        }
        ObservableCollection<DutySwap> _DutySwapApproveListSource;
        public ObservableCollection<DutySwap> DutySwapApproveListSource
        {
            get { return _DutySwapApproveListSource; }
            set { SetProperty(ref _DutySwapApproveListSource, value); }
        }
        ObservableCollection<DutySwap> _DutySwapRequestListSource;

        public ObservableCollection<DutySwap> DutySwapRequestListSource
        {
            get { return _DutySwapRequestListSource; }
            set { SetProperty(ref _DutySwapRequestListSource, value); }
        }

		/// <summary>
		/// Row index starts at 0.
		/// </summary>
		int _currentRow = 0;
		object T;
		JObject dutySwap_json;
		/// <summary>
		/// Public result fields are plain fields, so assigning them does not go through SetProperty
		/// the way the bound properties do.
		/// </summary>
		public List<DutySwap> ret_object;
		public DutySwap ret_object_team_member_list;
		public List<DutySwap> ret_dutySwapApprove_object;

		private INavigation Navigation;
		private const string ResourceId = "ObveRia.Resources.AppResources";
		/// <summary>
		/// Client for the duty swap service, typed by its interface so any implementation can be
		/// assigned here.
		/// </summary>
		ObveRia.Services.DutySwapService.IDutySwapService Data_Client;
        /// <summary>
        /// Plain auto-property, unlike the others, so assigning it does not pass through
        /// SetProperty.
        /// </summary>
        public ImageSource EmployeeImage { get; set; }

    }
}
