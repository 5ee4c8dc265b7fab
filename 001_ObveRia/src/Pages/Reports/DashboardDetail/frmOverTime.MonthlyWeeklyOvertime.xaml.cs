/*
 * Shows a person's overtime in two parts: a summary built from the in-memory Constant.OverTime
 * timesheets, and a list of overtime items fetched from OvertimeServices for this month or this
 * week. OnAppearing builds the summary first, then checks the network and shows a loading dialog
 * before one fetch runs. The static Constant.thismonthweely flag picks the period, and the two
 * button handlers set it. Each fetch replaces ObjOverTimetems, binds it to OverTimelistView and
 * hides the loading dialog that OnAppearing opened.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ObveRia.DependencyServices;
using ObveRia.Helpers;
using ObveRia.Services.WebService;
using Plugin.Messaging;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.Pages.Reports.DashboardDetail
{
	public partial class frmOverTime : ContentPage
	{

		/// <summary>
		/// Holds the item list currently bound to OverTimelistView; each monthly or weekly fetch
		/// replaces it with a new collection rather than changing it in place.
		/// </summary>
		ObservableCollection<OverTimetems> ObjOverTimetems;

		public frmOverTime()
        {
            InitializeComponent();
            // Starts the total blank, so it stays empty when Constant.OverTime has no timesheets
            // and BindOvertime writes nothing.
            lblTotal.Text = "";
        }
		
		protected override void OnAppearing()
		{
			base.OnAppearing();
            // Reads only Constant.OverTime, which is already in memory, so the summary is rebuilt
            // on every appearance even without a network connection.
            BindOvertime();
			btnPngUp.BackgroundColor = (Color)App.Current.Resources["ButtonBackgroundOrangeColor"];
			if(Device.RuntimePlatform == Device.iOS)
			{
				btnPngUp.HeightRequest = 45;
				btnPngDown.HeightRequest = 45;
			}
			else
			{
				btnPngUp.HeightRequest = 35;
				btnPngDown.HeightRequest = 35;
			}
			// Only NetworkAccess.Internet counts as online; any other state, such as
			// ConstrainedInternet, Local or None, shows the alert instead and leaves the list as
			// it was.
			var current = Connectivity.NetworkAccess;
			if (current == NetworkAccess.Internet)
			{
				// The loading dialog opened here is closed at the end of GetMonthlyOvertime or
				// GetWeeklyOvertime, whichever runs.
				Acr.UserDialogs.UserDialogs.Instance.ShowLoading(ObveRia.Helpers.TranslateExtension.GetValueFromDic("pleasewait","Please Wait..."));
				// The flag is static, so the period chosen on an earlier visit decides which list
				// loads when the page appears again.
				if (Constant.thismonthweely == false)
				{
					GetMonthlyOvertime();
				}
				else
				{
					GetWeeklyOvertime();
				}
			}
			else
			{
				DependencyService.Get<IMessage>().ShortAlert(ObveRia.Helpers.TranslateExtension.GetValueFromDic("Internetconnectionnotavailable","Internet connection not available"));
			}

		}

		/// <summary>
		/// Returning true stops the default back navigation, so the page stays on the stack and a
		/// popup is pushed in its place.
		/// </summary>
		protected override bool OnBackButtonPressed()   // for Android only
		{
			OvertimeDayDetailsPopup objOvertimeDayDetailsPopup = new OvertimeDayDetailsPopup();
			Navigation.PushPopupAsync(objOvertimeDayDetailsPopup);
			return true;
		}
		void thismonthclick(System.Object sender, System.EventArgs e)
        {
			// Setting the shared flag makes later appearances of the page load the monthly list as
			// well as this one.
			Constant.thismonthweely = false;
			btnPngUp.BackgroundColor = (Color)App.Current.Resources["ButtonBackgroundOrangeColor"];
			btnPngDown.BackgroundColor = (Color)App.Current.Resources["HeaderColor"];
			GetMonthlyOvertime();
        }

		void thisweekclick(System.Object sender, System.EventArgs e)
		{
			// Setting the shared flag makes later appearances of the page load the weekly list as
			// well as this one.
			Constant.thismonthweely = true;
			btnPngDown.BackgroundColor = (Color)App.Current.Resources["ButtonBackgroundOrangeColor"];
            btnPngUp.BackgroundColor = (Color)App.Current.Resources["HeaderColor"];
			GetWeeklyOvertime();
		}

		/// <summary>
		/// monthoffset is passed to the service unchanged; every caller shown uses the default of
		/// 0.
		/// </summary>
		void GetMonthlyOvertime(int monthoffset = 0)
        {
			ObjOverTimetems = new ObservableCollection<OverTimetems>();
            OvertimeServices objOvertimeServices = new OvertimeServices();

			ActualDayLBL.Text = TranslateExtension.GetValueFromDic("Thismonth", "This month");
			OverAge.IsVisible = false;
			// Constant.RTC picks between the RTC and non-RTC service calls, which both take the
			// item id, the period value, the offset and the culture setting.
			if(Constant.RTC == true)
			{
				var ok = objOvertimeServices.GetMonthlyOvertimeItemDetailsRTC(Constant.MonthlyOverTimeWeelyItemID, Constant.MonthlyOverTime, monthoffset, Settings.currentculturegenral);
				// Replaces the empty collection created above with the returned items.
				ObjOverTimetems = new ObservableCollection<OverTimetems>(ok.AsEnumerable());
			}
			else
			{
				var ok = objOvertimeServices.GetMonthlyOvertimeItemDetails(Constant.MonthlyOverTimeWeelyItemID, Constant.MonthlyOverTime, monthoffset, Settings.currentculturegenral);
				ObjOverTimetems = new ObservableCollection<OverTimetems>(ok.AsEnumerable());
			}

			// Marks an item as tomorrow only when its AttendanceType is "DAY" and its from-date is
			// the day after today; every other item gets false. Every branch sets the same
			// background colour.
			foreach (OverTimetems itemlist in ObjOverTimetems)
			{
				if (Convert.ToDateTime(itemlist.AttendanceFromDate).Date == System.DateTime.Today.Date.AddDays(+1) && itemlist.AttendanceType == "DAY")
				{
					trOverTime.BackgroundColor = Color.FromHex("#36abec");
					itemlist.tomorrow = true;
				}
				else if (Convert.ToDateTime(itemlist.AttendanceFromDate).Date == System.DateTime.Today.Date && itemlist.AttendanceType == "DAY")
				{
					trOverTime.BackgroundColor = Color.FromHex("#36abec");
					itemlist.tomorrow = false;
				}
				else
				{
					trOverTime.BackgroundColor = Color.FromHex("#36abec");
					itemlist.tomorrow = false;
				}
			}
			// Assigning the new collection as ItemsSource replaces whatever list was shown before.
			OverTimelistView.ItemsSource = ObjOverTimetems;
			Acr.UserDialogs.UserDialogs.Instance.HideLoading();

		}
		void GetWeeklyOvertime(int weekoffset = 0)
        {
            ObjOverTimetems = new ObservableCollection<OverTimetems>();
            OvertimeServices objOvertimeServices = new OvertimeServices();
			// The label shows "This week : " followed by the Monday and Sunday dates that
			// GetWeekDate works out for the same offset.
			ActualDayLBL.Text = TranslateExtension.GetValueFromDic("ThisWeek","This week : ")+GetWeekDate(DayOfWeek.Monday, weekoffset) + " - " + GetWeekDate(DayOfWeek.Sunday, weekoffset);
			OverAge.IsVisible = false;
			if (Constant.RTC == true)
			{
				var ok = objOvertimeServices.GetMonthlyOvertimeItemDetailsRTC(Constant.MonthlyOverTimeWeelyItemID, Constant.WeeklyOvertime, weekoffset, Settings.currentculturegenral);
				ObjOverTimetems = new ObservableCollection<OverTimetems>(ok.AsEnumerable());
			}
			else
			{
				// In the non-RTC branch the period is passed as the literal "4", while the RTC
				// branch passes Constant.WeeklyOvertime.
				var ok = objOvertimeServices.GetMonthlyOvertimeItemDetails(Constant.MonthlyOverTimeWeelyItemID, "4", weekoffset, Settings.currentculturegenral);
				ObjOverTimetems = new ObservableCollection<OverTimetems>(ok.AsEnumerable());
			}

			// Uses the same tomorrow rule as the monthly list: only a "DAY" item dated the day
			// after today gets true.
			foreach (OverTimetems itemlist in ObjOverTimetems)
            {
                if (Convert.ToDateTime(itemlist.AttendanceFromDate).Date == System.DateTime.Today.Date.AddDays(+1) && itemlist.AttendanceType == "DAY")
                {
                    trOverTime.BackgroundColor = Color.FromHex("#36abec");
                    itemlist.tomorrow = true;
                }
                else if (Convert.ToDateTime(itemlist.AttendanceFromDate).Date == System.DateTime.Today.Date && itemlist.AttendanceType == "DAY")
                {
                    trOverTime.BackgroundColor = Color.FromHex("#36abec");
                    itemlist.tomorrow = false;
                }
                else
                {
                    trOverTime.BackgroundColor = Color.FromHex("#36abec");
                    itemlist.tomorrow = false;
                }
            }

			OverTimelistView.ItemsSource = ObjOverTimetems;
			Acr.UserDialogs.UserDialogs.Instance.HideLoading();

		}
		public String GetWeekDate(DayOfWeek which, int weekoffset = 0)
		{
			// weekoffset moves the reference day by whole weeks: -1 moves it back seven days, 1
			// moves it forward seven.
			DateTime now = System.DateTime.Now.AddDays(7 * weekoffset);
			// DayOfWeek counts Sunday as 0 through Saturday as 6.
			int todayIs = (int)now.DayOfWeek;
			int requiredDay = (int)which;

			// Both branches leave todayIs equal to requiredDay, so the offsets below depend only
			// on the requested day and today's weekday.
			if (todayIs < requiredDay)
				todayIs += (requiredDay - todayIs);
			else
				todayIs -= (todayIs - requiredDay);
			// The Monday is now plus (1 - weekday) days, and the Sunday is now plus (0 - weekday +
			// 7) days. On a Wednesday (3) that gives -2 and +4 days, so Monday through Sunday of
			// the current week. On a Sunday (0) it gives +1 and +7 days, so the range starts the
			// day after today. The dates are formatted as day, short month name and year with the
			// current culture.
			if (which == DayOfWeek.Monday)
				return now.AddDays(todayIs - (int)now.DayOfWeek).ToString("d-MMM-yyy");
			else
				return now.AddDays(todayIs - (int)now.DayOfWeek + 7).ToString("d-MMM-yyy");

		}

		void BindOvertime()
        {
            decimal totalWork = 0, totalOTWork = 0, totalOTwage = 0, Eightyshours = 0, twohundredhours = 0,thathours = 0, Allowance = 0;
            // Each entry in Constant.OverTime becomes one numbered row. The totals are declared
            // outside the loop, so they add up across all timesheets.
            int count = Constant.OverTime.Count;
            string prfname = string.Empty, prfrate = string.Empty, plantname = string.Empty;
            // When there are no timesheets, the existing rows and both total labels are left
            // untouched.
            if (count > 0)
            {
                int i = 0, seq = 1;
                // Clears the rows first so that repeated appearances of the page do not add
                // duplicate rows.
                lvOvertime.Children.Clear();
                foreach (ApproveTimesheetHistory appTimesheet in Constant.OverTime)
                {
                    // i never changes, so only the first pay group of each timesheet is read, both
                    // here and for the row labels below.
                    if (appTimesheet.PayGroups[i].Payitems.Count > 0)
                    {
                        bool overtimeScanned = false;
                        for (var j = 0; j < appTimesheet.PayGroups[i].Payitems.Count; j++)
                        {
                            // WAGES items add their PayGroupCount to totalWork, and that count,
                            // not a wage, is what goes into the final total.
                            if (appTimesheet.PayGroups[i].Payitems[j].PayGroupName == "WAGES")
                            {
                                totalWork = totalWork + Convert.ToDecimal(appTimesheet.PayGroups[i].Payitems[j].PayGroupCount);
                            }
                            else if (appTimesheet.PayGroups[i].Payitems[j].PayGroupName == "OVERTIME")
                            {
                                totalOT_Apply_Rate(Convert.ToDecimal(appTimesheet.PayGroups[i].Payitems[j].PayGroupCount), Convert.ToDecimal(appTimesheet.PayGroups[i].Payitems[j].PayGroupRate));
                                // OVERTIME items add their count to totalOTWork, which is not
                                // shown on the page.
                                totalOTWork = totalOTWork + Convert.ToDecimal(appTimesheet.PayGroups[i].Payitems[j].PayGroupCount);
                                // The pay items in the group are scanned once, at the first
                                // OVERTIME item found.
                                if (!overtimeScanned)
                                {
                                overtimeScanned = true;
                                foreach (PayItem payitem in appTimesheet.PayGroups[i].Payitems)
                                {
                                    // The inner scan matches on ParentPayCode rather than
                                    // PayGroupName and covers every item in the group, including
                                    // ones whose PayGroupName is not OVERTIME.
                                    if (payitem.ParentPayCode == "OVERTIME")
                                    {
                                        totalOTwage = totalOTwage + Convert.ToDecimal(payitem.PayGroupWage);
                                        if (prfname == "")
                                        {
                                            // Builds one line per overtime item. For example,
                                            // items "A" with count 2 at rate 10 and "B" with count
                                            // 1 at rate 15 give "A  2  @  10" and "B  1  @  15" on
                                            // two lines. The text keeps growing across timesheets.
                                            prfname = payitem.PayItemName + "  " + payitem.PayGroupCount + "  @  " + payitem.PayGroupRate;
                                        }
                                        else
                                        {
                                            prfname = prfname + "\n" + payitem.PayItemName + "  " + payitem.PayGroupCount + "  @  " + payitem.PayGroupRate;
                                        }
                                        // Overwritten for each matching item, so only the wage of
                                        // the last OVERTIME item found is kept.
                                        prfrate = payitem.PayGroupWage;
                                    }
                                    else if (payitem.ParentPayCode == "EIGHTYSHOT")
                                    {
                                        Eightyshours = Eightyshours + Convert.ToDecimal(payitem.PayGroupWage);

                                    }
                                    else if (payitem.ParentPayCode == "ONEHUNDREDROT")
                                    {
                                        twohundredhours = twohundredhours + Convert.ToDecimal(payitem.PayGroupWage);

                                    }
									else if (payitem.ParentPayCode == "THATBONUS")
									{
										thathours = thathours + Convert.ToDecimal(payitem.PayGroupWage);

									}
								}
                                }
                            }
                            else if (appTimesheet.PayGroups[i].Payitems[j].PayGroupName == "ALLOWANCE")
                            {
                                // Allowance items add their wage, not their count.
                                Allowance = Allowance + Convert.ToDecimal(appTimesheet.PayGroups[i].Payitems[j].PayGroupWage);
                            }
                        }
                    }

                    // Each row uses two auto-height rows and three star columns sized 1.6, 0.3 and
                    // 0.5, so the first column gets about two thirds of the width.
                    Grid grid = new Grid
                    {
                        ColumnSpacing = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        RowSpacing = 0,
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1.6, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) },

                            new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) }
                        }
                    };

                    // The row number starts at 1 and goes up by one after each timesheet is added.
                    Label seqlble = new Label
                    {
                        Text = seq + ".",
                        TextColor = (Color)App.Current.Resources["LabelTextOrangeColor"],
                        FontSize = 17,
                        FontFamily = (string)Application.Current.Resources["LatoSemiBold"]
                    };

                    Label prfnamelble = new Label
                    {
                        Text = appTimesheet.PayGroups[i].PayGroupName,
                        TextColor = (Color)App.Current.Resources["LabelTextGrayColor"],
                        FontSize = 17,
                        FontFamily = (string)Application.Current.Resources["RobotCondRegression"]

                    };
                    Label camper = new Label
                    {
                        Text = appTimesheet.PayGroups[i].PayGroupCount,

                        TextColor = (Color)App.Current.Resources["LabelTextGrayColor"],
                        FontSize = 17,
                        FontFamily = (string)Application.Current.Resources["RobotCondRegression"]
                    };
                    Label wage = new Label
                    {
                        Text = Settings.currencysymbol + "%" + appTimesheet.PayGroups[i].PayGroupWage,
                        TextColor = (Color)App.Current.Resources["LabelTextGrayColor"],
                        FontSize = 17,
                        FontFamily = (string)Application.Current.Resources["RobotCondRegression"]
                    };
                    // This hidden label holds the overtime text built so far, which includes lines
                    // from earlier timesheets as well as this one.
                    Label prfnamelble1 = new Label
                    {
                        IsVisible = false,
                        Text = prfname,
                        TextColor = (Color)App.Current.Resources["PrimaryTextColor"],
                        FontSize = 16,
                        FontFamily = (string)Application.Current.Resources["LatoRegular"]
                    };

                    Label prfrate1 = new Label
                    {
                        IsVisible = false,
                        Text = Settings.currencysymbol + "%" + prfrate,
                        TextColor = (Color)App.Current.Resources["PrimaryTextColor"],
                        FontSize = 16,
                        FontFamily = (string)Application.Current.Resources["LatoRegular"]
                    };

                    // Children.Add takes the column first and then the row, so the group name sits
                    // under the sequence number in column 0.
                    grid.Children.Add(seqlble, 0, 0);
                    grid.Children.Add(prfnamelble, 0, 1);
                    grid.Children.Add(camper, 1, 0);
                    grid.Children.Add(wage, 2, 0);

                    // The hidden labels share cells with the visible sequence number and count
                    // labels.
                    grid.Children.Add(prfnamelble1, 0, 0);
                    grid.Children.Add(prfrate1, 1, 0);

                    // Spanning both rows centres these labels against the two-line left cell.
                    Grid.SetRowSpan(seqlble, 2);
                    Grid.SetRowSpan(camper, 2);
                    Grid.SetRowSpan(wage, 2);

                    var contentView = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = {
							   grid

						   }
                    };

                    lvOvertime.Children.Add(contentView);
                    seq++;
                }
                // The totals are written once, after all rows are built. For example, wage counts
                // of 8, an overtime wage of 30 and an allowance of 5 give a total of 43.
                Allo_Grosspay_label.Text = Settings.currencysymbol + "%" + Allowance.ToPriceDecimal();
                lblTotal.Text = Settings.currencysymbol + "%" + (totalOTwage + totalWork + Allowance).ToPriceDecimal();

            }

        }

        void totalOT_Apply_Rate(decimal grosspay, decimal perhourrate)
        {
            decimal totalWork = grosspay;
        }
    }
}
