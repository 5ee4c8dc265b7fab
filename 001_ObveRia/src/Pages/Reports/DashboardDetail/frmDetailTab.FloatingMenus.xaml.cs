/*
 * Builds a tabbed attendance detail page. It first wires seven identical floating menus whose
 * items switch the visible tab. Then, when given a status, it loads the current month's attendance
 * rows from the mobile API and splits them into seven filtered tab lists. Each menu N pairs
 * MenuButtonN with CoverN: revealing the menu dims that cover to 0.2 opacity, and choosing an item
 * collapses the menu, restores the cover to full opacity and sets DashboardDetailTab.CurrentPage.
 * The data load is queued on the main thread, so the constructor returns before any list is
 * filled. When the load finishes, the status string picks the starting tab by child index, and any
 * failure during the load is reported in an alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using ObveRia.Models.Local;
using ObveRia.Util;
namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDetailTab : TabbedPage
    {
        /// <summary>
        /// Read once, when the page object is created, from whatever width the main page reports at
        /// that moment; later rotations or resizes do not update this value.
        /// </summary>
        public double deviceScreenWidth = Application.Current.MainPage.Width;
        /// <summary>
        /// Same one-time capture as the width above, so both fields describe the main page at
        /// construction time, not the page's current layout.
        /// </summary>
        public double deviceScreenHeight = Application.Current.MainPage.Height;
        /// <summary>
        /// Holds every row from the last successful load. Each tab list bound below is a separate
        /// filtered copy made with ToList, so replacing this field later does not change lists that
        /// are already bound.
        /// </summary>
        List<AttendanceDetail> AttendanceLog = new List<AttendanceDetail>();
        /// <summary>
        /// Request headers passed with the attendance call. The constructor adds a single key, and
        /// Dictionary.Add throws on a duplicate key, so that key may be added only once per page
        /// instance.
        /// </summary>
        Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// status picks the starting tab (attendance, absent, leave, late, earlyout, offday or
        /// pending) and, with dashboard, gates the data load. When either argument is null, only
        /// the menus are wired, every list stays unbound and no empty-state label is shown.
        /// </summary>
        public frmDetailTab(string status, JToken dashboard)
        {
            // Must run before anything else: the named menus, covers, lists and labels used below
            // are assigned by the generated component setup, so touching them earlier would
            // dereference null fields.
            InitializeComponent();
            // Covers only the synchronous wiring and the queueing of the load. The queued body
            // runs later on the main thread, after this handler has exited, so it needs its own
            // try.
            try
            {
              
                // First floating menu. When it is toggled, the handler reads isRevealed to pick
                // the cover opacity: 0.2 while the menu is revealed, 1 while it is hidden.
                MenuButton.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton.isRevealed == true)
                    {
                        Cover.Opacity = 0.2;
                    }
                    else
                    {
                        Cover.Opacity = 1;
                    }


                });

                // Every item handler runs the same three steps in order: collapse its own menu
                // with Collapse(200), set its own cover back to opacity 1, then change the current
                // tab. The cover is reset directly here rather than left to the ExtraCommand
                // handler.
                MenuNewAttendance.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    // Selection here goes through DashboardDetailTab and a named content page. The
                    // status mapping at the end of the load selects by position in Children
                    // instead, so renaming or reordering pages affects the two paths differently.
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                // Absent item: same collapse, reset and switch order, targeting AbsentContent.
                MenuNewAbsent.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.AbsentContent;
                }
                );
                MenuNewApprove.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.ApprovalContent;
                }
                );
                // Late item: targets LateContent, the page whose list keeps only working-day rows
                // (see the late filter in the load below).
                MenuNewLate.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.LateContent;
                }
                );
                MenuNewOff.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.DayoffContent;
                }
                );
                MenuNewOverTime.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                // Early item: targets EarlyOutContent. Like the late item, its list excludes
                // holidays and off days.
                MenuNewEarly.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.EarlyOutContent;
                }
                );
                // Pending item: targets PendingContent, whose list holds rows with
                // AttendancePending equal to 1.
                MenuNewPending.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.PendingContent;
                }
                );

                // Second floating menu. It repeats the first menu's pattern but is bound to
                // MenuButton2 and Cover2, so any change to one menu's behaviour must be copied
                // into all seven blocks.
                MenuButton2.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton2.isRevealed == true)
                    {
                        Cover2.Opacity = 0.2;
                    }
                    else
                    {
                        Cover2.Opacity = 1;
                    }


                });

                // Items of the second menu collapse MenuButton2 and reset Cover2. Mixing up the
                // numbered controls would leave another menu's cover dimmed.
                MenuNewAttendance2.OnClickCommand = new Command(async () =>
                {
                    MenuButton2.Collapse(200);
                    Cover2.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewAbsent2.OnClickCommand = new Command(async () =>
                {
                    MenuButton2.Collapse(200);
                    Cover2.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.AbsentContent;
                }
                );
                MenuNewApprove2.OnClickCommand = new Command(async () =>
                {
                    MenuButton2.Collapse(200);
                    Cover2.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.ApprovalContent;
                }
                );
                MenuNewLate2.OnClickCommand = new Command(async () =>
                {
                    MenuButton2.Collapse(200);
                    Cover2.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.LateContent;
                }
                );
                MenuNewOff2.OnClickCommand = new Command(async () =>
                {
                    MenuButton2.Collapse(200);
                    Cover2.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.DayoffContent;
                }
                );
                MenuNewOverTime2.OnClickCommand = new Command(async () =>
                {
                    MenuButton2.Collapse(200);
                    Cover2.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewEarly2.OnClickCommand = new Command(async () =>
                {
                    MenuButton2.Collapse(200);
                    Cover2.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.EarlyOutContent;
                }
                );
                // Last item of the second menu; the third block below follows the same layout.
                MenuNewPending2.OnClickCommand = new Command(async () =>
                {
                    MenuButton2.Collapse(200);
                    Cover2.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.PendingContent;
                }
                );

                // Third floating menu, paired with Cover3. Revealing it gives opacity 0.2, and
                // hiding it gives opacity 1.
                MenuButton3.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton3.isRevealed == true)
                    {
                        Cover3.Opacity = 0.2;
                    }
                    else
                    {
                        Cover3.Opacity = 1;
                    }


                });

                // Each item of the third menu collapses MenuButton3 before touching Cover3, the
                // same order as the other menus.
                MenuNewAttendance3.OnClickCommand = new Command(async () =>
                {
                    MenuButton3.Collapse(200);
                    Cover3.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewAbsent3.OnClickCommand = new Command(async () =>
                {
                    MenuButton3.Collapse(200);
                    Cover3.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.AbsentContent;
                }
                );
                MenuNewApprove3.OnClickCommand = new Command(async () =>
                {
                    MenuButton3.Collapse(200);
                    Cover3.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.ApprovalContent;
                }
                );
                MenuNewLate3.OnClickCommand = new Command(async () =>
                {
                    MenuButton3.Collapse(200);
                    Cover3.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.LateContent;
                }
                );
                MenuNewOff3.OnClickCommand = new Command(async () =>
                {
                    MenuButton3.Collapse(200);
                    Cover3.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.DayoffContent;
                }
                );
                MenuNewOverTime3.OnClickCommand = new Command(async () =>
                {
                    MenuButton3.Collapse(200);
                    Cover3.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewEarly3.OnClickCommand = new Command(async () =>
                {
                    MenuButton3.Collapse(200);
                    Cover3.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.EarlyOutContent;
                }
                );
                MenuNewPending3.OnClickCommand = new Command(async () =>
                {
                    MenuButton3.Collapse(200);
                    Cover3.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.PendingContent;
                }
                );

                // Fourth floating menu, paired with Cover4. It uses the same reveal-dims and
                // hide-restores rule on its own cover only.
                MenuButton4.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton4.isRevealed == true)
                    {
                        Cover4.Opacity = 0.2;
                    }
                    else
                    {
                        Cover4.Opacity = 1;
                    }


                });

                // Fourth-menu items touch only MenuButton4 and Cover4; the other menus' covers
                // keep whatever opacity they had.
                MenuNewAttendance4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse(200);
                    Cover4.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewAbsent4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse(200);
                    Cover4.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.AbsentContent;
                }
                );
                MenuNewApprove4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse(200);
                    Cover4.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.ApprovalContent;
                }
                );
                MenuNewLate4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse(200);
                    Cover4.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.LateContent;
                }
                );
                MenuNewOff4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse(200);
                    Cover4.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.DayoffContent;
                }
                );
                MenuNewOverTime4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse(200);
                    Cover4.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewEarly4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse(200);
                    Cover4.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.EarlyOutContent;
                }
                );
                MenuNewPending4.OnClickCommand = new Command(async () =>
                {
                    MenuButton4.Collapse(200);
                    Cover4.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.PendingContent;
                }
                );

                // Fifth floating menu, paired with Cover5, toggled through the same ExtraCommand
                // hook.
                MenuButton5.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton5.isRevealed == true)
                    {
                        Cover5.Opacity = 0.2;
                    }
                    else
                    {
                        Cover5.Opacity = 1;
                    }


                });

                // Fifth-menu items: collapse MenuButton5, reset Cover5 to 1, then switch the tab.
                MenuNewAttendance5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewAbsent5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.AbsentContent;
                }
                );
                MenuNewApprove5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.ApprovalContent;
                }
                );
                MenuNewLate5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.LateContent;
                }
                );
                MenuNewOff5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.DayoffContent;
                }
                );
                MenuNewOverTime5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewEarly5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.EarlyOutContent;
                }
                );
                MenuNewPending5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.PendingContent;
                }
                );

                // Sixth floating menu, paired with Cover6. The opacity choice depends solely on
                // MenuButton6.isRevealed.
                MenuButton6.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton6.isRevealed == true)
                    {
                        Cover6.Opacity = 0.2;
                    }
                    else
                    {
                        Cover6.Opacity = 1;
                    }


                });

                // Sixth-menu items follow the shared collapse, reset and switch order, using
                // MenuButton6 and Cover6.
                MenuNewAttendance6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewAbsent6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.AbsentContent;
                }
                );
                MenuNewApprove6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.ApprovalContent;
                }
                );
                MenuNewLate6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.LateContent;
                }
                );
                MenuNewOff6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.DayoffContent;
                }
                );
                MenuNewOverTime6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewEarly6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.EarlyOutContent;
                }
                );
                MenuNewPending6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.PendingContent;
                }
                );

                // Seventh and last floating menu, paired with Cover7.
                MenuButton7.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton7.isRevealed == true)
                    {
                        Cover7.Opacity = 0.2;
                    }
                    else
                    {
                        Cover7.Opacity = 1;
                    }


                });

                // Seventh-menu items collapse MenuButton7 and reset Cover7 before the tab changes.
                MenuNewAttendance7.OnClickCommand = new Command(async () =>
                {
                    MenuButton7.Collapse(200);
                    Cover7.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewAbsent7.OnClickCommand = new Command(async () =>
                {
                    MenuButton7.Collapse(200);
                    Cover7.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.AbsentContent;
                }
                );
                MenuNewApprove7.OnClickCommand = new Command(async () =>
                {
                    MenuButton7.Collapse(200);
                    Cover7.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.ApprovalContent;
                }
                );
                MenuNewLate7.OnClickCommand = new Command(async () =>
                {
                    MenuButton7.Collapse(200);
                    Cover7.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.LateContent;
                }
                );
                MenuNewOff7.OnClickCommand = new Command(async () =>
                {
                    MenuButton7.Collapse(200);
                    Cover7.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.DayoffContent;
                }
                );
                MenuNewOverTime7.OnClickCommand = new Command(async () =>
                {
                    MenuButton7.Collapse(200);
                    Cover7.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.attendanceContent;
                }
                );
                MenuNewEarly7.OnClickCommand = new Command(async () =>
                {
                    MenuButton7.Collapse(200);
                    Cover7.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.EarlyOutContent;
                }
                );
                // Last menu item wired. Once the menus are set up, the constructor moves on to the
                // conditional data load.
                MenuNewPending7.OnClickCommand = new Command(async () =>
                {
                    MenuButton7.Collapse(200);
                    Cover7.Opacity = 1;
                    DashboardDetailTab.CurrentPage = this.PendingContent;
                }
                );

                // Both arguments must be non-null for the load to be queued. Otherwise the page
                // shows the menus over unbound lists with every empty-state label still hidden.
                if (status != null && dashboard != null)
                {
      
                    // The single header entry sent with the attendance request. Because the guard
                    // above runs once per constructor call, Add is reached at most once per page.
                    headers.Add("currentMenu", "Dashboard Tab");
                    // The runtime platform is compared with a literal name. Only on iOS does the
                    // page get an icon, where the file name list.png is implicitly converted to a
                    // FileImageSource.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        this.Icon = (FileImageSource)"list.png";
                    }
                    // Queued onto the main thread so that the awaited HTTP call, and every
                    // ItemsSource and IsVisible update after it, run where UI changes are allowed.
                    // The constructor returns before this body completes.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Exceptions thrown in this body cannot reach the outer catch, which has
                        // already exited. This handler is therefore the only one for the request,
                        // the JSON parsing, the filtering and the tab lookup.
                        try
                        {
                            JObject pval = new JObject();
                            // The month key is a two-digit month, a dash and a four-digit year,
                            // taken from the device clock. For example, the third month of a year
                            // gives "03-" followed by that year.
                            pval.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                            // Posts pval together with the headers field. Awaiting the call yields
                            // the main thread until the response text arrives.
                            var att_result = await HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", pval, true, this.headers);
                            // Stores the parsed response on the page. JObject.Parse throws on text
                            // that is not a JSON object, and that exception ends in the alert
                            // below.
                            att_json = JObject.Parse(att_result);
                            // The response must carry a "data" property holding an array of
                            // attendance rows; if it is missing, the indexer returns null and the
                            // ToString call throws, which the catch below reports in an alert,
                            // leaving every list empty with no message labels shown.
                            List<AttendanceDetail> AttendanceLogs = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                            // Replaces the initial empty list, so every filter below reads the
                            // freshly loaded month.
                            this.AttendanceLog = AttendanceLogs;
                        
                            // Attendance tab takes rows with a positive AttendanceDay. Every tab
                            // uses the same rule: an empty result makes the tab's two message
                            // labels visible and leaves ItemsSource unset; otherwise the filtered
                            // list is bound.
                            List<AttendanceDetail> datAttendance = AttendanceLog.Where(x => x.AttendanceDay > 0).ToList();
                            if (datAttendance.Count() == 0)
                            {
                                this.lblatt.IsVisible = true;
                                this.lblattinfo.IsVisible = true;
                            }
                            else
                            {
                                ListAttendance.ItemsSource = datAttendance;
                            }

                     
                            // Absent tab takes rows with Absent above zero. A row can appear in
                            // several tabs: for example, AttendanceDay 1 with Late 10 on a working
                            // day appears under both attendance and late.
                            List<AttendanceDetail> datAbsent = AttendanceLog.Where(x => x.Absent > 0).ToList();
                            if (datAbsent.Count() == 0)
                            {
                                this.lblabsent.IsVisible = true;
                                this.lblabsentinfo.IsVisible = true;
                            }
                            else
                            {
                                ListAbsent.ItemsSource = datAbsent;
                            }

                        
                            //Leave
                            List<AttendanceDetail> datLeave = AttendanceLog.Where(x => x.LeaveDay > 0).ToList();
                            // Leave tab follows the same empty-or-bind rule, using rows where
                            // LeaveDay is above zero.
                            if (datLeave.Count() == 0)
                            {
                                this.lblleave.IsVisible = true;
                                this.lblleaveinfo.IsVisible = true;
                            }
                            else
                            {
                                ListLeave.ItemsSource = datLeave;
                            }

                     
                            // Late tab keeps only working days, so Holidays and OffDay must both
                            // be 0. A row with Late 15 and OffDay 1 is left out here and appears
                            // only under the off-day tab, while Late 15 with both flags at 0 is
                            // listed.
                            List<AttendanceDetail> datLate = AttendanceLog.Where(x => x.Late > 0 && x.Holidays == 0 && x.OffDay == 0).ToList();
                            if (datLate.Count() == 0)
                            {
                                this.lbllate.IsVisible = true;
                                this.lbllateinfo.IsVisible = true;
                            }
                            else
                            {
                                ListLate.ItemsSource = datLate;
                            }

                     
                            // Early-out uses the same working-day exclusion as late. Both tabs
                            // therefore ignore any lateness or early leaving recorded on a holiday
                            // or off day.
                            List<AttendanceDetail> datEarlyout = AttendanceLog.Where(x => x.EarlyOut > 0 && x.Holidays == 0 && x.OffDay == 0).ToList();
                            if (datEarlyout.Count() == 0)
                            {
                                this.lblearlyout.IsVisible = true;
                                this.lblearlyoutinfo.IsVisible = true;
                            }
                            else
                            {
                                ListEarlyout.ItemsSource = datEarlyout;
                            }

                        
                            // Off-day tab takes rows where either flag is positive, which is
                            // exactly the set excluded from late and early-out. For example,
                            // Holidays 1 with OffDay 0 still qualifies.
                            List<AttendanceDetail> datOffday = AttendanceLog.Where(x => x.OffDay > 0 || x.Holidays > 0).ToList();
                            if (datOffday.Count() == 0)
                            {
                                this.lbloffday.IsVisible = true;
                                this.lbloffdayinfo.IsVisible = true;
                            }
                            else
                            {
                                ListOffday.ItemsSource = datOffday;
                            }

                        
                            // Pending requires AttendancePending to equal exactly 1. Any other
                            // value, such as 0 or 2, counts as not pending.
                            List<AttendanceDetail> datPending = AttendanceLog.Where(x => x.AttendancePending == 1).ToList();
                            if (datPending.Count() == 0)
                            {
                                this.lblPending.IsVisible = true;
                                this.lblPendinginfo.IsVisible = true;
                            }
                            else
                            {
                                ListPending.ItemsSource = datPending;
                            }

                            // Maps status to a tab by its position in Children, so the child pages
                            // must stay in the order attendance, absent, leave, late, earlyout,
                            // offday, pending. For example, "late" selects Children[3].
                            if (status == "attendance")
                            {
                                this.CurrentPage = this.Children[0];
                            }
                            else if (status == "absent")
                            {
                                this.CurrentPage = this.Children[1];
                            }
                            else if (status == "leave")
                            {
                                this.CurrentPage = this.Children[2];
                            }
                            else if (status == "late")
                            {
                                this.CurrentPage = this.Children[3];
                            }
                            else if (status == "earlyout")
                            {
                                this.CurrentPage = this.Children[4];
                            }
                            else if (status == "offday")
                            {
                                this.CurrentPage = this.Children[5];
                            }
                            else if (status == "pending")
                            {
                                // A status matching no branch leaves the default tab selected. If
                                // the page has fewer children than the chosen index, the indexer
                                // throws and the alert below is shown.
                                this.CurrentPage = this.Children[6];
                            }
                        }
                        catch (Exception e)
                        {
                            // Shown on the main thread for any failure in the load. Lists bound
                            // before the failure keep their data, and the starting tab is left
                            // unchanged because the status mapping runs last.
                            await DisplayAlert("Error", "Unable to load attendance data. Please try again later.", "OK");
                        }

                    });
                }
            }
            catch (Exception e)
            {
              
            }
        }
    }
}
