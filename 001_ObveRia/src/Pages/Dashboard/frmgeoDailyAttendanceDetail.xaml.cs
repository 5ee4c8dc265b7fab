/*
 * Shows attendance log entries as map pins, on either a Mapsui OpenStreetMap view or a
 * Xamarin.Forms.Maps custom map, chosen by App._UseCustomOpenStreetMap. The constructor stores the
 * value and in/out times, clears the map, and starts GetAttLog, which posts them to the view
 * model, awaits its command and then draws DailyLogList through AddPins. Three check boxes act as
 * one choice: checking one sets the view model's checkBoxStatus, clears the map, redraws the pins
 * and unchecks the other two. AddPins keeps the entries that match that status and moves the view
 * to the last pin it placed.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.ViewModels.DailyAttendanceDetailViewModel;
using Mapsui.Projection;
using Mapsui.UI.Forms;
using ObveRia.Util.MapUtil;
using Xamarin.Essentials;

using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;
using Xamarin.Forms.Maps;
using Mapsui.Widgets.ButtonWidget;
using Mapsui.Utilities;
using ObveRia.Models.Local;
using Mapsui.Widgets;
using SkiaSharp;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class frmgeoDailyAttendanceDetail : ContentPage
    {


        /// <summary>
        /// Request values passed to the constructor and sent by GetAttLog under the keys "Val",
        /// "InTime" and "OutTime".
        /// </summary>
        string Val;
        string IntimeDetail;
        string OuttimeDetail;
        DailyAttendanceDetailViewModel DailyAttendanceDetailViewModel;

        /// <summary>
        /// Position of the last entry drawn by AddPins, used to centre the map after its loop; if
        /// no entry is drawn, it keeps the earlier value or the default position.
        /// </summary>
        Xamarin.Forms.Maps.Position cur_position;
        /// <summary>
        /// Source of the slightly varying zoom radius used for the Xamarin.Forms.Maps view.
        /// </summary>
        Random random;
        public frmgeoDailyAttendanceDetail(string val, string Intime, string Outtime)
        {

            InitializeComponent();



            DailyAttendanceDetailViewModel = new DailyAttendanceDetailViewModel();
            // Only one map is shown at a time: here the custom map is hidden, and the Mapsui view
            // gets a tile layer, loses its own location display and opens a pin's callout when the
            // pin is tapped.
            if (App._UseCustomOpenStreetMap)
            {

                customMap.IsVisible = false;

                MapSui.Map.Layers.Add(OpenStreetMap.CreateTileLayer());

                MapSui.IsMyLocationButtonVisible = false;
                MapSui.MyLocationLayer.Enabled = false;

                MapSui.IsVisible = true;

                MapSui.PinClicked += (sender, p) => { p.Pin.ShowCallout(); };

     
            }
            Val = val;
            IntimeDetail = Intime;
            OuttimeDetail = Outtime;
            random = new Random();
            // GetAttLog is async void, so the constructor returns before the log arrives and the
            // pins are drawn.
            ClearCustomMap();
            GetAttLog();

        }
        public async void GetAttLog()
        {
            // The three values are placed in the view model's request object before the command
            // runs.
            DailyAttendanceDetailViewModel.PostDataObject.Add("Val", Val);
            DailyAttendanceDetailViewModel.PostDataObject.Add("InTime", IntimeDetail);
            DailyAttendanceDetailViewModel.PostDataObject.Add("OutTime", OuttimeDetail);
            await DailyAttendanceDetailViewModel.ExecuteActualInOutCommand();
            // Runs only after the awaited command completes, so DailyLogList holds the fetched
            // entries.
            AddPins();

        }

        /// <summary>
        /// The tap handlers only set IsChecked; checking a box raises its CheckedChanged handler,
        /// which does the redraw, and tapping a box that is already checked changes nothing.
        /// </summary>
        private void InTime_Tapped(object sender, EventArgs e)
        {

            checkOuttime.IsChecked = false;
            checkAll.IsChecked = false;
            checkIntime.IsChecked = true;
        }

        private void All_Tapped(object sender, EventArgs e)
        {

            checkIntime.IsChecked = false;
            checkOuttime.IsChecked = false;
            checkAll.IsChecked = true;

        }

        private void OutTime_Tapped(object sender, EventArgs e)
        {

            checkAll.IsChecked = false;
            checkIntime.IsChecked = false;
            checkOuttime.IsChecked = true;

        }

        /// <summary>
        /// Acts only when the box becomes checked, so the handlers fired when the other boxes are
        /// unchecked do nothing and each switch redraws once.
        /// </summary>
        private void All_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (checkAll.IsChecked)
            {
                // Set before AddPins, which reads it; "All" skips the entry filter.
                DailyAttendanceDetailViewModel.checkBoxStatus = "All";
                ClearCustomMap();
                AddPins();

                checkIntime.IsChecked = false;
                checkOuttime.IsChecked = false;
            }


        }
        private void Intime_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

            if (checkIntime.IsChecked)
            {
                // Entries are kept only when their inout equals this string exactly, case
                // included, e.g. "Intime" matches "Intime" but not "InTime".
                DailyAttendanceDetailViewModel.checkBoxStatus = "Intime";
                ClearCustomMap();
                AddPins();

                checkOuttime.IsChecked = false;
                checkAll.IsChecked = false;
            }

        }
        private void Outtime_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

            if (checkOuttime.IsChecked)
            {
                DailyAttendanceDetailViewModel.checkBoxStatus = "OutTime";
                ClearCustomMap();
                AddPins();

                checkAll.IsChecked = false;
                checkIntime.IsChecked = false;
            }

        }

        /// <summary>
        /// Removes every pin from whichever map is in use so AddPins can redraw the current
        /// selection.
        /// </summary>
        public void ClearCustomMap()
        {

            if (App._UseCustomOpenStreetMap)
            {

                foreach (var eachpin in MapSui.Pins)
                {
                    // Each open callout is hidden before its pin is removed.
                    eachpin.HideCallout();

                }

                MapSui.Pins.Clear();

            }
            else
            {

                customMap.IsNew = true;
                customMap.Pins.Clear();
                customMap.CustomPins = null;
                // The custom map gets a new empty collection rather than a cleared one.
                customMap.CustomPins = new ObservableCollection<CustomPin>();
                customMap.IsShowingUser = true;
            }
        }
        /// <summary>
        /// Walks DailyLogList, builds a pin for each entry allowed by checkBoxStatus on the active
        /// map, then centres on cur_position; any exception ends the method quietly.
        /// </summary>
        public void AddPins()
        {
            try
            {
                foreach (DailyAttendanceMap Log in DailyAttendanceDetailViewModel.DailyLogList)
                {


                    // Converted with the current culture; a null value gives 0, and text that is
                    // not a number throws, which skips the remaining entries and the recentering.
                    double lat = Convert.ToDouble(Log.lattitude);
                    double lng = Convert.ToDouble(Log.longitude);


                    if (App._UseCustomOpenStreetMap)
                    {

                        if (DailyAttendanceDetailViewModel.checkBoxStatus == "All")
                        {
                            // Mapsui branch for "All": each entry becomes a pin labelled with
                            // inout and showing Presstime as its address.
                            cur_position = new Xamarin.Forms.Maps.Position(lat, lng);
                            var p = new Mapsui.UI.Forms.Pin


                            {
                                Label = Log.inout,
                                Address = Log.Presstime,
                                Position = new Mapsui.UI.Forms.Position(cur_position.Latitude, cur_position.Longitude),
                                Color = Xamarin.Forms.Color.FromHex("#F63207"),
                                Type = Mapsui.UI.Forms.PinType.Pin,
                                Scale = 1,

                            };

                            // The callout design is applied before the pin is wrapped with the
                            // entry's image for rendering.
                            p = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(p);
                            CustomOpenStreetPin cp = new CustomOpenStreetPin
                            {
                                Pin = p,
                                Base64StringImg = Log.InOutImage,
                                AddressColor = new SKColor(1, 1, 1)

                            };
                            cp.CallOut = new CustomCallOut { Height = 120, Width = 100 };
                            // The callout is drawn to an image stream and registered in Mapsui's
                            // bitmap registry, and the returned id becomes the callout's content.
                            MemoryStream imag = MapsuiUtilFunctions.GetCallOutMemoryStream(cp);
                            var callOutIconId = Mapsui.Styles.BitmapRegistry.Instance.Register(imag);
                            cp.Pin.Callout.Content = callOutIconId;
                            MapSui.Pins.Add(p);
                            // Callouts are shown right away, so every pin placed opens with its
                            // image visible.
                            cp.Pin.ShowCallout();

                        }
                        else if (Log.inout == DailyAttendanceDetailViewModel.checkBoxStatus)
                        {

                            // Same pin building as the "All" branch, but only for entries whose
                            // inout matches the selected status.
                            cur_position = new Xamarin.Forms.Maps.Position(lat, lng);

                            Mapsui.UI.Forms.Pin p = new Mapsui.UI.Forms.Pin


                            {
                                Label = Log.inout,
                                Address = Log.Presstime,
                                Position = new Mapsui.UI.Forms.Position(cur_position.Latitude, cur_position.Longitude),
                                Color = Xamarin.Forms.Color.FromHex("#F63207"),
                                Type = Mapsui.UI.Forms.PinType.Pin,
                                Scale = 1,

                            };

                            p = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(p);
                            CustomOpenStreetPin cp = new CustomOpenStreetPin
                            {
                                Pin = p,
                                Base64StringImg = Log.InOutImage,
                                AddressColor = new SKColor(1, 1, 1)
                            };
                            cp.CallOut = new CustomCallOut { Height = 120, Width = 100 };
                            MemoryStream imag = MapsuiUtilFunctions.GetCallOutMemoryStream(cp);
                            var callOutIconId = Mapsui.Styles.BitmapRegistry.Instance.Register(imag);
                            cp.Pin.Callout.Content = callOutIconId;
                            MapSui.Pins.Add(p);
                            cp.Pin.ShowCallout();

                        }
                    }
                    else
                    {

                        if (DailyAttendanceDetailViewModel.checkBoxStatus == "All")
                        {
                            cur_position = new Xamarin.Forms.Maps.Position(lat, lng);
                            // Xamarin.Forms.Maps branch: the pin is wrapped in a CustomPin that
                            // holds the entry's image and display flags, and the custom map
                            // presents it from its CustomPins collection.
                            CustomPin customPin = new CustomPin
                            {
                                Pin = new Xamarin.Forms.Maps.Pin
                                {
                                    Type = Xamarin.Forms.Maps.PinType.Place,
                                    Position = cur_position,
                                    Label = Log.inout,
                                    Address = Log.Presstime
                                },
                                Id = "UserMapInfo",
                                IsAutoShow = true,
                                IsShowed = false,
                                Base64StringImg = Log.InOutImage

                            };
                            customMap.CustomPins.Add(customPin);

                        }
                        else if (Log.inout == DailyAttendanceDetailViewModel.checkBoxStatus)
                        {
                            // Filtered copy of the branch above for the "Intime" or "OutTime"
                            // selection.
                            cur_position = new Xamarin.Forms.Maps.Position(lat, lng);
                            CustomPin customPin = new CustomPin
                            {
                                Pin = new Xamarin.Forms.Maps.Pin
                                {
                                    Type = Xamarin.Forms.Maps.PinType.Place,
                                    Position = cur_position,
                                    Label = Log.inout,
                                    Address = Log.Presstime
                                },
                                Id = "UserMapInfo",
                                IsAutoShow = true,
                                IsShowed = false,
                                Base64StringImg = Log.InOutImage
                            };
                            customMap.CustomPins.Add(customPin);

                        }
                    }
                }

                if (App._UseCustomOpenStreetMap)
                {
                    // FromLonLat takes longitude first and converts the position to spherical
                    // Mercator coordinates for Mapsui's navigator, here at resolution 1.
                    MapSui.Navigator.NavigateTo(SphericalMercator.FromLonLat(cur_position.Longitude, cur_position.Latitude), 1);
                }
                else
                {
                    // Next(190, 200) excludes the upper bound, so the radius is between 190 and
                    // 199 metres, e.g. 194.
                    int radious = random.Next(190, 200);
                    // IsNew is set again before the camera is moved to the span around the last
                    // pin.
                    customMap.IsNew = true;
                    customMap.MoveToRegion(MapSpan.FromCenterAndRadius(cur_position, Xamarin.Forms.Maps.Distance.FromMeters(radious)));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
