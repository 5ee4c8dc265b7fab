/*
 * Shows a monthly check-in/out log text file from the EventLog folder under the documents folder.
 * When the page appears it shows the current month's file, and when a date is picked it shows that
 * month's file. Both handlers build the same path. Each sets both panels, so the log panel with
 * the file text or the no-log panel replaces whatever an earlier event left. Nothing is cached, so
 * every event rereads the file from disk.
 */
using ObveRia.Views;
using Rg.Plugins.Popup.Extensions;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Logs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInOutLogPage : ContentPage
    {
        public CheckInOutLogPage()
        {
            InitializeComponent();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            DateTime date = DateTime.Now;
            // "yyyMMM" gives the full year plus the culture's abbreviated month name, e.g. March
            // 2024 in English gives "ObveRiaCheckInOutLog2024Mar.txt", so the name changes with
            // the device language.
            string fileName = "EventLog/ObveRiaCheckInOutLog" + date.ToString("yyyMMM") + ".txt";
            string logfilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);

            if (System.IO.File.Exists(logfilePath))
            {
                stkLog.IsVisible = true;
                stkNoLog.IsVisible = false;
                // The whole file is read in one call and put into a single label.
                string contents = System.IO.File.ReadAllText(logfilePath);
                lblLogs.Text = contents;
            }
            else
            {
                stkLog.IsVisible = false;
                stkNoLog.IsVisible = true;
            }
        }

        private void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            // Only the picked date's year and month reach the file name, so every day in a month
            // opens the same file.
            DateTime date = ((DatePicker)senderdate).Date;
            string fileName = "EventLog/ObveRiaCheckInOutLog" + date.ToString("yyyMMM") + ".txt";
            string logfilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);

            if (System.IO.File.Exists(logfilePath))
            {
                stkLog.IsVisible = true;
                stkNoLog.IsVisible = false;
                string contents = System.IO.File.ReadAllText(logfilePath);
                lblLogs.Text = contents;
            }
            else
            {
                stkLog.IsVisible = false;
                stkNoLog.IsVisible = true;
            }
        }
    }
}
