/*
 * Shows one employee's visit check-ins and check-outs for a chosen day, either as a list or as map
 * pins, with VisitViewModel loading the data. Two map controls sit side by side: when
 * App._UseCustomOpenStreetMap is set, a Mapsui map with OpenStreetMap tiles is used and customMap
 * is hidden; otherwise customMap with CustomPin entries is used, and every map method branches on
 * that flag. The list and map buttons reload the view model, after which ClearMap and AddPins
 * rebuild the pins from VisitPinList. The check-out check box toggles showCheckout and rebuilds
 * the pins the same way, while the shared lat and lng fields decide where the map is centred.
 */
using ObveRia.Models.Local;
using ObveRia.Util.GeoLocation;
using ObveRia.ViewModels.Visit;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Telerik.XamarinForms.DataControls.ExpressionBuilder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Xamarin.Essentials;
using Xamarin.Forms.Maps;
using ObveRia.Statics;
using ObveRia.Util.MapUtil;
using ObveRia.Pages.Logs;
using Telerik.XamarinForms.DataControls.ListView;
using System.Collections.ObjectModel;
using Mapsui.Utilities;
using Mapsui.Styles;
using Mapsui.UI.Forms;
using Mapsui.Providers;
using Mapsui.Geometries;
using SkiaSharp;
using PCLStorage;
using System.IO;
using Color = Xamarin.Forms.Color;

