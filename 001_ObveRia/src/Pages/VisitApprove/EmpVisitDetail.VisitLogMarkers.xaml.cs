/*
 * Shows one employee's visit check-in/out log both as a list and as pins on a map, with a button
 * to switch between the two views. The constructor loads the visit list and starts GetData, which
 * fetches the log, fills the list and builds an OpenStreetMap tile layer plus a "Pins" layer on
 * customMap. ShowVisitLog, reached through the OnAppearing event handler, follows the same path
 * through DrawMarker, which skips the build when a "Pins" layer already exists. That layer name is
 * the shared key: the builders test it, Map_Info filters taps by it, and TimeSelected finds the
 * layer by it to toggle a pin's callout from a list row. All data lives in the single viewModel,
 * which is also the page's BindingContext.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using ObveRia.Boards;
using ObveRia.Classes.DataObject;
using ObveRia.Classes.DataObject.Common;
using ObveRia.Classes.DataObject.Component;
using ObveRia.Classes.DataObject.VisitApprove;
using ObveRia.Classes.DataObject.Visits;
using ObveRia.Classes.ViewModels.VisitApprove;
using ObveRia.ResX;
using ObveRia.Util;
using ObveRia.Util.Helpers;
using ObveRia.Util.MapUtil;
using Mapsui;
using Mapsui.Geometries;
using Mapsui.Layers;
using Mapsui.Providers;
using Mapsui.Styles;
using Mapsui.UI;
using Mapsui.UI.Forms;
using Mapsui.Utilities;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmpVisitDetail : ContentPage
    {
        /// <summary>
        /// Holds the visit log that the list, the map builders and TimeSelected all read; the
        /// constructor also makes it the BindingContext, which ShowVisitLog casts back to this
        /// type.
        /// </summary>
        EmpVisitListViewModel viewModel = new EmpVisitListViewModel();
        public VisitCountDC VisitCount { get; set; }

        public EmpVisitDetail()
        {
            InitializeComponent();
            this.Style = GetPageStyle();
            MainPage.BackgroundColor = Util.Helpers.Settings.ThemeBackGroundColor;

            notiCount.LoadNotiCount();
            // Runs before the BindingContext is set so bindings see the loaded view model; GetData
            // then runs without being awaited because the constructor cannot await.
            viewModel.GetEmpVisitList(Settings.Employee.EmpUserID, Settings.ChangeWeekDay);
            
            BindingContext = viewModel;
             GetData();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Analytics.TrackEvent("EmpVisitDetail", new Dictionary<string, string> { { "UserId", Settings.Employee.EmpCode } });
        }

        protected async void GetData()
        {
            // The returned flag is not checked; the outcome is judged only by how many entries
            // VisitLog holds afterwards.
            bool result = await viewModel.GetVisitLogList();
            if (viewModel.VisitLog.Count() > 0)
            {
                VisitCheckInOutListView.ItemsSource = viewModel.VisitLog;
                checkBox.IsChecked = false;
            }
            else
            {
                // With an empty log the list/map toggle is hidden, so the map view cannot be
                // reached.
                PageChangeButton.IsVisible = false;
            }

            // The "Pins" check keeps the map from getting a second tile layer and pin layer if a
            // build has already run.
            if (viewModel.VisitLog != null && viewModel.VisitLog.Count > 0 && !customMap.Map.Layers.Any(l => l.Name == "Pins"))
            {

                var layer = OpenStreetMap.CreateTileLayer();
                customMap.SkCanvasColor = Mapsui.Styles.Color.Transparent;

                customMap.Map.Layers.Add(layer);
                customMap.Pins.Clear();

                // The property names set below tell customMap which VisitLogDC members hold the
                // label, coordinates and flag, so they must be set before DrawMarkers reads the
                // data.
                customMap.Data.Add(viewModel.VisitLog);
                customMap.LabelName = nameof(VisitLogDC.EmpName);
                customMap.LatitudeName = nameof(VisitLogDC.Latitude);
                customMap.LongitudeName = nameof(VisitLogDC.Longitude);
                customMap.LogFlagName = nameof(VisitLogDC.LogFlag);
                customMap.MapLabelName = "EmpName";

                customMap.Map.Layers.Add(CreatePinLayer());
                customMap.DrawMarkers();

                

                var visitLogMap = customMap;
                VisitMapPage.BackgroundColor = Util.Helpers.Settings.CellBackGroundColor;

                if (visitLogMap != null)
                {
                    EmpTitle.Text = Util.Helpers.Settings.Employee.EmpName;


                   
                    MapSui.MyLocationEnabled = true;
                }
            }

        
        }
        /// <summary>
        /// IsMapInfoLayer makes taps on this layer reach Map_Info, and the points come from
        /// customMap.GetPointList(), so customMap must already hold the data. With the layer Style
        /// left null, the features' own styles, including the callouts toggled elsewhere, set how
        /// pins look.
        /// </summary>
        private MemoryLayer CreatePinLayer()
        {
            return new MemoryLayer
            {
                Name = "Pins",
                IsMapInfoLayer = true,
                DataSource = new MemoryProvider(customMap.GetPointList()),
                Style = null
            };
        }
        public Xamarin.Forms.Style GetPageStyle()
        {
            var masterPage = this.VisualMasterPage();
            return masterPage.Style;
        }
        public async void LoadNotiCount()
        {
        }

        /// <summary>
        /// An event handler with EventArgs, separate from the override above; it only starts
        /// ShowVisitLog, which is not awaited.
        /// </summary>
        protected void OnAppearing(object sender, EventArgs e)
        {
            ShowVisitLog();
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the back press was handled, so the hardware back
        /// button does not leave this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {



            return true;
        }

        /// <summary>
        /// Toggles between the two views. Showing the list gives the toggle grid a 2:1 column split
        /// and a bold list label; showing the map sets 1:1 and a normal weight.
        /// </summary>
        public void PageChange_Clicked(object sender, EventArgs e)
        {
            if (VisitListPage.IsVisible == true)
            {
                VisitListPage.IsVisible = false;
                VisitMapPage.IsVisible = true;
                loglistButton.FontAttributes = FontAttributes.None;
                PageChangeButton.ColumnDefinitions[0].Width = new Xamarin.Forms.GridLength(1, GridUnitType.Star);
                PageChangeButton.ColumnDefinitions[1].Width = new Xamarin.Forms.GridLength(1, GridUnitType.Star);
            }
            else
            {
                VisitListPage.IsVisible = true;
                VisitMapPage.IsVisible = false;
                loglistButton.FontAttributes = FontAttributes.Bold;
                PageChangeButton.ColumnDefinitions[0].Width = new Xamarin.Forms.GridLength(2, GridUnitType.Star);
                PageChangeButton.ColumnDefinitions[1].Width = new Xamarin.Forms.GridLength(1, GridUnitType.Star);
            }


        }
        
        public async void ShowVisitLog()
        {
            if ((this.BindingContext as EmpVisitListViewModel).VisitLog.Count > 0)
            {
                // If the list already has a source it is left as is, so coming back to the page
                // does not rebind the list or reset the checkbox.
                if (VisitCheckInOutListView.ItemsSource == null)
                {
                    VisitCheckInOutListView.ItemsSource = (this.BindingContext as EmpVisitListViewModel).VisitLog;
                    checkBox.IsChecked = false;
                }
            }
            else
            {
                bool result = await viewModel.GetVisitLogList();
                if (viewModel.VisitLog.Count() > 0)
                {
                    VisitCheckInOutListView.ItemsSource = viewModel.VisitLog;
                    checkBox.IsChecked = false;
                }
                else
                {
                    // The icon is hidden, the message set with the employee's name, and then shown
                    // again.
                    Nodataicon.IsVisible = false;
                    lblleave.Text = "- " + Util.Helpers.Settings.Employee.EmpName + "님의 조회된 기록이 없습니다. -";
                    Nodataicon.IsVisible = true;
                }
            }

            if (viewModel.VisitLog != null && viewModel.VisitLog.Count > 0)
            {

                // DrawMarker returns early when GetData has already added the "Pins" layer, so
                // this mainly sets up the tap handler and the map title.
                await DrawMarker();

                var visitLogMap = customMap;
                VisitMapPage.BackgroundColor = Util.Helpers.Settings.CellBackGroundColor;

                if (visitLogMap != null)
                {
                    EmpTitle.Text = Util.Helpers.Settings.Employee.EmpName;


                    

                    MapSui.MyLocationEnabled = true;
                    // Tapping a pin shows its callout; the handler is added on every run that
                    // reaches this line.
                    MapSui.PinClicked += (sender, p) =>
                    {
                        p.Pin.ShowCallout();
                    };
                }
            }


        }

        /// <summary>
        /// Only changes visibility: the map container and map page are shown, the loading indicator
        /// is hidden, and an alert is raised through the platform notification service. The passed
        /// list is not read.
        /// </summary>
        public async void DrawMarkers(IEnumerable<VisitLogDC> _visitLog)
        {
            if (VisitMapPage.IsVisible == false)
            {
                VisitMapPage.IsVisible = true;
            }

            BusyLoading.IsVisible = false;
            mapPage.IsVisible = true;

            DependencyService.Get<Notification.INotification>().LongAlert("");
        }

        public async Task DrawMarker()
        {
            // Removing the handler before adding it means repeated calls leave one Map_Info
            // subscription rather than several.
            customMap.Info -= Map_Info;
            customMap.Info += Map_Info;
            if (customMap.Map.Layers.Any(l => l.Name == "Pins"))
            {
                return;
            }

            var layer = OpenStreetMap.CreateTileLayer();
            customMap.SkCanvasColor = Mapsui.Styles.Color.Transparent;

            customMap.Map.Layers.Add(layer);
            customMap.Pins.Clear();

            customMap.Data.Add(viewModel.VisitLog);
            customMap.LabelName = nameof(VisitLogDC.EmpName);
            customMap.LatitudeName = nameof(VisitLogDC.Latitude);
            customMap.LongitudeName = nameof(VisitLogDC.Longitude);
            customMap.LogFlagName = nameof(VisitLogDC.LogFlag);
            customMap.MapLabelName = "EmpName";

            customMap.Map.Layers.Add(CreatePinLayer());
            customMap.DrawMarkers();

        }

        /// <summary>
        /// Acts only on taps that hit a feature in the "Pins" layer and that feature's first
        /// CalloutStyle. Title and subtitle come from the feature's "Name" and "Information"
        /// fields, and Enabled flips on each tap: the first tap opens the callout, the second
        /// closes it. DataHasChanged makes the layer redraw with the new state.
        /// </summary>
        void Map_Info(object sender, MapInfoEventArgs e)
        {
            if (e.MapInfo?.Layer?.Name == "Pins" && e.MapInfo.Feature != null)
            {
                var calloutStyle = e.MapInfo.Feature.Styles.OfType<CalloutStyle>().FirstOrDefault();
                if (calloutStyle == null)
                {
                    return;
                }

                calloutStyle.Title = e.MapInfo.Feature["Name"]?.ToString();
                calloutStyle.Subtitle = e.MapInfo.Feature["Information"]?.ToString();

                calloutStyle.Enabled = !calloutStyle.Enabled;
                e.MapInfo.Layer.DataHasChanged();
            }
        }

        public async Task DrawMarkerModal()
        {
            // Task.Yield returns control to the caller first, so the layers are added in a later
            // continuation.
            await Task.Yield();

            var layer = OpenStreetMap.CreateTileLayer();
            customMap.SkCanvasColor = Mapsui.Styles.Color.Transparent;

            customMap.Map.Layers.Add(layer);
            customMap.Pins.Clear();

            // Feeds SearchResults instead of Data, unlike the other two builders; it also does not
            // look for an existing "Pins" layer first.
            customMap.SearchResults.Add(viewModel.VisitLog);
            customMap.LabelName = nameof(VisitLogDC.EmpName);
            customMap.LatitudeName = nameof(VisitLogDC.Latitude);
            customMap.LongitudeName = nameof(VisitLogDC.Longitude);
            customMap.LogFlagName = nameof(VisitLogDC.LogFlag);
            customMap.MapLabelName = "EmpName";

            customMap.Map.Layers.Add(CreatePinLayer());
            customMap.DrawMarkers();
        }

        public void TimeSelected(object sender, TappedEventArgs e)
        {
            // VisitLogNO serves as a position both in customMap.VisitLog and in the pin layer's
            // feature list, so it must match the row's index in both; -1 means no row.
            int rowIndex = ((sender as StackLayout).BindingContext as VisitLogDC).VisitLogNO;

            if (rowIndex == -1)
            {
                return;
            }
            else
            {
                var map = customMap;

                for (int i = 0; i < map.VisitLog.Count; i++)
                {
                    if (i == rowIndex)
                    {
                        //-----------------------map-------------------------
                        for (int j = 0; j < map.Map.Layers.Count; j++)
                        {
                            if (map.Map.Layers[j].Name == "Pins")
                            {
                                // ElementAtOrDefault gives null when rowIndex is past the last
                                // feature, and the null-conditional chain then skips the toggle
                                // instead of throwing. For VisitLogNO 2, the third feature's
                                // callout flips.
                                var pinLayer = map.Map.Layers[j] as MemoryLayer;
                                var feature = (pinLayer?.DataSource as MemoryProvider)?.Features.ElementAtOrDefault(rowIndex);
                                var calloutStyle = feature?.Styles.OfType<CalloutStyle>().FirstOrDefault();
                                if (calloutStyle != null)
                                {
                                    calloutStyle.Enabled = !calloutStyle.Enabled;
                                }
                                map.VisitLog[rowIndex].IsTapped = true;

                                map.Map.Layers[j].DataHasChanged();
                            }
                        }
                    }


                    //-----------------------listview-----------------------
                    VisitLogDC VisitList = (viewModel.VisitLog)[i];
                    // Runs for every index of map.VisitLog, including the tapped one, so
                    // viewModel.VisitLog needs at least as many entries. With three entries and
                    // rowIndex 1, entries 0, 1 and 2 are all set to false, and entry 1 is reset
                    // after its map counterpart was set to true.
                    VisitList.IsTapped = false;
                }
            }
        }
    }
}
