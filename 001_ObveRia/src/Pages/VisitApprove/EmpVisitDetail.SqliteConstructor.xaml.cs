/*
 * Builds the visit-approval detail page. The constructor loads the XAML and then starts On_Load,
 * which fills the avatar, buttons and header, builds the visit search request and loads the list
 * and the map. On_Load is async void and the constructor does not wait for it. On_Load closes the
 * shared waiting dialog whether it succeeds or fails, and sends failures to App Center Crashes.
 */
using System;
using System.Collections.Generic;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Pages.Dashboard;
using ObveRia.Services;
using ObveRia.ViewModels;
using ObveRia.Views;
using Mapsui;
using Mapsui.Geometries;
using Mapsui.Layers;
using Mapsui.Projection;
using Mapsui.Providers;
using Mapsui.Rendering.Skia;
using Mapsui.Rendering.Skia.SkiaStyles;
using Mapsui.Styles;
using Mapsui.Utilities;
using Microsoft.AppCenter.Crashes;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using static ObveRia.Util.MapUtil.CustomMap;

namespace ObveRia.Pages.VisitApprove
{
    public partial class EmpVisitDetail : ContentPage
    {
        public EmpVisitDetail()
        {
            InitializeComponent();
            On_Load();
        }
        private async void On_Load()
        {
            try
            {
                // vistor Mark
                var visitorImgeBase64 = Helpers.LocalSqliteDBHelper.Instance.GetSelectedSessionByKeyAsync(SessionKey.VisitorImageBase64).Result.SessionValue;
                // A stored value of the literal "undefined" means there is no visitor image, so
                // the page's own PersonImgB64 is shown instead.
                if(visitorImgeBase64 == "undefined")
                {
                    personImg.Source =$"data:image;base64,{PersonImgB64}";
                }
                else
                {
                    personImg.Source = $"data:image;base64,{visitorImgeBase64}";
                }

                // vistor Mark
                personImg.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() => Navigation.PushAsync(new UserInfo()))
                });

                // Resources["twoButton"] must exist in this page's resources; a missing key throws
                // and lands in the catch below.
                logmapButton.Style = (Xamarin.Forms.Style)this.Resources["twoButton"];
                logmapButton.IsVisible = true;
                loglistButton.Style = (Xamarin.Forms.Style)this.Resources["twoButton"];
                loglistButton.IsVisible = false;

                HeaderViewModel headerAndMenu = new HeaderViewModel();
                TwoButtonLayout.IsVisible = false;
                VisitCheckInOutListView.ItemTemplate = (DataTemplate)Resources["VisitItemTemplate"];
                MainPage.BackgroundColor = ColorHelper.Instance.GetColorByConstant(ApplicationConstant.SECONDARY_BACKGROUND_COLOR);
                Title = headerAndMenu.Title;
                // vistor intial laod
                VisitCheckInOutListView.HeightRequest = DeviceDisplay.MainDisplayInfo.Height; VisitCheckInOutListView.AutoScroll.IsEnabled = true;
                // firstDay, lastDay, longitude and latitude are page members set elsewhere; they
                // are read as they stand when On_Load runs.
                visitReq = new VisitModelRequest();

                visitReq.SearchDateFrom = firstDay;
                visitReq.SearchDateTo = lastDay;
                visitReq.HistoryType = "2";
                visitReq.Longitude = longitude;
                visitReq.Latitude = latitude;
                visitReq.SecurityCompanyID = VisitorLogin.CompanyID;

                LoadVisitApproveList(visitReq);
                VisitCheckInOutListView.HeightRequest = DeviceDisplay.MainDisplayInfo.Height;
                VisitCheckInOutListView.AutoScroll.IsEnabled = true;

                // The list view starts visible and the map hidden, but DisplayMap still runs here.
                mapPage.IsVisible = false;
                listPage.IsVisible = true;

                DisplayMap();

                // These map handlers are attached once per page, because On_Load runs only from
                // the constructor.
                MyMap.Visit_Current_location_Tapped += MyMap_Visit_Current_location_Tapped;
                MyMap.Guard_Seleted_Tapped += MyMap_Guard_Seleted_Tapped;

                Busy.Instance.CloseWaitingDialog();
            }
            catch (Exception ex)
            {
                // If any step above throws, every step after it is skipped, including the map
                // event wiring.
                Crashes.TrackError(ex);
                Busy.Instance.CloseWaitingDialog();
            }
        }
    }
}
