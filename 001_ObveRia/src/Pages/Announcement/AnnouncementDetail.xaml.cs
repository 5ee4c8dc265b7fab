/*
 * Shows one announcement and lets the user save or unsave it. The page gets either a full
 * announcement model or only an ID; with an ID, LoadAnnouncementDetail fetches the model from the
 * shared API before rendering. Each time the page appears, it marks the announcement as seen on
 * the server. It then fills the title, an HTML body coloured for dark or light mode, the date, the
 * seen text, the save icon and the notification badge. Tapping the save icon flips the shared
 * Announcement_Detail.IsSave flag and posts the new value. Exceptions in loading and saving are
 * caught and dropped.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Announcement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementDetail : ContentPage
    {
        /// <summary>
        /// Filled from App._NOTI_DATA only so its count can be shown on the badge.
        /// </summary>
        List<Notifications> objNotification = new List<Notifications>();
        /// <summary>
        /// The announcement on display; with the ID constructor it starts as an empty model until a
        /// fetch replaces it, and Tapped_Saved changes its IsSave in place.
        /// </summary>
        Models.Local.Announcement Announcement_Detail = new Models.Local.Announcement();
        JObject save_post = new JObject();
        JObject Announcement_Detail_seen = new JObject();
        /// <summary>
        /// Stays empty unless the ID constructor ran; a non-empty value is what makes
        /// LoadAnnouncementDetail call GetDetailByAnnounceID.
        /// </summary>
        string _announcementID = string.Empty;
        public AnnouncementDetail(Models.Local.Announcement announcementDetail)
        {
            InitializeComponent();
            Announcement_Detail = announcementDetail;
        }

        public AnnouncementDetail(string announcementID)
        {
            InitializeComponent();
            _announcementID = announcementID;
        }

        /// <summary>
        /// Runs on every appearance, so the detail is fetched again when an ID was given, and
        /// UpdateSeen is posted again.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            base.OnAppearing();
            LoadAnnouncementDetail();
        }

        public void LoadAnnouncementDetail()
        {
            // Runs on the main thread because the controls are set after awaits; any exception
            // thrown inside it ends at the empty catch, keeping whatever was already set.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    JObject DetailRequest = new JObject();
                    if (!string.IsNullOrEmpty(_announcementID))
                    {
                        DetailRequest.Add("AnnouncementID", _announcementID);
                        var result = await HttpGlobalFunction.HttpPostSharedApi("api", "Announcement", "GetDetailByAnnounceID", DetailRequest, true);
                        // When the call returns the string "false", the method returns before
                        // UpdateSeen and rendering, so the controls keep their XAML values.
                        if (result == "false")
                        {
                            return;
                        }

                        JObject json_Details = JObject.Parse(result);
                        // Without a "data" token the earlier model is kept; for the ID constructor
                        // that is the empty default, and rendering still goes on with it.
                        if (json_Details["data"] != null)
                        {
                            var objItem = json_Details["data"].ToObject<Models.Local.Announcement>();
                            Announcement_Detail = objItem;
                        }
                    }

                    // Built after any fetch so the seen update uses the fetched AnnouncementID.
                    Announcement_Detail_seen = new JObject();
                    Announcement_Detail_seen.Add("AnnouncementID", Announcement_Detail.AnnouncementID);
                    await HttpGlobalFunction.HttpPostSharedApi("api", "Announcement", "UpdateSeen", Announcement_Detail_seen, true);

                    announcement_title.Text = Announcement_Detail.Title;
                    HtmlWebViewSource htmlSource = new HtmlWebViewSource();
                    // Body is inserted into the markup unchanged; only the background and text
                    // colours depend on App.isDarkMode.
                    if (ObveRia.App.isDarkMode)
                    {
                        htmlSource.Html = $@"<html>
                                            <body style='background-color:#151a30;color:#FFFFFF'>
                                                {Announcement_Detail.Body}
                                            </body>
                                        </html>";
                    }
                    else
                    {
                        htmlSource.Html = $@"<html>
                                            <body style='background-color:#FFFFFF;color:#272727'>
                                                {Announcement_Detail.Body}
                                            </body>
                                        </html>";
                    }

                    announcement_body_webview.Source = htmlSource;
                    announcement_date.Text = Announcement_Detail.Announcement_Date_formatted;
                    announcement_seen.Text = "Seen by " + Announcement_Detail.IsSeen;
                    if (Announcement_Detail.IsSave)
                        save_posts.Source = "saved_post.png";
                    else
                        save_posts.Source = "save_post.png";

                    // The badge shows how many entries App._NOTI_DATA["data"] holds, so three
                    // entries give "3"; with none the badge is hidden.
                    if (App._NOTI_DATA["data"].Count() > 0)
                    {
                        objNotification = JsonConvert.DeserializeObject<List<Notifications>>(App._NOTI_DATA["data"].ToString());
                        notiCount.Text = Convert.ToString(objNotification.Count);
                        notiCount.IsVisible = true;
                    }
                    else
                    {
                        notiCount.IsVisible = false;
                    }
                }
                catch (Exception ex)
                {

                }
            });
        }

        async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            // Disabling the image until GoToAsync finishes stops a second tap from starting
            // another navigation; notiImg in Noti_Tabbed works the same way.
            personImg.IsEnabled = false;
            await Shell.Current.GoToAsync("employeeinformation");
            personImg.IsEnabled = true;
        }

        async void Noti_Tabbed(object sender, EventArgs e)
        {
            notiImg.IsEnabled = false;
            await Shell.Current.GoToAsync("notification");
            notiImg.IsEnabled = true;
        }

        private async void Tapped_Saved(object sender, EventArgs e)
        {
            try
            {
                // A new object on each tap is needed because JObject.Add throws when a key already
                // exists.
                save_post = new JObject();
                // The icon is flipped from IsSave, the loaded state; ClassId is kept in step with
                // the icon.
                if (!Announcement_Detail.IsSave)
                {
                    this.save_posts.Source = "saved_post.png";
                    this.save_posts.ClassId = "un_saved";
                }
                else
                {
                    this.save_posts.Source = "save_post.png";
                    this.save_posts.ClassId = "saved";
                }
                // The request is built from Announcement_Detail.IsSave, which is then flipped so
                // the next tap sends the opposite value.
                if (Announcement_Detail.IsSave)
                    save_post.Add("IsSave", false);
                else
                    save_post.Add("IsSave", true);
                Announcement_Detail.IsSave = !Announcement_Detail.IsSave;

                // The call's result is not checked; if it fails, the icon and IsSave stay flipped
                // locally.
                save_post.Add("AnnouncementID", Announcement_Detail.AnnouncementID);
                await HttpGlobalFunction.HttpPostSharedApi("api", "Announcement", "SavePosts", save_post, true);
            }
            catch (Exception ex)
            {

            }
        }

        private void Tapped_Scrolled(object sender, ScrolledEventArgs e)
        {

        }
    }
}
