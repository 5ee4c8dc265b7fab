/*
 * Lets the user pick weekdays in a popup and reports the choice back to the rest of the app
 * through MessagingCenter. Each weekday checkbox has a handler that stores the box's value in a
 * matching bool field and adds or removes that day's "Name+" token in selected_Day. An AlarmPage
 * can pre-tick boxes by sending "checkonoff", and those ticks run through the same handlers. The
 * OK and Cancel taps each package the seven flags and selected_Day into an anonymous object, send
 * it as "checkfilters", and close the popup.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Alarm
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class CustomFilterAlarmPopUpPage : PopupPage
    {
        /// <summary>
        /// Chosen days as "Name+" tokens in the order they were ticked. Ticking Monday then Friday
        /// gives "Monday+Friday+". The field is null until the first tick, because string
        /// concatenation treats null as empty.
        /// </summary>
        public string selected_Day;
        /// <summary>
        /// Each flag holds the last value its checkbox reported. The OK and Cancel handlers read
        /// these flags rather than the checkboxes.
        /// </summary>
        public bool sundaycheckonoff;
        public bool saturdaycheckonoff;
        public bool mondaycheckonoff;
        public bool tuesdaycheckonoff;
        public bool wednesdaycheckonoff;
        public bool thursdaycheckonoff;
        public bool fridaycheckonoff;

        /// <summary>
        /// Holds the last payload sent as "checkfilters". Receivers reach its members by name at
        /// run time.
        /// </summary>
        public dynamic filters;
        public CustomFilterAlarmPopUpPage()
        {
            InitializeComponent();

            try
            {
                base.OnAppearing();
                Task.Delay(1000);

                // The payload's satupdate through friupdate members are resolved at run time. Each
                // true value ticks its box, and a box that was unticked then raises
                // CheckedChanged, so the day's flag and token get recorded. This message can only
                // tick boxes, never untick them.
                MessagingCenter.Subscribe<AlarmPage, dynamic>(this, "checkonoff", (objSender, arg) =>
                {
                    var e = arg;
                    if (e.satupdate)
                        Saturday.IsChecked = true;
                    if(e.sunupdate)
                        Sunday.IsChecked = true;
                    if (e.monupdate)
                        Monday.IsChecked = true;
                    if (e.tueupdate)
                        Tuesday.IsChecked = true;
                    if (e.wedupdate)
                        Wednesday.IsChecked = true;
                    if (e.thuupdate)
                        Thursday.IsChecked = true;
                    if (e.friupdate)
                        Friday.IsChecked = true;
                });

            }
            catch { }
        }

        /// <summary>
        /// Sets the Sunday flag and token; the other six day handlers follow the same steps for
        /// their own day. Any exception is swallowed, so the flag keeps whatever value it had
        /// already been given.
        /// </summary>
        private void Sunday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                sundaycheckonoff = e.Value;
                if (sundaycheckonoff)
                {
                    // Appending without checking for an existing token relies on the checkbox
                    // firing only when its value changes, so each day is added once per tick.
                    selected_Day += "Sunday+";
                    sundaycheckonoff = true;
                }
                else
                {

                    // If no box has been ticked yet, selected_Day is null, Contains throws, and
                    // the empty catch swallows it; the flag has already been set to false by then.
                    if (selected_Day.Contains("Sunday"))
                    {
                        // IndexOf finds the first "Sunday+" and Remove cuts out exactly its
                        // length. For example, "Monday+Sunday+" becomes "Monday+" by removing 7
                        // characters starting at index 7.
                        selected_Day = selected_Day.Remove(selected_Day.IndexOf("Sunday+"), "Sunday+".Length);
                        sundaycheckonoff = false;
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Same steps as the Sunday handler, applied to Monday and the Monday token.
        /// </summary>
        private void Monday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                mondaycheckonoff = e.Value;
                if (mondaycheckonoff)
                {
                    selected_Day += "Monday+";
                    mondaycheckonoff = true;
                }
                else
                {
                    if (selected_Day.Contains("Monday"))
                    {
                        // For "Monday+Friday+", IndexOf returns 0 and removing 7 characters leaves
                        // "Friday+".
                        selected_Day = selected_Day.Remove(selected_Day.IndexOf("Monday+"), "Monday+".Length);
                        mondaycheckonoff = false;
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Same steps as the Sunday handler, for Tuesday.
        /// </summary>
        private void Tuesday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                tuesdaycheckonoff = e.Value;
                if (tuesdaycheckonoff)
                {
                    selected_Day += "Tuesday+";
                    tuesdaycheckonoff = true;
                }
                else
                {
                    if (selected_Day.Contains("Tuesday"))
                    {
                        selected_Day = selected_Day.Remove(selected_Day.IndexOf("Tuesday+"), "Tuesday+".Length);
                        tuesdaycheckonoff = false;
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Same steps as the Sunday handler, for Wednesday.
        /// </summary>
        private void Wednesday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                wednesdaycheckonoff = e.Value;
                if (wednesdaycheckonoff)
                {
                    selected_Day += "Wednesday+";
                    wednesdaycheckonoff = true;
                }
                else
                {
                    if (selected_Day.Contains("Wednesday"))
                    {
                        selected_Day = selected_Day.Remove(selected_Day.IndexOf("Wednesday+"), "Wednesday+".Length);
                        wednesdaycheckonoff = false;
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Same steps as the Sunday handler, for Thursday.
        /// </summary>
        private void Thursday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                thursdaycheckonoff = e.Value;
                if (thursdaycheckonoff)
                {
                    selected_Day += "Thursday+";
                    thursdaycheckonoff = true;
                }
                else
                {
                    if (selected_Day.Contains("Thursday"))
                    {
                        selected_Day = selected_Day.Remove(selected_Day.IndexOf("Thursday+"), "Thursday+".Length);
                        thursdaycheckonoff = false;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same steps as the Sunday handler, for Friday.
        /// </summary>
        private void Friday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                fridaycheckonoff = e.Value;
                if (fridaycheckonoff)
                {
                    selected_Day += "Friday+";
                    fridaycheckonoff = true;
                }
                else
                {
                    if (selected_Day.Contains("Friday"))
                    {
                        selected_Day = selected_Day.Remove(selected_Day.IndexOf("Friday+"), "Friday+".Length);
                        fridaycheckonoff = false;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same steps as the Sunday handler, for Saturday.
        /// </summary>
        private void Saturday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                saturdaycheckonoff = e.Value;
                if (saturdaycheckonoff)
                {
                    selected_Day += "Saturday+";
                    saturdaycheckonoff = true;
                }
                else
                {
                    if (selected_Day.Contains("Saturday"))
                    {
                        selected_Day = selected_Day.Remove(selected_Day.IndexOf("Saturday+"), "Saturday+".Length);
                        saturdaycheckonoff = false;
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Sends the same payload as the OK handler, so the receiver sees the current selection
        /// either way. The checkboxes are not reset here.
        /// </summary>
        private void Cancel_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only boxes whose flag is true are set; a box whose flag is false is left as it
                // is.
                if (sundaycheckonoff)
                {
                    Sunday.IsChecked = true;
                }
                if (mondaycheckonoff)
                {
                    Monday.IsChecked = true;
                }
                if (tuesdaycheckonoff)
                {
                    Tuesday.IsChecked = true;
                }
                if (wednesdaycheckonoff)
                {
                    Wednesday.IsChecked = true;
                }
                if (thursdaycheckonoff)
                {
                    Thursday.IsChecked = true;
                }
                if (fridaycheckonoff)
                {
                    Friday.IsChecked = true;
                }
                if (saturdaycheckonoff)
                {
                    Saturday.IsChecked = true;
                }
                // Receivers read these member names through dynamic at run time, so renaming any
                // member here means changing every "checkfilters" subscriber to match.
                filters = new
                {
                    sundaycheckonoff = sundaycheckonoff,
                    mondaycheckonoff = mondaycheckonoff,
                    tuesdaycheckonoff = tuesdaycheckonoff,
                    wednesdaycheckonoff = wednesdaycheckonoff,
                    thursdaycheckonoff = thursdaycheckonoff,
                    fridaycheckonoff = fridaycheckonoff,
                    saturdaycheckonoff = saturdaycheckonoff,
                    selected_Day = selected_Day
                };
                // Subscribers get this popup as the sender and the anonymous object as the
                // argument.
                MessagingCenter.Send(this, "checkfilters", filters);
            }
            catch { }
            // The close call sits outside the try, so the popup closes even if building or sending
            // the payload throws.
            PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Ticks the boxes that are flagged, sends the "checkfilters" payload, then closes the
        /// popup.
        /// </summary>
        private void OK_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (sundaycheckonoff)
                {
                    Sunday.IsChecked = true;
                }
                if (mondaycheckonoff)
                {
                    Monday.IsChecked = true;
                }
                if (tuesdaycheckonoff)
                {
                    Tuesday.IsChecked = true;
                }
                if (wednesdaycheckonoff)
                {
                    Wednesday.IsChecked = true;
                }
                if (thursdaycheckonoff)
                {
                    Thursday.IsChecked = true;
                }
                if (fridaycheckonoff)
                {
                    Friday.IsChecked = true;
                }
                if (saturdaycheckonoff)
                {
                    Saturday.IsChecked = true;
                }
                // Built with the same shape and member names as in the Cancel handler, so both
                // paths produce the same payload for subscribers.
                filters = new
                {
                    sundaycheckonoff = sundaycheckonoff,
                    mondaycheckonoff = mondaycheckonoff,
                    tuesdaycheckonoff = tuesdaycheckonoff,
                    wednesdaycheckonoff = wednesdaycheckonoff,
                    thursdaycheckonoff = thursdaycheckonoff,
                    fridaycheckonoff = fridaycheckonoff,
                    saturdaycheckonoff = saturdaycheckonoff,
                    selected_Day = selected_Day
                };
                Task.Delay(1000);

                // The message goes out before the close call, so subscribers receive it while the
                // popup is still on the navigation stack.
                MessagingCenter.Send(this, "checkfilters", filters);
                // Unlike the Cancel handler, this close call is inside the try, so an exception in
                // any earlier step leaves the popup open.
                PopupNavigation.Instance.PopAsync(true);
            }
            catch { }
        }
    }
}