namespace ObveRia.Pages.VisitApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmpVisitDetail : ContentPage
    {
        /// <summary>
        /// When true, AddPins also places a second pin at the check-out position of each visit
        /// whose CheckOutStatus is set. It starts false, so only check-in pins are drawn until the
        /// check box is ticked.
        /// </summary>
        bool showCheckout = false;
        /// <summary>
        /// Radius in metres for the customMap region. AddPins overwrites it with a fresh random
        /// value on each rebuild.
        /// </summary>
        double distance = 100;
        public bool Down = true;

        VisitViewModel visitviewmodel;
        /// <summary>
        /// Shared centring coordinates. AddPins overwrites them for every visit, so after the loop
        /// they hold the last pin placed, which is a check-out position when that pin was a
        /// check-out pin. GetCurrentLocation fills them when there are no visits.
        /// </summary>
        double lat;
        double lng;
        /// <summary>
        /// Filled by ObtainMyLocation. GetCurrentLocation reads index 0 as latitude and index 1 as
        /// longitude.
        /// </summary>
        private List<double> CURRENT_LOCATION = new List<double>();
        private ILocation loc = DependencyService.Get<ILocation>();
        Dictionary<string, string> headers = new Dictionary<string, string>();
        Random random;

        public EmpVisitDetail(EmpModel empObj, DateTime selectDate)
        {
            InitializeComponent();

            // In Mapsui mode, the tile layer is added and the built-in location button and layer
            // are turned off. Tapping a pin opens its callout through the PinClicked handler.
            if (App._UseCustomOpenStreetMap)
            {
                customMap.IsVisible = false;
                MapSui.Map.Layers.Add(OpenStreetMap.CreateTileLayer());
                MapSui.IsMyLocationButtonVisible = false;
                MapSui.MyLocationLayer.Enabled = false;
                MapSui.IsVisible = true;

                MapSui.PinClicked += (object sender, PinClickedEventArgs p) =>
                {
                    p.Pin.ShowCallout();
                };
            }
            random = new Random();

            EmpTitle.Text = empObj.EmployeeName;
            // The same instance is both the binding context and the field the handlers use, so
            // list bindings and code-behind share one state.
            BindingContext = visitviewmodel = new VisitViewModel(null);
            visitviewmodel.EmployeeId = empObj.val;
            // The date is formatted as a four-digit year, a two-digit month and a two-digit day
            // joined by hyphens, and the view model is given that text.
            visitviewmodel.CurrentDate = selectDate.ToString("yyyy-MM-dd");

            BackgroundColor = Palette._bgESSBlue;

            double _phoneHeight = App._SCREEN_HEIGHT;
            // The map area is sized to the screen height divided by 1.8, so a height of 900 gives
            // 500.
            stkMap.HeightRequest = _phoneHeight / 1.8;

            headers.Add($"currentMenu", $"Visit Check In/Out Log");

            // In customMap mode this also creates the CustomPins collection that AddPins later
            // adds to.
            ClearMap();
        }

        async void On_Appearing(object sender, EventArgs e)
        {
            try
            {
                // On iOS, customMap gets a fresh empty pin collection each time the page appears,
                // before the data is reloaded.
                if (Device.RuntimePlatform == Device.iOS)
                    customMap.CustomPins = new ObservableCollection<CustomPin>();

                // Load failures here are caught and ignored, so the page stays open with whatever
                // data it already has.
                await visitviewmodel.ExecuteLoadReportListCommand();
            }
            catch (Exception)
            {
            }
        }

        private async System.Threading.Tasks.Task GetCurrentLocation()
        {
            try
            {
                CURRENT_LOCATION = await loc.ObtainMyLocation();
                // If the lookup throws, the catch below leaves lat and lng at their previous
                // values.
                if (CURRENT_LOCATION.Count > 0)
                {
                    lat = CURRENT_LOCATION[0];
                    lng = CURRENT_LOCATION[1];
                }
                else
                {
                    // When the list is empty, the map is centred at 0,0.
                    lat = 0;
                    lng = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        async void VisitLoadOnDemand(object sender, EventArgs e)
        {
            try
            {
                await visitviewmodel.ExecuteLoadReportListCommand();
            }
            catch (Exception)
            {
            }
        }

        private async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The image is disabled while navigation runs, so a second tap cannot start
                // another GoToAsync. It is enabled again on both the success path and the error
                // path.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch
            {
                personImg.IsEnabled = true;
            }
        }

        private async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                // Same double-tap guard as the person image, this time for the notification route.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch
            {
                notiImg.IsEnabled = true;
            }
        }


        private async void LogListButton_Clicked(object sender, EventArgs e)
        {
            //Change Button Color
            logmapButton.BackgroundColor = Color.Transparent;
            loglistButton.TextColor = Color.White;
            logmapButton.TextColor = Color.FromHex("#A4A4A4");

            if (App.isDarkMode)
                loglistButton.BackgroundColor = new Color(128, 128, 128, 0.26);
            else
                loglistButton.BackgroundColor = new Color(0, 0, 0, 0.26);
            loglistButton.TextColor = Color.FromHex("#FFF");

            VisitListPage.IsVisible = true;
            VisitMapPage.IsVisible = false;

            // The list and the two counters are cleared first, so the reload does not build on
            // rows left from an earlier load.
            visitviewmodel.VisitList.Clear();
            visitviewmodel.currentRow = 0;
            visitviewmodel.assiOrder = 0;

            await visitviewmodel.ExecuteLoadReportListCommand();
        }

        private async void LogMapButton_Clicked(object sender, EventArgs e)
        {
            //Change Button Color
            loglistButton.BackgroundColor = Color.Transparent;
            loglistButton.TextColor = Color.FromHex("#A4A4A4");
            logmapButton.TextColor = Color.White;

            if (App.isDarkMode)
                logmapButton.BackgroundColor = new Color(128, 128, 128, 0.26);
            else
                logmapButton.BackgroundColor = new Color(0, 0, 0, 0.26);
            logmapButton.TextColor = Color.FromHex("#FFF");

            VisitListPage.IsVisible = false;
            VisitMapPage.IsVisible = true;

            // IsMap is set before loading, and VisitPinList is cleared, so the view model fills
            // the pin list on this load.
            visitviewmodel.IsMap = true;

            visitviewmodel.VisitPinList.Clear();
            await visitviewmodel.ExecuteLoadReportListCommand();

            // This runs only after the load has been awaited, because AddPins reads VisitPinList.
            ClearMap();
            AddPins();
        }

        void ClearMap()
        {
            if (App._UseCustomOpenStreetMap)
            {
                // In Mapsui mode, every open callout is hidden before the pins are removed.
                foreach (var pin in MapSui.Pins)
                {
                    pin.HideCallout();
                }
                MapSui.Pins.Clear();
            }
            else
            {
                // In customMap mode, CustomPins is set to null and then to a new collection, so
                // the control receives a fresh collection instead of a cleared one.
                customMap.IsNew = true;
                customMap.Pins.Clear();
                customMap.CustomPins = null;
                customMap.CustomPins = new ObservableCollection<CustomPin>();
                customMap.IsShowingUser = true;
            }
        }

        /// <summary>
        /// This method is async void and its callers do not await it. For each visit it places a
        /// check-in pin, and when showCheckout and CheckOutStatus are both true it places a
        /// check-out pin too. It then centres the map on lat and lng.
        /// </summary>
        async void AddPins()
        {
            if (visitviewmodel.VisitPinList.Count > 0)
            {
                foreach (var visit_model in visitviewmodel.VisitPinList)
                {
                    lat = visit_model.CheckInLat;
                    lng = visit_model.CheckInLon;

                    if (App._UseCustomOpenStreetMap)
                    {
                        // The first argument selects the check-in icon (true) or the check-out
                        // icon (false). Both choices also depend on the visit's assignStatus.
                        byte[] icon = MapsuiUtilFunctions.GetIconBytesArray(true, visit_model.assignStatus);

                        var pin = new Mapsui.UI.Forms.Pin
                        {
                            Label = "Check In at ",
                            Address = "Duration  ",
                            Position = new Mapsui.UI.Forms.Position(visit_model.CheckInLat, visit_model.CheckInLon),
                            Color = Color.FromHex("#F63207"),
                            Type = Mapsui.UI.Forms.PinType.Icon,
                            Icon = icon,
                            Scale = 1f
                        };

                        pin = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(pin);

                        var customPin = new CustomOpenStreetPin
                        {
                            Pin = pin,
                            Label = visit_model.Intime,
                            Address = "-",
                            AddressColor = new SKColor(53, 228, 174)
                        };

                        customPin.CallOut = new CustomCallOut()
                        {
                            Height = 50,
                            Width = 0,
                        };

                        // The callout picture is drawn from customPin's label, address and colour,
                        // and then registered with BitmapRegistry. The pin's callout content holds
                        // the integer id that the registry returns, not the bitmap itself.
                        MemoryStream bitmapData = MapsuiUtilFunctions.GetCallOutMemoryStream(customPin);
                        int customPinIndex = BitmapRegistry.Instance.Register(bitmapData);
                        customPin.Pin.Callout.Content = customPinIndex;

                        MapSui.Pins.Add(pin);

                        if (showCheckout)
                        {
                            if (visit_model.CheckOutStatus)
                            {
                                lat = visit_model.CheckOutLat;
                                lng = visit_model.CheckOutLon;

                                byte[] icon2 = MapsuiUtilFunctions.GetIconBytesArray(false, visit_model.assignStatus);

                                var pin2 = new Mapsui.UI.Forms.Pin
                                {
                                    Label = "Check Out at ",
                                    Address = "Duration  ",
                                    Position = new Mapsui.UI.Forms.Position(visit_model.CheckOutLat, visit_model.CheckOutLon),
                                    Color = Color.FromHex("#F63207"),
                                    Type = Mapsui.UI.Forms.PinType.Icon,
                                    Icon = icon2,
                                    Scale = 1f
                                };

                                pin2 = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(pin2);

                                var customPin2 = new CustomOpenStreetPin
                                {
                                    Pin = pin2,
                                    Label = visit_model.Outtime,
                                    Address = visit_model.Duration,
                                    AddressColor = new SKColor(53, 228, 174)
                                };

                                customPin2.CallOut = new CustomCallOut()
                                {
                                    Height = 50,
                                    Width = 0,
                                };

                                MemoryStream bitmapData2 = MapsuiUtilFunctions.GetCallOutMemoryStream(customPin2);
                                int customPinIndex2 = BitmapRegistry.Instance.Register(bitmapData2);
                                customPin2.Pin.Callout.Content = customPinIndex2;

                                MapSui.Pins.Add(pin2);
                            }
                        }
                    }
                    else
                    {
                        // In the customMap branch, the check-in time travels in the pin's Address,
                        // and VisitStatus and Duration carry the remaining callout text.
                        customMap.CustomPins.Add(new CustomPin
                        {
                            Pin = new Xamarin.Forms.Maps.Pin
                            {
                                Type = Xamarin.Forms.Maps.PinType.Place,
                                Position = new Xamarin.Forms.Maps.Position(visit_model.CheckInLat, visit_model.CheckInLon),
                                Address = visit_model.Intime
                            },
                            Id = $"VisitMapInfo",
                            VisitStatus = "Check In at",
                            Duration = "-",
                            AssignStatus = visit_model.assignStatus
                        });

                        if (showCheckout)
                        {
                            if (visit_model.CheckOutStatus)
                            {
                                lat = visit_model.CheckOutLat;
                                lng = visit_model.CheckOutLon;

                                customMap.CustomPins.Add(new CustomPin
                                {
                                    Pin = new Xamarin.Forms.Maps.Pin
                                    {
                                        Type = Xamarin.Forms.Maps.PinType.Place,
                                        Position = new Xamarin.Forms.Maps.Position(visit_model.CheckOutLat, visit_model.CheckOutLon),
                                        Address = visit_model.Outtime
                                    },
                                    Id = $"VisitMapInfo",
                                    VisitStatus = "Check Out at",
                                    Duration = visit_model.Duration,
                                    AssignStatus = visit_model.assignStatus
                                });
                            }
                        }
                    }
                }
            }
            else
            {
                // The location lookup is awaited so the map is centred on the fetched position.
                await GetCurrentLocation();
            }

            // This centring runs even when the list is empty. In that case lat/lng hold the
            // current location obtained above.
            if (App._UseCustomOpenStreetMap)
            {
                // FromLonLat takes longitude first, which is why lng comes before lat. The
                // navigator then moves to that point at resolution 1.
                var sphericalMercatorCoordinate = Mapsui.Projection.SphericalMercator.FromLonLat(lng, lat);
                MapSui.Navigator.NavigateTo(sphericalMercatorCoordinate, 1);
            }
            else
            {
                // Random.Next(100, 200) returns a value from 100 to 199, so the region radius
                // varies between 100 and 199 metres on each rebuild.
                distance = random.Next(100, 200);
                customMap.IsNew = true;
                customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(lat, lng), Xamarin.Forms.Maps.Distance.FromMeters(distance)));
            }
        }

        void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // The flag is flipped here rather than read from e.Value. It therefore matches the
            // check box only as long as each change raises this event exactly once.
            showCheckout = !showCheckout;
            ClearMap();
            AddPins();
        }

        void CheckOut_Tapped(object sender, EventArgs e)
        {
            // Setting IsChecked to the opposite of the current flag raises CheckedChanged, which
            // flips showCheckout and redraws the pins.
            checkBox.IsChecked = !showCheckout;
        }

        async void VisitCheckInOutListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            // The tapped item is cast directly to VisitModel, so the list must hold only
            // VisitModel items.
            var item = (VisitModel)e.Item;
            await Navigation.PushAsync(new VisitApproveDetailPage(item));
        }
    }
}
