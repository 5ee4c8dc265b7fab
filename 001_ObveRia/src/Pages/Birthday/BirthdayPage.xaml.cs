/*
 * Shows a birthday greeting page with a randomly chosen two-line wish, navigates to other Shell
 * routes when either of two images is tapped, and fills in the signed-in user's name and photo
 * each time the page appears. The photo is a base64 string cached in Preferences under
 * "login_photo". When the cache is empty, the page posts to a mobile API, caches the returned data
 * and decodes it. If no data comes back, it falls back to a default image chosen by gender. Gender
 * is read from the stored login JSON into App.Gender, and the fallback reads it later, so the
 * login-data step has to run first.
 */
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Birthday
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BirthdayPage : ContentPage
    {
        public BirthdayPage(string a)
        {
            InitializeComponent();

            // Each entry holds one wish split across the two labels, so the first and second parts
            // must stay together in the same entry.
            List<BirthdayModel> list = new List<BirthdayModel> {new BirthdayModel{ first="May your birthday be sprinkled with fun and laughter.",
            second ="Have a great day!" },
            new BirthdayModel{
               first ="Congratulations on your birthday! ",
            second="Wishing you a truly fabulous day." }

            , new BirthdayModel{
               first ="Wishing you a very special birthday and",
            second="a wonderful year ahead!" }

            , new BirthdayModel{
               first ="Happy Birthday! Hope you have a great day today,",
            second="and the year ahead is full of many blessings." }

            , new BirthdayModel{
               first ="Wishing you a very happy birthday!",
            second="May all your dreams come true." }

            , new BirthdayModel{
               first ="Happy Birthday! Wishing you a beautiful day and",
            second="many blessings for the year ahead." }

            };
            Random rnd = new Random();
            // Next(Count) returns a value from 0 to Count-1, so with six entries num is 0 to 5 and
            // always a valid index. Both labels read from the same entry, so the two halves always
            // match.
            int num = rnd.Next(list.Count);

            FirstWish.Text = list[num].first;
            SecondWish.Text = list[num].second;
        }

        async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The image is disabled while GoToAsync is pending, so repeated taps can't start
                // the same navigation again.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception)
            {
                // The image is re-enabled on failure so it does not stay unresponsive after a
                // failed navigation.
                personImg.IsEnabled = true;
            }
        }
        async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                // The same tap guard as on the person image, applied here to the notification
                // route.
                notiImg.IsEnabled = false;

                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception)
            {
                notiImg.IsEnabled = true;
            }
        }
        /// <summary>
        /// Any exception is swallowed, so a failure leaves whatever name and image were already
        /// set.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
               
                    string strLoginInfo = GlobalFunctions.PreferencesGetLoginData();
                    if (!string.IsNullOrEmpty(strLoginInfo))
                    {
                        // The value is deserialized as dynamic, so a missing userName or Gender
                        // throws at runtime and jumps to the catch, which also skips the photo
                        // step.
                        var loginUserProfile = JsonConvert.DeserializeObject<dynamic>(strLoginInfo);
                        lblUserName.Text = loginUserProfile.userName.ToString();
                        App.strLoginUsername = loginUserProfile.userName.ToString();
                        string Gendar = loginUserProfile.Gender.ToString();

                if (!string.IsNullOrEmpty(Gendar))
                        {
                            // The match is exact and case-sensitive, so "male" takes the else
                            // branch. An empty Gender leaves App.Gender unchanged.
                            if (Gendar.Equals("Male"))
                            {
                                imgLoginUserPhoto.Source = "maleDefault";
                                App.Gender = true;
                            }
                            else
                            {
                                imgLoginUserPhoto.Source = "feamle";
                                App.Gender = false;
                            }
                        }
                   }

                // The empty default makes a missing key behave the same as an empty cache, which
                // triggers the fetch.
                var photo = Preferences.Get("login_photo", "");
                if (string.IsNullOrEmpty(photo))
                {

                    JObject jObject = new JObject();
                    jObject.Add("Val", 1);
                    Dictionary<string, string> header = new Dictionary<string, string>();

                    header.Add("currentMenu", "Dashboard");
                    string strResult = await HttpGlobalFunction.HttpPostMobileApi(
                                                                "File",
                                                                "Mobile_GetEmployeeLoginPhoto",
                                                                jObject,
                                                                true,
                                                                header);
                    // The response is rejected if it is the literal "false" or contains "error" in
                    // any letter case, e.g. "Error: timeout".
                    if (strResult != "false" && !strResult.ToLower().Contains("error") && strResult != null && strResult!="")
                    {
                        var dataJson = Newtonsoft.Json.Linq.JObject.Parse(strResult);
                        if (dataJson["data"] != null)
                        {
                            var data = dataJson["data"].ToString();
                            // The data is cached before it is decoded, so on later appearances the
                            // else branch decodes it from Preferences without a network call.
                            Preferences.Set("login_photo", data);

                            // FromBase64String throws FormatException on malformed text, and the
                            // outer catch absorbs it.
                            byte[] imageBytes = Convert.FromBase64String(data);
                            imgLoginUserPhoto.Source = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                        }
                        else
                        {
                            // App.Gender keeps its earlier value if the login data was empty.
                            if (App.Gender == true)
                            {
                                imgLoginUserPhoto.Source = "maleDefault.png";
                            }
                            else
                            {
                                imgLoginUserPhoto.Source = "female.png";
                            }
                        }

                    }
                }
                else
                {
                    byte[] imageBytes = Convert.FromBase64String(photo);
                    // The lambda builds a fresh MemoryStream each time the image asks for its
                    // stream, reusing the captured bytes.
                    imgLoginUserPhoto.Source = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                }

            }


            catch
            {
            }
        }

        private class BirthdayModel
        {
            public string first { get; set; }
            public string second { get; set; }
        }

    }
}
