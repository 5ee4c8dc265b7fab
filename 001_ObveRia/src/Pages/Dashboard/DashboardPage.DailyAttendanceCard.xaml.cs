/*
 * Builds, in code, the dashboard card that shows one attendance record at a time from
 * objDashboardDetail, picked by ChildIndex. A single method reads the record's fields by key and
 * turns the date and punch times into labels. It also picks fallback shift times, status badges
 * and holiday or off-day text from the record's numeric flags. The left and right arrows change
 * ChildIndex and call the same method again, so moving between records rebuilds the whole card
 * rather than updating views in place. The card goes into stkDailyAttendanceList and the badge row
 * into fframe; both are cleared at the start of each rebuild and filled only at the very end, and
 * any exception on the way is caught, shown as a generic alert and reported through
 * GlobalFunctions.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataControls;
using MvvmHelpers;
using Xamarin.Essentials;
using ImageCircle.Forms.Plugin.Abstractions;
using PCLStorage;
using ObveRia.Util;
using ObveRia.Helpers;
using Telerik.XamarinForms.DataVisualization.Chart;
using Telerik.XamarinForms.Input;
using XF.Material.Forms.UI.Dialogs.Configurations;
using XF.Material.Forms.UI.Dialogs;
using ObveRia.Pages.Payslip;
using Rg.Plugins.Popup.Extensions;
using Plugin.LatestVersion;
using FFImageLoading.Svg.Forms;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        #region showdashboard detail code     
        /// <summary>
        /// Rebuilds the whole day card for the record at ChildIndex in objDashboardDetail: shift
        /// name, date line, check-in and check-out blocks, and a footer row of status badges. Each
        /// call clears and repopulates stkDailyAttendanceList and fframe, so calling it again after
        /// changing ChildIndex replaces the card rather than stacking a second one.
        /// </summary>
        private void showDashboardDetail()
        {
            // Returns early only when the list exists and is empty. A null objDashboardDetail
            // passes this test and fails later on the indexer inside the try block, where the
            // generic alert is shown and the exception is reported.
            if (((objDashboardDetail != null) && (objDashboardDetail.Count() <= 0)))
            {
                // Nothing is cleared on this path, so whatever card was on screen before stays
                // there when the list comes back empty.
                return;
            }
            // All view building runs on the main thread, because the arrow taps call back into
            // this method and the method may also be reached from a background continuation.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Both containers are cleared before any view is added, and the only adds come at
                // the end of this block. So an exception anywhere in between leaves the card area
                // and the badge row empty rather than half drawn.
                try
                {
                    // The index is captured once so every field read below comes from the same
                    // record, even though the tap handlers change ChildIndex before they recurse.
                    int index = ChildIndex;

                    // Both containers are cleared before anything is added, so each record
                    // produces exactly one card and one footer row.
                    stkDailyAttendanceList.Children.Clear();
                    // fframe holds only the badge row; it is emptied together with the card so the
                    // two never show parts of different records.
                    fframe.Children.Clear();
                    // DateTime.TryParse without a culture argument uses the current culture, so
                    // the same AttDate text can be read differently on devices with different
                    // regional settings.
                    string strAttDate = objDashboardDetail[index]["AttDate"].ToString();
                    // If AttDate does not parse, TryParse still writes its out value, leaving
                    // DateTime.MinValue rather than the current time. The header would then show
                    // January 01 and that day's weekday.
                    var strAttDate1 = DateTime.Now;
                    DateTime.TryParse(strAttDate, out strAttDate1);
                    // Every font family in this method follows the same three-way choice: iOS
                    // takes the font's registered name, Android takes the file name followed by
                    // #Roboto, and any other platform takes a path under Assets/Fonts.
                    Label shiftName = new Label
                    {
                        Text = (string)objDashboardDetail[index]["ShiftName"],
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("3EFFF2"),
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                    };
                    // The date line is made of three labels sharing Medium size and white text:
                    // the full month name from "MMMM", the two-digit day, and the weekday, so they
                    // read as one line.
                    Label strReleasedDateMonth = new Label
                    {
                        Text = strAttDate1.ToString("MMMM"),
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("FFF"),
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Light" : (Device.RuntimePlatform == Device.Android ? "Roboto-Light.ttf#Roboto" : "Assets/Fonts/Roboto-Light.ttf#Roboto"),
                    };
                    // In the format "dd ," the space and the comma are literal, so day 5 becomes
                    // "05 ," and the weekday label that follows completes the line.
                    Label strReleasedDate = new Label
                    {
                        Text = strAttDate1.ToString("dd ,"),
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("FFF"),
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Light" : (Device.RuntimePlatform == Device.Android ? "Roboto-Light.ttf#Roboto" : "Assets/Fonts/Roboto-Light.ttf#Roboto"),
                    };
                    // "dddd" gives the full weekday name in the current culture, so like the month
                    // name it follows the device language.
                    Label strReleasedDateDay = new Label
                    {
                        Text = strAttDate1.ToString("dddd"),
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("FFF"),
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                    };
                    // The cake starts hidden; a child with IsVisible false takes no room in the
                    // StackLayout, so ordinary days show the date line without a gap at its end.
                    var imgCake = new SvgCachedImage
                    {
                        Source = "birthday_gif.gif",
                        WidthRequest = 20,
                        HeightRequest = 20,
                        IsVisible = false,
                    };
                    // The cake shows on every record whose day and month match App.DOB, whatever
                    // the year, so birthdays recur in each year the user pages through.
                    if (App.DOB.Day == strAttDate1.Day && App.DOB.Month == strAttDate1.Month)
                    {
                        // Only day and month are compared, so a leap-day DOB matches only records
                        // from leap years.
                        imgCake.IsVisible = true;
                    }
                    // The cake is the last child, so when shown it sits right after the weekday on
                    // the same row.
                    StackLayout stackReleasedDate = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Orientation = StackOrientation.Horizontal,
                        Children = { strReleasedDateMonth, strReleasedDate, strReleasedDateDay, imgCake }
                    };

                    // The 45-unit left padding indents the shift name and the date line together
                    // from the card's left edge.
                    StackLayout GreateingData = new StackLayout
                    {
                        Padding = new Thickness(45, 0, 0, 0),
                        Orientation = StackOrientation.Vertical,
                        Children = { shiftName, stackReleasedDate }
                    };
                    // Both arrow images are 16 by 16 with a transparent background; the taps are
                    // caught by the padded stacks around them, not by the images, so the touch
                    // area is larger than the icon.
                    Image imgLeft = new Image
                    {
                        Source = "move_left.png",
                        WidthRequest = 16,
                        HeightRequest = 16,
                        BackgroundColor = Color.Transparent
                    };
                    // The right arrow mirrors the left one; its stack pads 20 on the inner side
                    // and 15 on the outer side.
                    Image imgRight = new Image
                    {
                        Source = "move_right.png",
                        WidthRequest = 16,
                        HeightRequest = 16,
                        BackgroundColor = Color.Transparent
                    };
                    // With padding 15 on the left and 20 on the right around the 16-unit image,
                    // this tappable stack is at least 51 units wide. StartAndExpand pushes it to
                    // the left end of the arrow row.
                    StackLayout leftStack = new StackLayout
                    {
                        Padding = new Thickness(15, 0, 20, 0),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children = { imgLeft }
                    };
                    // The left arrow moves to the previous record. The guard stops at index 0, so
                    // tapping the first record does nothing.
                    var leftStackRecognizer = new TapGestureRecognizer();
                    // The handler reads ChildIndex at tap time, not the captured index, so it
                    // starts from the current position.
                    leftStackRecognizer.Tapped += (s, ee) =>
                    {
                        // ChildIndex is zero-based; at 0 the tap is ignored and no rebuild is
                        // queued.
                        if (ChildIndex > 0)
                        {
                            // The index is changed before the call so that the rebuild reads the
                            // new position when it captures index.
                            ChildIndex = ChildIndex - 1;
                            // The redraw is not immediate: showDashboardDetail queues its work
                            // with BeginInvokeOnMainThread, so the new card is built after this
                            // handler returns. The Clear calls then remove the old views together
                            // with this recognizer.
                            showDashboardDetail();
                        }
                    };
                    // A fresh recognizer is attached on every rebuild; the previous one leaves
                    // with the stack it belonged to when the container is cleared.
                    leftStack.GestureRecognizers.Add(leftStackRecognizer);

                    // EndAndExpand places this stack at the right end of the row, opposite
                    // leftStack.
                    StackLayout rightStack = new StackLayout
                    {
                        Padding = new Thickness(20, 0, 15, 0),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children = { imgRight }
                    };
                    // The right arrow moves to the next record and stops at the last index,
                    // Count() - 1.
                    var rightStackRecognizer = new TapGestureRecognizer();
                    rightStackRecognizer.Tapped += (s, ee) =>
                    {
                        // Count() is evaluated on each tap, so the bound follows the list as it
                        // stands at that moment; with 7 records the last index allowed is 6.
                        if (ChildIndex < objDashboardDetail.Count() - 1)
                        {
                            // Same order as the left arrow: move the index first, then queue the
                            // rebuild.
                            ChildIndex = ChildIndex + 1;
                            showDashboardDetail();
                        }
                    };
                    // Like the left arrow, the recognizer goes on the stack, not on the image.
                    rightStack.GestureRecognizers.Add(rightStackRecognizer);
                    // At either end the arrow is hidden by setting its opacity to 0, but it stays
                    // in the layout. This keeps the middle block in the same place, and the tap
                    // handlers above still guard the bounds. With a single record, both arrows are
                    // hidden.
                    var i = objDashboardDetail.Count() - 1;
                    // Example with 3 records: i is 2, so index 0 hides only the left arrow, index
                    // 1 hides neither, and index 2 hides only the right arrow.
                    if (ChildIndex == 0)
                    {
                        imgLeft.Opacity = 0;
                    }
                    if (ChildIndex == i)
                    {
                        imgRight.Opacity = 0;
                    }

                    // The Check In caption comes from TranslateExtension, while the badge texts
                    // further down are fixed English strings.
                    Label inlabel = new Label
                    {
                        Text = TranslateExtension.CheckIn,
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("709EDB"),
                    };

                    // The source icon depends on an exact, case-sensitive match with "Mobile". Any
                    // other machine name, including an empty one, shows the terminal icon.
                    Image imgTimeInIcon = new Image
                    {
                        Source = objDashboardDetail[index]["MachineName"].ToString() == "Mobile" ? "map_flag.png" : "print.png",
                        HeightRequest = 12,
                        WidthRequest = 12,
                        Opacity = 0.5,
                    };

                    // InTime is read as text; its length, not the result of the parse, decides
                    // between a recorded time and the faded shift placeholder further down.
                    var sInTime = objDashboardDetail[index]["InTime"].ToString();
                    // An empty or unparseable InTime leaves sInTime1 as DateTime.MinValue, so
                    // "h:mm" gives "12:00" and "tt" gives "AM" in the current culture. The
                    // empty-string branch below overwrites that text.
                    DateTime sInTime1 = System.DateTime.Now;
                    DateTime.TryParse(sInTime, out sInTime1);

                    // This empty StackLayout is only a starting value; both branches below replace
                    // it, so it is never the one shown.
                    StackLayout InTimeStackMenu = new StackLayout();

                    // The source icon is attached only when a check-in time exists, so a day with
                    // no punch shows the bare Check In label.
                    if (sInTime.Length > 0)
                    {
                        // With a punch, the caption row carries the Check In text and the source
                        // icon side by side.
                        StackLayout inTimeStackMenu = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { inlabel, imgTimeInIcon }
                        };
                        // Only the caption row is chosen here; the time digits get their own
                        // stacks further down.
                        InTimeStackMenu = inTimeStackMenu;
                    }
                    else
                    {
                        StackLayout inTimeStackMenu = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { inlabel }
                        };
                        InTimeStackMenu = inTimeStackMenu;
                    }

                    // "h:mm" is a 12-hour clock without a leading zero, so 14:05 shows as "2:05",
                    // and the AM/PM marker goes to its own smaller label.
                    Label inTimeData = new Label
                    {
                        Text = sInTime1.ToString("h:mm"),
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : (Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#Roboto" : "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto"),
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 32,
                        TextColor = Color.FromHex("FFF")
                    };
                    // "tt" gives the culture's AM/PM designator, upper-cased here; a culture with
                    // no designator leaves this label empty. End alignment and the 10-unit bottom
                    // margin keep it low beside the 32-point digits.
                    Label inTimeDataAM = new Label
                    {
                        Text = sInTime1.ToString("tt").ToUpper(),
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        VerticalOptions = LayoutOptions.End,
                        Margin = new Thickness(0, 0, 0, 10),
                        TextColor = Color.FromHex("FFF")
                    };
                    // The stripe is 3 units high with a corner radius of 1.5, half its height, so
                    // both ends are fully rounded; it runs under the hour digits as an underline.
                    BoxView baeStripe = new BoxView
                    {
                        IsEnabled = true,
                        HeightRequest = 3,
                        WidthRequest = 70,
                        CornerRadius = 1.5,
                        BackgroundColor = Color.FromHex("#4080FF"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    // With no check-in, a placeholder time is shown at low opacity. It uses the
                    // shift's start time, or 9:00 AM when ShiftIn is null. A shift value like
                    // "8:30 AM" is split on the space into "8:30" and "AM".
                    if (sInTime.Length == 0)
                    {
                        // This test chooses between the shift's own start time and the fixed 9:00
                        // AM default.
                        if (objDashboardDetail[index]["ShiftIn"] != null)
                        {
                            // A ShiftIn value with no space makes index 1 throw. The catch reports
                            // it and keeps the card, leaving whatever text was already set.
                            try
                            {
                                // Unlike the ShiftOut path, there is no empty-string test here, so
                                // an empty ShiftIn splits into one piece and goes straight to the
                                // catch.
                                var shiftIn = Convert.ToString(objDashboardDetail[index]["ShiftIn"]);
                                // Only the first two pieces are used: "8:30 AM" gives "8:30" and
                                // "AM", extra words are ignored, and two spaces in a row make the
                                // second piece empty.
                                var TimeinDayNotation = shiftIn.Split(' ');
                                inTimeData.Text = TimeinDayNotation[0];
                                inTimeDataAM.Text = TimeinDayNotation[1];
                            }
                            catch (Exception ex)
                            {
                                // Reporting here stays inside this inner catch, so the card is
                                // still drawn and no alert is shown.
                                GlobalFunctions.SendToAppCenter(ex);
                            }
                        }
                        else
                        {
                            // The default is written as two parts, the same shape as a split shift
                            // value.
                            inTimeData.Text = "9:00";
                            inTimeDataAM.Text = "AM";

                        }
                        // The faded opacity marks the value as an expected time rather than a
                        // recorded punch.
                        inTimeData.Opacity = 0.17;
                        inTimeDataAM.Opacity = 0.17;
                        baeStripe.Opacity = 0.19;

                    }
                    // TimeInHours holds only the digits, so the stripe placed under it in
                    // InTimeStack lines up with the time column and not with the AM/PM label.
                    StackLayout TimeInHours = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { inTimeData }
                    };
                    // Spacing 0 keeps the stripe directly under the digits.
                    StackLayout InTimeStack = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Vertical,
                        Children = { TimeInHours, baeStripe }
                    };
                    // The check-out column is built the same way as check-in, with OutMachineName,
                    // OutTime and ShiftOut in place of the check-in fields.
                    Label outlabel = new Label
                    {
                        Text = TranslateExtension.CheckOut,
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("709EDB"),
                    };

                    // The icon uses the same exact "Mobile" test as check-in, but against
                    // OutMachineName, so the two columns can show different sources for the same
                    // day.
                    Image imgTimeOuttn = new Image
                    {
                        Source = objDashboardDetail[index]["OutMachineName"].ToString() == "Mobile" ? "map_flag.png" : "print.png",
                        HeightRequest = 12,
                        WidthRequest = 12,
                        Opacity = 0.5,
                    };

                    // Check-out follows the same rules as check-in: a missing or unparseable value
                    // parses to MinValue, and the source icon appears only when a time exists.
                    var sOutTime = objDashboardDetail[index]["OutTime"].ToString();
                    DateTime sOutTime1 = System.DateTime.Now;
                    DateTime.TryParse(sOutTime, out sOutTime1);

                    // As with check-in, this empty stack is only a starting value that both
                    // branches replace.
                    StackLayout OutTimeStackMenu = new StackLayout();

                    // With a check-out time the source icon is shown; with none, only the Check
                    // Out caption.
                    if (sOutTime.Length > 0)
                    {
                        StackLayout outTimeStackMenu = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { outlabel, imgTimeOuttn }
                        };
                        OutTimeStackMenu = outTimeStackMenu;
                    }
                    else
                    {
                        StackLayout outTimeStackMenu = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { outlabel }
                        };
                        OutTimeStackMenu = outTimeStackMenu;
                    }

                    // The text comes from the parsed OutTime in the same "h:mm" format as the
                    // check-in digits.
                    Label outTimeData = new Label
                    {
                        IsEnabled = true,
                        Text = sOutTime1.ToString("h:mm"),
                        FontSize = 32,
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : (Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#Roboto" : "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto"),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("FFF")
                    };
                    // The designator label mirrors inTimeDataAM, including its low placement
                    // beside the large digits.
                    Label outTimeDataPM = new Label
                    {
                        IsEnabled = true,
                        Text = sOutTime1.ToString("tt").ToUpper(),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        VerticalOptions = LayoutOptions.End,
                        Margin = new Thickness(0, 0, 0, 10),
                        TextColor = Color.FromHex("FFF")
                    };
                    // outBaeStripe has the same size, rounding and colour as the check-in stripe,
                    // so both columns look alike.
                    BoxView outBaeStripe = new BoxView
                    {
                        IsEnabled = true,
                        HeightRequest = 3,
                        WidthRequest = 70,
                        CornerRadius = 1.5,
                        BackgroundColor = Color.FromHex("#4080FF"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    // With no check-out, the shift end time is shown faded, or 5:00 PM when
                    // ShiftOut is null. A non-null but empty ShiftOut leaves the MinValue-derived
                    // text in place.
                    if (sOutTime.Length == 0)
                    {
                        // This test chooses between the shift's own end time and the fixed 5:00 PM
                        // default.
                        if ((objDashboardDetail[index]["ShiftOut"]) != null)
                        {
                            // Convert.ToString turns the field into text before the empty test and
                            // the split.
                            var shiftOut = Convert.ToString(objDashboardDetail[index]["ShiftOut"]);
                            // An empty ShiftOut skips the split, so neither text is replaced, but
                            // the faded opacities set below still apply.
                            if (!String.IsNullOrEmpty(shiftOut))
                            {
                                // As on the check-in path, a ShiftOut with no space makes index 1
                                // throw; the catch reports it and keeps the card.
                                try
                                {
                                    // A value like "6:00 PM" yields "6:00" and "PM", in the same
                                    // way as the ShiftIn split.
                                    var TimeinDayNotation = shiftOut.Split(' ');
                                    outTimeData.Text = TimeinDayNotation[0];
                                    outTimeDataPM.Text = TimeinDayNotation[1];
                                }
                                catch (Exception ex)
                                {
                                    // As on the check-in side, this report stays local and the
                                    // card is still drawn.
                                    GlobalFunctions.SendToAppCenter(ex);
                                }
                            }
                        }
                        else
                        {
                            // Fixed defaults used when ShiftOut is null.
                            outTimeData.Text = "5:00";
                            outTimeDataPM.Text = "PM";

                        }
                        // Same faded levels as the check-in placeholder: 0.17 for the text and
                        // 0.19 for the stripe.
                        outTimeData.Opacity = 0.17;
                        outTimeDataPM.Opacity = 0.17;
                        outBaeStripe.Opacity = 0.19;
                    }

                    // The check-out stacks repeat the check-in nesting: digits above the stripe,
                    // then the designator beside them.
                    StackLayout timeOutHours = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { outTimeData }
                    };
                    StackLayout OutTimeStack = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Vertical,
                        Children = { timeOutHours, outBaeStripe }
                    };

                    // Spacing 5 separates the digits-and-stripe column from the AM/PM label.
                    StackLayout TimeInandData = new StackLayout
                    {
                        Spacing = 5,
                        Orientation = StackOrientation.Horizontal,
                        Children = { InTimeStack, inTimeDataAM }
                    };

                    StackLayout TimeOutandData = new StackLayout
                    {
                        Spacing = 5,
                        Orientation = StackOrientation.Horizontal,
                        Children = { OutTimeStack, outTimeDataPM }
                    };
                    // StartAndExpand and EndAndExpand push the check-in column to the left and the
                    // check-out column to the right once they share the time row.
                    StackLayout InTimeCheckInMarkStack = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Spacing = 0,
                        Orientation = StackOrientation.Vertical,
                        Children = { InTimeStackMenu, TimeInandData }
                    };
                    StackLayout OutTimeCheckInMarkStack = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Spacing = 0,
                        Orientation = StackOrientation.Vertical,
                        Children = { OutTimeStackMenu, TimeOutandData }
                    };
                    // holidayOffday is the middle block between the arrows. By default it holds
                    // the two time columns, and it is replaced further down by a single large
                    // label on a holiday or off day with no punches.
                    StackLayout holidayOffday = new StackLayout();
                    // The casts to Double throw if OffDay or Holidays are missing or non-numeric.
                    // Here "||" means the time row is built unless both values are positive.
                    if (((Double)(objDashboardDetail[index]["OffDay"]) <= 0 || (Double)(objDashboardDetail[index]["Holidays"]) <= 0))
                    {
                        // FillAndExpand lets the time row take all the width left between the two
                        // arrow stacks.
                        StackLayout timeInData = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children = { InTimeCheckInMarkStack, OutTimeCheckInMarkStack }
                        };
                        // Only this branch gives holidayOffday the time row; otherwise it stays
                        // the empty stack created above.
                        holidayOffday = timeInData;
                    }


                    // Badges are appended to this horizontal row as their tests pass, so their
                    // left-to-right order follows the order of the checks below.
                    StackLayout stackFooterData = new StackLayout
                    {
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Horizontal,
                    };

                    // This wrapper is given EndAndExpand and Center, which place the badge row
                    // toward the end of its parent and in the middle vertically.
                    StackLayout footerLabelStack = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                    };
                    // Each badge below is added in a fixed order: Absent, OnDuty, Late, EarlyOut,
                    // LeaveDay, OFF Day, Holiday. A day can show several badges at once.
                    if ((Double)(objDashboardDetail[index]["Absent"]) > 0)
                    {
                        // Every badge uses a 16 by 16 BoxView with corner radius 8, half its size,
                        // which draws a filled circle as the colour dot.
                        BoxView absentColorView = new BoxView
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            WidthRequest = 16,
                            HeightRequest = 16,
                            CornerRadius = 8,
                            BackgroundColor = Color.FromHex("#F96094")
                        };

                        // Badge texts are fixed strings in Micro size and white, unlike the
                        // translated captions above.
                        Label absentColorLabel = new Label
                        {
                            Text = "Absent",
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                            VerticalOptions = LayoutOptions.Center,
                            TextColor = Color.FromHex("#FFF")
                        };

                        // A 5-unit left margin keeps each badge apart from the one before it, and
                        // spacing 4 sits between the dot and its text.
                        StackLayout AbsentStackData = new StackLayout
                        {
                            Margin = new Thickness(5, 0, 0, 0),
                            Spacing = 4,
                            Orientation = StackOrientation.Horizontal,
                            Children = { absentColorView, absentColorLabel }
                        };
                        // The badge is wrapped twice more; the outer stack centres it vertically
                        // within the footer row.
                        StackLayout AbsentData = new StackLayout
                        {
                            Children = { AbsentStackData }
                        };
                        // Every badge shares this outer wrapper: horizontal and centred both ways.
                        StackLayout AbsentStackView = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = { AbsentData }
                        };

                        // Absent is checked first, so when shown it is the leftmost badge.
                        stackFooterData.Children.Add(AbsentStackView);
                    }
                    // OnDuty is cast to int and is not checked for an empty string first, so an
                    // empty or fractional JSON value makes this cast fail. Unlike the fields
                    // below, Absent has no empty-string guard either.
                    if ((int)objDashboardDetail[index]["OnDuty"] > 0)
                    {
                        // OnDuty uses the platform's built-in green for its dot.
                        BoxView onDutyColorView = new BoxView
                        {
                            HeightRequest = 16,
                            WidthRequest = 16,
                            CornerRadius = 8,
                            BackgroundColor = Color.Green,
                            HorizontalOptions = LayoutOptions.Start
                        };
                        // Same Micro white label as the Absent badge, with the text OnDuty.
                        Label onDutyColorLabel = new Label
                        {
                            Text = "OnDuty",
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            TextColor = Color.FromHex("#FFF"),
                            VerticalOptions = LayoutOptions.Center,
                            FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        };
                        StackLayout onDutyStackLable = new StackLayout
                        {
                            Margin = new Thickness(5, 0, 0, 0),
                            Spacing = 4,
                            Orientation = StackOrientation.Horizontal,
                            Children = { onDutyColorView, onDutyColorLabel }
                        };
                        StackLayout onDutyData = new StackLayout
                        {
                            Children = { onDutyStackLable },
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 10
                        };
                        StackLayout onDutyStackView = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = { onDutyData }
                        };
                        // OnDuty is the second badge in the row whenever it appears.
                        stackFooterData.Children.Add(onDutyStackView);
                     }

                    // The empty-string test comes before the cast, so an empty Late field skips
                    // the badge instead of throwing.
                    if (objDashboardDetail[index]["Late"].ToString() != "" && (Double)(objDashboardDetail[index]["Late"]) > 0)
                    {

                        // Late uses the built-in purple; its badge needs a non-empty, positive
                        // value.
                        BoxView LateColorView = new BoxView
                        {
                            HeightRequest = 16,
                            WidthRequest = 16,
                            CornerRadius = 8,
                            BackgroundColor = Color.Purple,
                            HorizontalOptions = LayoutOptions.Start
                        };
                        Label LateColorLabel = new Label
                        {
                            Text = "Late",
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            TextColor = Color.FromHex("#FFF"),
                            VerticalOptions = LayoutOptions.Center,
                            FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        };
                        StackLayout LateStackLable = new StackLayout
                        {
                            Margin = new Thickness(5, 0, 0, 0),
                            Spacing = 4,
                            Orientation = StackOrientation.Horizontal,
                            Children = { LateColorView, LateColorLabel }
                        };
                        StackLayout LateData = new StackLayout
                        {
                            Children = { LateStackLable },
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 10
                        };
                        StackLayout LateStackView = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = { LateData }
                        };
                        // Late comes after Absent and OnDuty in the row.
                        stackFooterData.Children.Add(LateStackView);
                     }

                    // EarlyOut uses the same empty-then-positive test as Late, so an empty field
                    // skips the badge rather than throwing.
                    if (objDashboardDetail[index]["EarlyOut"].ToString() != "" && (Double)(objDashboardDetail[index]["EarlyOut"]) > 0)
                    {
                        // EarlyOut uses the built-in orange for its dot.
                        BoxView EarlyOutColorView = new BoxView
                        {
                            HeightRequest = 16,
                            WidthRequest = 16,
                            CornerRadius = 8,
                            BackgroundColor = Color.Orange,
                            HorizontalOptions = LayoutOptions.Start
                        };
                        Label EarlyOutColorLabel = new Label
                        {
                            Text = "EarlyOut",
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            TextColor = Color.FromHex("#FFF"),
                            VerticalOptions = LayoutOptions.Center,
                            FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        };

                        StackLayout EarlyOutStackLable = new StackLayout
                        {
                            Margin = new Thickness(5, 0, 0, 0),
                            Spacing = 4,
                            Orientation = StackOrientation.Horizontal,
                            Children = { EarlyOutColorView, EarlyOutColorLabel }
                        };
                        StackLayout EarlyOutData = new StackLayout
                        {
                            Children = { EarlyOutStackLable }
                        };
                        // This outer stack reuses the name LateStackView, but it is a local of
                        // this block and holds the EarlyOut badge, separate from the one in the
                        // Late block.
                        StackLayout LateStackView = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = { EarlyOutData }
                        };
                        stackFooterData.Children.Add(LateStackView);
                    }

                    // LeaveDay follows the same empty-then-positive guard; its dot is #FFA25B.
                    if (objDashboardDetail[index]["LeaveDay"].ToString() != "" && (Double)(objDashboardDetail[index]["LeaveDay"]) > 0)
                    {
                        BoxView leaveDayColorView = new BoxView
                        {
                            HeightRequest = 16,
                            WidthRequest = 16,
                            CornerRadius = 8,
                            BackgroundColor = Color.FromHex("#FFA25B"),
                            HorizontalOptions = LayoutOptions.Start
                        };
                        Label leaveDayColorLabel = new Label
                        {
                            Text = "LeaveDay",
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            TextColor = Color.FromHex("#FFF"),
                            VerticalOptions = LayoutOptions.Center,
                            FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        };
                        StackLayout LeaveDayStackLable = new StackLayout
                        {
                            Margin = new Thickness(5, 0, 0, 0),
                            Spacing = 4,
                            Orientation = StackOrientation.Horizontal,
                            Children = { leaveDayColorView, leaveDayColorLabel }
                        };
                        StackLayout leaveDayData = new StackLayout
                        {
                            Children = { LeaveDayStackLable }
                        };
                        StackLayout leaveDayStackView = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = { leaveDayData }
                        };
                        stackFooterData.Children.Add(leaveDayStackView);
                    }
                    // OffDay and Holidays share the dot colour #53D0FF, so only the text tells
                    // those two badges apart.
                    if (objDashboardDetail[index]["OffDay"].ToString() != "" && (Double)(objDashboardDetail[index]["OffDay"]) > 0)
                    {

                        BoxView offdayColorView = new BoxView
                        {
                            HeightRequest = 16,
                            WidthRequest = 16,
                            CornerRadius = 8,
                            BackgroundColor = Color.FromHex("#53D0FF"),
                            HorizontalOptions = LayoutOptions.Start
                        };
                        Label offdayColorLabel = new Label
                        {
                            Text = "OFF Day",
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            TextColor = Color.FromHex("#FFF"),
                            VerticalOptions = LayoutOptions.Center,
                            FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        };
                        StackLayout offdayStackLable = new StackLayout
                        {
                            Margin = new Thickness(5, 0, 0, 0),
                            Spacing = 4,
                            Orientation = StackOrientation.Horizontal,
                            Children = { offdayColorView, offdayColorLabel }
                        };
                        StackLayout offdayData = new StackLayout
                        {
                            Children = { offdayStackLable }
                        };
                        StackLayout offdayStackView = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = { offdayData }
                        };
                        stackFooterData.Children.Add(offdayStackView);
                    }
                    // Holiday is the last badge checked, so it ends the row when present.
                    if (objDashboardDetail[index]["Holidays"].ToString() != "" && (Double)(objDashboardDetail[index]["Holidays"]) > 0)
                    {
                        BoxView holidayColorView = new BoxView
                        {
                            HeightRequest = 16,
                            WidthRequest = 16,
                            CornerRadius = 8,
                            BackgroundColor = Color.FromHex("#53D0FF"),
                            HorizontalOptions = LayoutOptions.Start
                        };
                        Label holidayColorLabel = new Label
                        {
                            Text = "Holiday",
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            TextColor = Color.FromHex("#FFF"),
                            VerticalOptions = LayoutOptions.Center,
                            FontFamily = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" : (Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#Roboto" : "Assets/Fonts/Roboto-Regular.ttf#Roboto"),
                        };
                        StackLayout holidayStackLable = new StackLayout
                        {
                            Margin = new Thickness(5, 0, 0, 0),
                            Spacing = 4,
                            Orientation = StackOrientation.Horizontal,
                            Children = { holidayColorView, holidayColorLabel }
                        };
                        StackLayout holidayData = new StackLayout
                        {
                            Children = { holidayStackLable }
                        };
                        StackLayout holidayStackView = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = { holidayData }
                        };
                        stackFooterData.Children.Add(holidayStackView);
                    }
                    // On a holiday or off day, a recorded punch shows the middle block with its
                    // times. Without a punch it is hidden, and the two blocks below replace it with
                    // a text label. On a normal day it shows the check-in and check-out times.
                    if ((Double)(objDashboardDetail[index]["Holidays"]) > 0 || (Double)(objDashboardDetail[index]["OffDay"]) > 0)
                    {
                        // InTime and OutTime are read here with string casts rather than the
                        // ToString calls used above; either one being non-empty counts as a punch.
                        if (!string.IsNullOrEmpty((string)objDashboardDetail[index]["InTime"]) || !string.IsNullOrEmpty((string)objDashboardDetail[index]["OutTime"]))
                        {
                            holidayOffday.IsVisible = true;
                        }
                        else
                        {
                            // A hidden block stays in daysStackLable; the two label blocks below
                            // replace it in the cases they cover.
                            holidayOffday.IsVisible = false;
                        }
                    }
                    else
                    {
                        // On a normal day the block is always shown, even with no punches, so the
                        // faded shift times appear.
                        holidayOffday.IsVisible = true;
                    }
                    // A holiday with no punches replaces the middle block with the Gazette text.
                    // It is built as a new layout, so the IsVisible setting above does not carry
                    // over.
                    if (objDashboardDetail[index]["Holidays"].ToString() != "" && (Double)(objDashboardDetail[index]["Holidays"]) > 0                         && string.IsNullOrEmpty((string)objDashboardDetail[index]["InTime"])                         && string.IsNullOrEmpty((string)objDashboardDetail[index]["OutTime"]))
                    {
                        // This branch needs a positive Holidays value and both punch fields empty,
                        // the same cases that hid the block above.
                        StackLayout holidayData = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal
                        };
                        // The text is whatever Convert.ToString gives for the Gazette field, in
                        // Large size. Thickness(0, 20) puts 20 units above and below and none at
                        // the sides, and CenterAndExpand centres it between the arrows.
                        holidayData.Children.Add(new Label { Text = Convert.ToString(objDashboardDetail[index]["Gazette"]), FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : (Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#Roboto" : "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto"), FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), Margin = new Thickness(0, 20), HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.FromHex("#91cfd8") });
                        // Reassigning holidayOffday drops the earlier block, which has not been
                        // added to any parent yet.
                        holidayOffday = holidayData;
                    }
                    // This check runs after the holiday check, so when both Holidays and OffDay
                    // are positive, the "OFF Day" label wins.
                    if (objDashboardDetail[index]["OffDay"].ToString() != "" && (Double)(objDashboardDetail[index]["OffDay"]) > 0                         && string.IsNullOrEmpty((string)objDashboardDetail[index]["InTime"])                         && string.IsNullOrEmpty((string)objDashboardDetail[index]["OutTime"]))
                    {
                        StackLayout offDayData = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal
                        };
                        // Same styling as the Gazette label, but with the fixed text "OFF Day".
                        offDayData.Children.Add(new Label { Text = "OFF Day", FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : (Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#Roboto" : "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto"), FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), Margin = new Thickness(0, 20), HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.FromHex("#91cfd8") });
                        // When both flags are positive this assignment replaces the Gazette block
                        // built just before.
                        holidayOffday = offDayData;
                    }
                    // The middle block is added here, after every replacement above, so this is
                    // the instance that is shown.
                    StackLayout daysStackLable = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        Children = { leftStack, holidayOffday, rightStack }
                    };
                
                    // stackDate places the header (shift name and date line) above the arrow row,
                    // 20 units apart, and centres the pair vertically.
                    StackLayout stackDate = new StackLayout
                    {
                        Spacing = 20,
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children = { GreateingData, daysStackLable }
                    };

                    // The badge row goes into fframe rather than into the card, so it is laid out
                    // separately from the day card.
                    footerLabelStack.Children.Add(stackFooterData);

                    // The card is added only here, after every field read and cast above has
                    // succeeded.
                    stkDailyAttendanceList.Children.Add(stackDate);

                    // The badge row is added last; if any earlier step throws, neither add runs.
                    fframe.Children.Add(footerLabelStack);
                }
                catch (Exception ex)
                {
                    // The alert style depends on App flags: the platform dialog or a Material
                    // dialog. The alert calls are not awaited, so reporting continues right away.
                    if (App._IsSupportXF_Ios)
                    {
                        // DisplayAlert takes title then message, while the Material alert below
                        // takes message then title, so the argument order differs between
                        // branches.
                        DisplayAlert("Oops", "Something wrong", "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                    {
                        // iOS without _IsSupportXF_Ios also takes this Material branch, styled by
                        // App.alertDialogWarningConfig.
                        MaterialDialog.Instance.AlertAsync("Something wrong", "Oops", "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        // Platforms other than iOS get the platform alert when neither flag is
                        // set.
                        DisplayAlert("Oops", "Something wrong", "OK");
                    }

                    // The exception is reported after the alert call, whichever branch ran.
                    GlobalFunctions.SendToAppCenter(ex);
                }
            });
        }
        #endregion
    }
}
