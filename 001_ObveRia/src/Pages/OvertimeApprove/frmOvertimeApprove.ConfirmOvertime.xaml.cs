/*
 * Confirms one overtime request from the approval list and, on success, closes the page.
 * ConfirmOvertime looks up the list item by its attendance request ID. If that item allows a
 * double-OT choice, a popup is shown first and the confirm request is sent from the popup's
 * callback. Otherwise the request is sent straight away. Both paths build the same headers, apply
 * the same success test and reset the same item flags before a dialog pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveRia.BusinessLogic;
using ObveRia.Helper;
using ObveRia.Models.Local;
using ObveRia.Pages.OvertimeApprove.SingleorDoubleOT;
using ObveRia.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Telerik.XamarinForms.DataControls.ListView;
using Tan.Common.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApprove : ContentPage
    {
        public frmOvertimeApprove()
        {
            InitializeComponent();
            // The back button only pops this page from the navigation stack.
            button_previous_page.Clicked += button_previous_page_clicked;
        }

        private async void ConfirmOvertime(object item)
        {
            Dictionary<string, string> headers;
            string save_ot_result;

            // The match compares string forms, so the argument only has to print the same as
            // AttendanceRequestIDval, whatever its own type.
            var listitem = objList.Where(itm => itm.AttendanceRequestIDval.ToString() == item.ToString()).FirstOrDefault();

            if (listitem.hascheckboxdoubleOT)
            {
                // The lambda captures this flag, so only the first OnOTaddorRemove event from the
                // popup is handled and any later events are ignored.
                var firsttimesubscribe = true;

                var objOTchat = new SingleorDoubleOTPopupPage()
                {
                    OTWorkTimeStart = listitem.otworktimestart,
                    OTWorkTimeEnd = listitem.otworktimeend,
                    WorkStartTime = listitem.workingtimestart,
                    WorkEndTime = listitem.workingtimeend,
                    WorkingHoursEndExist = listitem.workinghoursend,
                    WorkingHoursStartExist = listitem.workinghoursstart,
                    RoundedOT = listitem.rounded_ot,

                    AllowedOTtype = listitem.ot_approved_all_type,
                    OTtypeString = listitem.ot_type,

                    OnOTaddorRemove =
                        async (objSender, arg) =>
                        {
                            if (firsttimesubscribe)
                            {
                                firsttimesubscribe = false;

                                // The popup is closed before the request is sent, so the result
                                // dialog appears over this page.
                                await Navigation.PopPopupAsync();

                                // Converting arg to a JToken lets the "ot" and "value" fields be
                                // read by name whatever the argument's runtime type is.
                                var otArgs = JToken.FromObject(arg);

                                // The request is submitted only when the event names this item's
                                // ot_id and value is true. A missing or null value counts as
                                // false; for example, ot "5" with ot_id 5 and value true submits.
                                if (otArgs["ot"]?.ToString() == listitem.ot_id.ToString() &&
                                    ((bool?)otArgs["value"] ?? false))
                                {
                                    headers = new Dictionary<string, string>
                                    {
                                        {"sessionid", App.sessionID},
                                        {"otsessionid", listitem.ot_apply_session_id},
                                        {"islastsession", listitem.is_ot_last_item.ToString()}
                                    };

                                    // A new business-logic instance is created for each
                                    // submission, and its raw string result is tested below.
                                    save_ot_result =
                                        await new OvertimeApproveBusinessLogic().SubmitOTConfirm(headers);

                                    // The result counts as success if it contains "true" or the
                                    // fixed Thai message, so an already-confirmed item is treated
                                    // like a fresh confirmation.
                                    if ((save_ot_result.Contains("true") ||
                                        save_ot_result.Contains("รายการนี้ถูกยืนยันไปแล้ว")))
                                    {
                                        // These flags are cleared so the item stops showing its
                                        // approve checkbox, spinner and selection state.
                                        listitem.checkboxApprove = false;
                                        listitem.ischeckOn = false;
                                        listitem.hastimeOTspinner = false;
                                        listitem.isSelectedVisible = false;

                                        objParent.listview.ClearSelection();
#pragma warning disable CS4014
                                        // The dialog is not awaited, which is why CS4014 is
                                        // suppressed; its OK callback pops this page.
                                        Dialog.btn_Popup(string.Concat(AppResource.OTsccess, " \n ",
                                            listitem.payrollcode), AppResource.Alert, AppResource.OK, null,
                                            async () => { await Navigation.PopAsync(); });
#pragma warning restore CS4014

                                    }
                                    else
                                    {
                                        Dialog.Alert(AppResource.OTUnSuccesss);
                                    }
                                }
                            }
                        }
                };

                // Nothing more runs here after the popup opens; submission happens only in
                // OnOTaddorRemove.
                await Navigation.PushPopupAsync(objOTchat);
            }
            else
            {
                // This path skips the OT type choice and sends the same three headers immediately.
                headers = new Dictionary<string, string>
                {
                    {"sessionid", App.sessionID},
                    {"otsessionid", listitem.ot_apply_session_id},
                    {"islastsession", listitem.is_ot_last_item.ToString()}
                };

                save_ot_result =
                    await new OvertimeApproveBusinessLogic().SubmitOTConfirm(headers);

                if ((save_ot_result.Contains("true") ||
                    save_ot_result.Contains("รายการนี้ถูกยืนยันไปแล้ว")))
                {
                    listitem.checkboxApprove = false;
                    listitem.ischeckOn = false;
                    listitem.hastimeOTspinner = false;
                    listitem.isSelectedVisible = false;

                    objParent.listview.ClearSelection();
#pragma warning disable CS4014

                    Dialog.btn_Popup(
                        string.Concat(AppResource.OTsccess, " \n ", listitem.payrollcode),
                        AppResource.Alert, AppResource.OK, null,
                        async () => { await Navigation.PopAsync(); });
#pragma warning restore CS4014
                }
                else
                {
                    Dialog.Alert(AppResource.OTUnSuccesss);
                }
            }
        }

        private async void button_previous_page_clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

    }
}
