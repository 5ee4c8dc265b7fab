/*
 * Calendar appointment implementing Telerik's IAppointment, with check-in and check-out labels for
 * display.
 */
using System;

using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace ObveRia.Models.Local {
    public class Appointment : Telerik.XamarinForms.Input.IAppointment {
        /// <summary>
        /// An empty time string leaves its label empty; any other value, null included, gets a
        /// prefix, so "08:30" becomes "Check in at 08:30".
        /// </summary>
        public Appointment(string title, Color color, DateTime startdate, DateTime endDate, string detail, bool isAllDay, string startTime, string endTime) {
            this.Title = title;
            this.Color = color;
            this.StartDate = startdate;
            this.EndDate = endDate;
            this.Detail = detail;
            this.IsAllDay = isAllDay;
            if (startTime == "") {
                this.StartTimeString = startTime;
            } else {
                this.StartTimeString = "Check in at " + startTime;
            }
            
            if (endTime == "") {
                this.EndTimeString = endTime;
            } else {
                this.EndTimeString = "Check out at " + endTime;
            }

        }
        public DateTime StartDate { get; set; }

        public Color Color { get; set; }

        public DateTime EndDate { get; set; }

        public string Title { get; set; }
        public bool IsAllDay { get; set; }
        public string Detail { get; set; }
        public string StartTimeString { get; set; }
        public string EndTimeString { get; set; }

        /// <summary>
        /// Short form without title or labels; both dates move forward nine hours, so a midnight
        /// start becomes 09:00 the same day.
        /// </summary>
        public Appointment(Color color, DateTime startdate, DateTime endDate) {
            this.Color = color;
            this.StartDate = startdate.AddHours(9);
            this.EndDate = endDate.AddHours(9);
        }
    }
}
