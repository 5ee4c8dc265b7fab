/*
 * Holds one announcement as received, with text dates and a base64 picture, and derives view-ready
 * values from them. The date properties parse AnnouncementDate with the current culture and fall
 * back to today when it is null or empty; the image property decodes Picture on every read.
 */
using System;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace ObveRia.Models.Local {
    public class Announcement {
        public string AnnouncementID { get; set; }
        public string ReferenceNo { get; set; }
        public string CreateDate { get; set; }
        public string AnnouncementDate { get; set; }
        /// <summary>
        /// Gives a two-digit day, the full month name and a four-digit year; a non-empty string
        /// that fails to parse throws FormatException rather than falling back.
        /// </summary>
        public string Announcement_Date_formatted {
            get {
                if (AnnouncementDate != null && AnnouncementDate != "") {
                    DateTime date = Convert.ToDateTime(this.AnnouncementDate);
                    return date.ToString("dd MMMM yyyy");
                }
                return DateTime.Now.ToString("dd MMMM yyyy");
            }
        }
        /// <summary>
        /// Abbreviated month name, and below it the two-digit day, as separate pieces under the
        /// same fallback and parse rules.
        /// </summary>
        public string AnnouncementMonth {
            get {
                if (AnnouncementDate != null && AnnouncementDate != "") {
                    DateTime date = Convert.ToDateTime(this.AnnouncementDate);
                    return date.ToString("MMM");
                }
                return DateTime.Now.ToString("MMM");
            }
        }
        public string AnnouncementDay {
            get {
                if (AnnouncementDate != null && AnnouncementDate != "") {
                    DateTime date = Convert.ToDateTime(this.AnnouncementDate);
                    return date.ToString("dd");
                }
                return DateTime.Now.ToString("dd");
            }
        }
        public string Title { get; set; }
        public string Body { get; set; }
        public string Footer { get; set; }
        public string Picture { get; set; }

        /// <summary>
        /// Returns null for a null or empty Picture and throws on invalid base64. The bytes are
        /// decoded once per read, but the stream factory makes a fresh MemoryStream on each call,
        /// so the image can be loaded again.
        /// </summary>
        public ImageSource AnnouncementImage {
            get {
                if (Picture != "" && Picture != null) {
                    byte[] img = Convert.FromBase64String(Picture);
                    return ImageSource.FromStream(() => new System.IO.MemoryStream(img));
                } else {
                    return null;
                }
            }
        }
        public string Attachments { get; set; }
        public bool IsEmail { get; set; }
        public bool IsDraft { get; set; }
        public bool IsAdvance { get; set; }
        public int CustomerID { get; set; }
        public bool IsPublish { get; set; }
        public string CreatedBy { get; set; }
        public string LastModifiedDate { get; set; }
        public int EmployeeID { get; set; }
        public bool IsSave { get; set; }
        public int IsSeen { get; set; }
    }
}
