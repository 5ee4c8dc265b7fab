/*
 * Holds one alarm and derives from EventArgs so it can be passed as an event's payload. Two
 * computed properties turn stored values into display text: the notify time formatted by
 * App.TimeFormat, and a repeat description built from alarmtype and the seven day flags.
 */
using System;

namespace ObveRia.Models.Local {
    public class AlarmModel : EventArgs {
        public int alarmid { get; set; }
        public string alarmidval { get; set; }

        public string Title { get; set; }
        public string Message { get; set; }
        public string notifytime { get; set; }
        /// <summary>
        /// Parses notifytime with the current culture; a null string yields DateTime.MinValue and
        /// unparseable text throws. Only the hour pattern changes with App.TimeFormat, and both
        /// keep the AM/PM suffix, so 17:05 reads "17:05 PM" under "HH:mm" and "05:05 PM" otherwise.
        /// </summary>
        public string ConvertNotifyTime {
            get {
                DateTime time = Convert.ToDateTime(notifytime);
                if (App.TimeFormat == "HH:mm") {
                    return string.Format("{0:HH:mm tt}", time);
                } else {
                    return string.Format("{0:hh:mm tt}", time);
                }
            }
        }
        public int alarmtype { get; set; }
        /// <summary>
        /// Maps 0, 1 and 2 to fixed labels, 3 to the chosen days, and any other value to null.
        /// </summary>
        public string alarmtypestring {
            get {
                var days = string.Empty;
                if (alarmtype == 0) {
                    days = "Daily";
                } else if (alarmtype == 1) {
                    days = "WeekDay";
                } else if (alarmtype == 2) {
                    days = "Weekend";
                } else if (alarmtype == 3) {
                    if (Monday) {
                        if (days.Length == 0) {
                            days = "Monday";
                        } else {
                            days += ",Monday";
                        }
                    }
                    if (Tueday) {
                        if (days.Length == 0) {
                            days = "Tueday";
                        } else {
                            days += ",Tueday";
                        }
                    }
                    if (Wednesday) {
                        if (days.Length == 0) {
                            days = "Wednesday";
                        } else {
                            days += ",Wednesday";
                        }
                    }
                    if (Thursday) {
                        if (days.Length == 0) {
                            days = "Thursday";
                        } else {
                            days += ",Thursday";
                        }
                    }
                    if (Friday) {
                        if (days.Length == 0) {
                            days = "Friday";
                        } else {
                            days += ",Friday";
                        }
                    }
                    if (Saturday) {
                        if (days.Length == 0) {
                            days = "Saturday";
                        } else {
                            days += ",Saturday";
                        }
                    }
                    if (Sunday) {
                        if (days.Length == 0) {
                            days = "Sunday";
                        } else {
                            days += ",Sunday";
                        }
                    }
                } else {
                    return null;
                }

                return days;
            }
        }

        public bool ison { get; set; }

        public bool useCustomSound { get; set; }
        // Repeat Day
        public bool Monday { get; set; }
        public bool Tueday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }

        public int NotificationId { get; set; }

        public int ismute { get; set; }
    }
}
