/*
 * Builds the fixed list of leave types for the off-day page. Each row pairs a display name with
 * total and taken day counts read from the shared StaticSettingModel.OffModel. The list is rebuilt
 * from OffModel on every call, and any failure while reading it gives an empty list instead of an
 * exception.
 */
using Acr.UserDialogs;
using CrossFAB.Controls;
using ObveRia.DAL;
using ObveRia.Helpers;
using ObveRia.Interfaces;
using ObveRia.Services;
using ObveRia.ViewModels;
using MvvmHelpers;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOffDay : ContentPage
    {
        /// <summary>
        /// Returns thirteen rows in the order written here. For example, if OffModel holds 14
        /// annual days in total and 3 used, the first row is Annual Leave with TotalDate 14 and
        /// TakenDate 3.
        /// </summary>
        private List<VM_OffDayModel> getDayoffModel()
        {
            // Every OffModel read happens inside this try, so if OffModel is null or a getter
            // throws, the caller gets no partially built list.
            try
            {
                // Labels are display text only and are not used as keys; the Hospitalization Leave
                // row takes its counts from the Sick_Leave fields.
                List<VM_OffDayModel> vmOffDayModel = new List<VM_OffDayModel>()
                {
                    new VM_OffDayModel{DayOffName = "Annual Leave", TotalDate = StaticSettingModel.OffModel.Annual_Leave_Total, TakenDate = StaticSettingModel.OffModel.Annual_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Emergency Leave",TotalDate = StaticSettingModel.OffModel.Emergency_Leave_Total, TakenDate = StaticSettingModel.OffModel.Emergency_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Hospitalization Leave",TotalDate = StaticSettingModel.OffModel.Sick_Leave_Total, TakenDate = StaticSettingModel.OffModel.Sick_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Marriage Leave",TotalDate = StaticSettingModel.OffModel.Marriage_Leave_Total, TakenDate = StaticSettingModel.OffModel.Marriage_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Maternity Leave",TotalDate = StaticSettingModel.OffModel.Maternity_Leave_Total, TakenDate = StaticSettingModel.OffModel.Maternity_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Paternity Leave",TotalDate = StaticSettingModel.OffModel.Paternity_Leave_Total, TakenDate = StaticSettingModel.OffModel.Paternity_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Study Leave",TotalDate = StaticSettingModel.OffModel.Study_Leave_Total, TakenDate = StaticSettingModel.OffModel.Study_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Compassionate Leave",TotalDate =StaticSettingModel.OffModel.Compassionate_Leave_Total, TakenDate = StaticSettingModel.OffModel.Compassionate_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Other",TotalDate = StaticSettingModel.OffModel.Emergency_Leave_Total, TakenDate = StaticSettingModel.OffModel.Emergency_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Examination Leave",TotalDate = StaticSettingModel.OffModel.Examination_Leave_Total, TakenDate = StaticSettingModel.OffModel.Examination_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Military Leave",TotalDate = StaticSettingModel.OffModel.Military_Leave_Total, TakenDate =StaticSettingModel.OffModel.Military_Leave_Used},
                    new VM_OffDayModel{DayOffName = "Maternity Furlough",TotalDate = StaticSettingModel.OffModel.Maternity_Furlough_Total, TakenDate = StaticSettingModel.OffModel.Maternity_Furlough_Used},
                    new VM_OffDayModel{DayOffName = "Unpaid Leave" ,TotalDate = StaticSettingModel.OffModel.Emergency_Leave_Total, TakenDate = StaticSettingModel.OffModel.Emergency_Leave_Used },

                };
                return vmOffDayModel;
            }
            catch
            {
                // An empty list rather than null, so a caller can bind or enumerate the result
                // without a null check.
                return new List<VM_OffDayModel>();
            }
        }
    }
}
