/*
 * Declares static leave lists on LeaveApproveViewModel that every instance shares.
 */
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;
using ObveRia.Controls;
using ObveRia.Models.Local;
using ObveRia.Util;
using OBVERIA.ViewModels;
using Plugin.Multilingual;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PCLStorage;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObveRia.ViewModels.LeaveApproveViewModel
{
    public partial class LeaveApproveViewModel : BaseViewModel
    {
       
        /// <summary>
        /// Being static, these lists outlive any one view model.
        /// </summary>
        public static List<LeaveHistory> LST_LEAVE_HISTORY = new List<LeaveHistory>();
        public static List<LeaveRequest> GLOBAL_LEAVE_REQUEST_LIST = new List<LeaveRequest>();
    }

}
