/*
 * Gates visit check-in on the device's location service, reloads the visit list when the page
 * appears, and polls the user's position on a repeating timer. It also draws each visit's check-in
 * and optional check-out pins on either a Mapsui map or a Xamarin.Forms map, chosen by
 * App._UseCustomOpenStreetMap. The methods share page fields: lat and lng hold the last coordinate
 * written and later centre the map, showCheckout decides whether check-out pins are drawn, and
 * isTimerStop ends polling. When switching to the map view, the view model loads first, then
 * ClearMap runs, then AddPins, so stale pins are removed before the redraw.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.Util.MapUtil;
using ObveRia.ViewModels.Visit;
using Mapsui.Geometries;
using Mapsui.Projection;
using Mapsui.UI.Forms;
using Mapsui.Utilities;
using Plugin.Messaging;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using Pin = Mapsui.UI.Forms.Pin;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView 
    {

        public async Task AssignCheckInPhoto(int assignID)
        {
            // Each of the three dialog branches below is chosen by the platform flags. On the Acr
            // path the alert has no Yes/No choice, so IsConfirm stays false and the user always
            // gets the second "OpenGPS" message.
            if (!loc.IsDeviceGPsEnabled())//checks device location is active
            {
                titleMessage = resmgr.GetString("Location", ci);
                message = resmgr.GetString("CheckGPS", ci);
                string Yestr = resmgr.GetString("Yes", ci), Nostr = resmgr.GetString("No", ci);
                bool? IsConfirm = false;
                if (App._IsSupportXF_Ios)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                {
                    IsConfirm = await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.ConfirmAsync(message, titleMessage, Yestr, Nostr, App.alertDialogWarningConfig);
                }
                else
                {
                    IsConfirm = await Application.Current.MainPage.DisplayAlert(titleMessage, message, Yestr, Nostr);
                }

                // Only an explicit Yes opens the system location settings. The method then returns
                // without the popup, so the user has to start check-in again after enabling
                // location.
                if (IsConfirm == true)
                {
                    await loc.ShowGPSLocationSetting();
                    return;
                }
                message = resmgr.GetString("OpenGPS", ci);

                if (App._IsSupportXF_Ios)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                }

                return;
            }

            // The popup gets the selected calendar day and the calendar itself. It also gets
            // pages, which is "map" or "list" depending on which view is visible, so it knows
            // which view opened it.
            DateTime visitDate = (DateTime)calendar.SelectedDate;
            int assignId = assignID;
            if (VisitMapPage.IsVisible)
            {
                pages = "map";
            }
            else
            {
                pages = "list";
            }
            await PopupNavigation.Instance.PushAsync(new VisitRequestPopUpPage(visitDate, pages, assignId, calendar), true);
            return;
        }

        public async void OnAppearing()
        {
            // The GPS state is read once into a local variable before it is acted on.
            bool isGpsEnabled = loc.IsGPsEnabled();//calling here direct on mobilephone activated event cause a error,that why I used isGpsEnabled variable.
            if (!isGpsEnabled)
            {
                // With isTimerStop set, the first OnTimerTick returns false, so the timer started
                // below ends after a single tick.
                isTimerStop = true;
                App.gpsStatus = false;
            }
            // Each appearance reloads the day's list from its first page, so tasks saved or
            // changed meanwhile show.
            RefreshVisitList();
            if (App._UseGPSCheckIn)
            {
                // The interval is App._TimeForLocatingInterval seconds, but OnTimerTick only
                // fetches a location on every second tick.
                Device.StartTimer(TimeSpan.FromSeconds(App._TimeForLocatingInterval), OnTimerTick);
            }
        }

        /// <summary>
        /// Returning false from a Device.StartTimer callback stops the timer, and returning true
        /// schedules the next tick. The location work is posted to the main thread and any
        /// exception from it is discarded.
        /// </summary>
        private bool OnTimerTick()
        {
            if (isTimerStop)
            {
                return false;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (App._UseGPSCheckIn)
                    {
                        // The counter goes 0→1 with no fetch, then 1→2, which exceeds 1, so it
                        // resets to 0 and fetches. With a 5-second interval, that means one
                        // ObtainMyLocation call every 10 seconds.
                        updateCurentLocationCount++;
                        if (updateCurentLocationCount > 1)
                        {
                            updateCurentLocationCount = 0;
                            ObtainMyLocation();
                        }
                    }
                }
                catch (Exception)
                {

                }
            });
            return true; // True = Repeat again, False = Stop the timer
        }

        /// <summary>
        /// Any failure is swallowed, including the cast throwing when no calendar date is selected.
        /// In that case the list simply does not load more.
        /// </summary>
        private async void VisitLoadOnDemand(object sender, EventArgs e)
        {

            try
            {
                DateTime selectedDate = (DateTime)calendar.SelectedDate;
                // The view model receives the date as a "yyyy-MM-dd" string, formatted the same
                // way in TapGestureRecognizer_DownTapped.
                visitviewmodel.CurrentDate = selectedDate.ToString("yyyy-MM-dd");
                await visitviewmodel.ExecuteLoadVisitListCommand();
            }
            catch (Exception exe)
            {

            }
        }

        /// <summary>
        /// Each visit is written into lat and lng as the loop runs, so after the loop they hold the
        /// last coordinate added. That is the last visit's check-out point when check-outs are
        /// shown and it has one, otherwise its check-in point. The map is centred there at the end.
        /// </summary>
        public void AddPins()
        {
            if (visitviewmodel.VisitPinList.Count > 0)
            {
                foreach (VisitModel pin in visitviewmodel.VisitPinList)
                {
                    lat = pin.CheckInLat;
                    lng = pin.CheckInLon;

                    if (App._UseCustomOpenStreetMap)
                    {
                        // The icon bytes vary with check-in vs check-out (the bool) and with the
                        // visit's assignStatus.
                        var iconCheckInArr = MapsuiUtilFunctions.GetIconBytesArray(true, pin.assignStatus);  
                        var CheckInPin = new Pin()
                        {
                            Label = "Check In at  ",
                            Address = "Duration  ",
                            Position = new Mapsui.UI.Forms.Position(lat, lng),
                            Color = Color.FromHex("#F63207"),
                            Type = Mapsui.UI.Forms.PinType.Icon,
                            Icon = iconCheckInArr,
                            Scale = 1f
                        };
                        // The callout image is built in steps. The pin's callout is configured, a
                        // CustomOpenStreetPin is wrapped around it with the text to display, and
                        // that is rendered to a stream. The stream is registered in Mapsui's
                        // BitmapRegistry, and the returned id becomes the callout content. The pin
                        // is only added after its content id is set.
                        CheckInPin = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(CheckInPin);

                        CustomOpenStreetPin customCheckInPin = new CustomOpenStreetPin()
                        {
                            Pin = CheckInPin,
                            Label = pin.Intime,
                            Address = "-",
                            AddressColor = new SkiaSharp.SKColor(53, 228, 174)
                        };
                        customCheckInPin.CallOut = new CustomCallOut() { Height = 50, Width = 0 };
                        var imageStreamCheckIn = MapsuiUtilFunctions.GetCallOutMemoryStream(customCheckInPin);
                        var bitMapId = Mapsui.Styles.BitmapRegistry.Instance.Register(imageStreamCheckIn);
                        customCheckInPin.Pin.Callout.Content = bitMapId;
                        MapSui.Pins.Add(CheckInPin);

                        // A check-out pin needs both the "show check-out" toggle and the visit's
                        // own CheckOutStatus. Visits without a check-out therefore contribute only
                        // a check-in pin.
                        if (showCheckout && pin.CheckOutStatus)
                        {
                            lat = pin.CheckOutLat;
                            lng = pin.CheckOutLon;
                            var iconCheckOutArr = MapsuiUtilFunctions.GetIconBytesArray(false, pin.assignStatus);
                            var CheckOutPin = new Pin()
                            {
                                Label = "Check Out at ",
                                Address = "Duration ",
                                Position = new Mapsui.UI.Forms.Position(pin.CheckOutLat, pin.CheckOutLon),
                                Type = Mapsui.UI.Forms.PinType.Icon,
                                Icon = iconCheckOutArr,
                                Scale = 1f
                            };
                            CheckOutPin = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(CheckOutPin);
                            CustomOpenStreetPin customCheckOutPin = new CustomOpenStreetPin()
                            {
                                Pin = CheckOutPin,
                                Label = pin.Outtime,
                                Address = pin.Duration,
                                AddressColor = new SkiaSharp.SKColor(53, 228, 174)
                            };
                            customCheckOutPin.CallOut = new CustomCallOut() { Height = 50, Width = 0 };

                            var imgStream = MapsuiUtilFunctions.GetCallOutMemoryStream(customCheckOutPin);
                            var imgId = Mapsui.Styles.BitmapRegistry.Instance.Register(imgStream);
                            customCheckOutPin.Pin.Callout.Content = imgId;
                            MapSui.Pins.Add(CheckOutPin);
                        }
                    }
                    else
                    {
                        // On the Xamarin.Forms map the pin carries only data: Id, VisitStatus,
                        // Duration and AssignStatus. The check-in pin's Duration is "-" because a
                        // duration only exists once there is a check-out.
                        customMap.CustomPins.Add(new CustomPin
                        {
                            Pin = new Xamarin.Forms.Maps.Pin()
                            {
                                Type = Xamarin.Forms.Maps.PinType.Place,
                                Position = new Xamarin.Forms.Maps.Position(pin.CheckInLat, pin.CheckInLon),
                                Address = pin.Intime,
                            },
                            Id = "VisitMapInfo",
                            VisitStatus = "Check In at",
                            Duration = "-",
                            AssignStatus = pin.assignStatus
                        });

                        if (showCheckout && pin.CheckOutStatus)
                        {
                            lat = pin.CheckOutLat;
                            lng = pin.CheckOutLon;

                            customMap.CustomPins.Add(new CustomPin
                            {
                                Pin = new Xamarin.Forms.Maps.Pin()
                                {
                                    Type = Xamarin.Forms.Maps.PinType.Place,
                                    Position = new Xamarin.Forms.Maps.Position(pin.CheckOutLat, pin.CheckOutLon),
                                    Address = pin.Outtime
                                },
                                Id = "VisitMapInfo",
                                VisitStatus = "Check Out at",
                                Duration = pin.Duration,
                                AssignStatus = pin.assignStatus
                            });
                        }
                    }

                }
            }
            else
            {
                // With no visits to show, the map is centred on the device's current position
                // instead, when it can be obtained.
                AddCurrentLocationPin();
            }

            if (App._UseCustomOpenStreetMap)
            {
                // Mapsui works in spherical Mercator, so the coordinate is projected first.
                // FromLonLat takes longitude before latitude, which is why lng comes first here.
                MapSui.Navigator.NavigateTo(SphericalMercator.FromLonLat(lng, lat), 1);
            }
            else
            {
                // Random.Next excludes its upper bound, so the visible radius is 100 to 199 metres
                // and changes on each redraw.
                distance = random.Next(100, 200);
                customMap.IsNew = true;
                customMap.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(lat, lng), Xamarin.Forms.Maps.Distance.FromMeters(distance)));
            }
        }

        /// <summary>
        /// Errors while clearing are swallowed, so AddPins still runs after a failed clear.
        /// </summary>
        public void ClearMap()
        {
            try
            {
                if (App._UseCustomOpenStreetMap)
                {
                    // Callouts are hidden before the pins are removed, so no open callout is left
                    // without its pin.
                    foreach (var itm in MapSui.Pins)
                    {
                        itm.HideCallout();
                    }
                    MapSui.Pins.Clear();
                }
                else
                {
                    customMap.IsNew = true;
                    customMap.Pins.Clear();
                    // The collection is replaced rather than cleared, so the map starts from a
                    // fresh ObservableCollection instance.
                    customMap.CustomPins = null;
                    customMap.CustomPins = new System.Collections.ObjectModel.ObservableCollection<CustomPin>();

                    customMap.IsShowingUser = true;
                }

            }
            catch (Exception e)
            {

            }

        }

        private void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // The handler flips showCheckout instead of reading the new checked value. It
            // therefore stays correct only while showCheckout and the checkbox start out equal and
            // change only through this handler.
            showCheckout = !showCheckout;
            ClearMap();
            AddPins();
        }

        private void CheckOut_Tapped(object sender, EventArgs e)
        {
            // Setting IsChecked to the opposite of showCheckout fires OnCheckBoxCheckedChanged,
            // which flips the flag and redraws. For example, with showCheckout false and the box
            // unchecked, tapping the label checks it, showCheckout becomes true and check-out pins
            // appear.
            checkBox.IsChecked = !showCheckout;
        }

        private void AddCurrentLocationPin()
        {
            try
            {
                // With location off, the map keeps whatever lat and lng it last had.
                if (!loc.IsGPsEnabled())
                {
                    return;
                }
                ObtainMyLocation();

                if (lat != 0 || lng != 0)
                {
                }
                else
                {
                    lat = 0; lng = 0;
                }
            }
            catch (Exception exe)
            {

            }
        }

        /// <summary>
        /// Switching to the list clears the loaded rows and resets the view model's currentRow and
        /// assiOrder to 0 before reloading. Without the reset, the reload would continue from the
        /// previous position rather than starting over.
        /// </summary>
        private async void LogListButton_Clicked(object sender, EventArgs e)
        {
            logmapButton.BackgroundColor = Color.Transparent;
            loglistButton.TextColor = Color.White;
            logmapButton.TextColor = Color.FromHex("#A4A4A4");

            if (App.isDarkMode)
            {
                loglistButton.BackgroundColor = new Color(128, 128, 128, 0.26);
            }
            else
            {
                loglistButton.BackgroundColor = new Color(0, 0, 0, 0.26);
            }
            loglistButton.TextColor = Color.FromHex("#FFF");

            VisitListPage.IsVisible = true;
            VisitMapPage.IsVisible = false;
            mapPageStatus = false;
            visitviewmodel.VisitList.Clear();
            visitviewmodel.currentRow = 0;
            visitviewmodel.assiOrder = 0;
            await visitviewmodel.ExecuteLoadVisitListCommand();
        }

        private async void LogMapButton_Clicked(object sender, EventArgs e)
        {
            loglistButton.BackgroundColor = Color.Transparent;
            loglistButton.TextColor = Color.FromHex("#A4A4A4");
            logmapButton.TextColor = Color.White;

            if (App.isDarkMode)
            {
                logmapButton.BackgroundColor = new Xamarin.Forms.Color(128, 128, 128, 0.26);
            }
            else
            {
                logmapButton.BackgroundColor = new Xamarin.Forms.Color(0, 0, 0, 0.26);
            }
            logmapButton.TextColor = Color.FromHex("#FFF");

            VisitListPage.IsVisible = false;
            VisitMapPage.IsVisible = true;
            mapPageStatus = true;
            visitviewmodel.IsMap = true;
            visitviewmodel.VisitPinList.Clear();
            // The load is awaited before the map is cleared and redrawn, so AddPins reads
            // VisitPinList after this load has completed.
            await visitviewmodel.ExecuteLoadVisitListCommand();
            ClearMap();
            AddPins();
        }

        /// <summary>
        /// The calendar is expanded to month view at a fixed height of 300 while the list and map
        /// panels are hidden. The list is cleared and the current date stored, so the next load
        /// uses the date chosen there.
        /// </summary>
        private void TapGestureRecognizer_DownTapped(object sender, EventArgs e)
        {
            visitviewmodel.VisitList.Clear();
            visitviewmodel.LblNoRecordVisible = false;
            calendar.TrySetViewMode(CalendarViewMode.Month, false);
            listPage.IsVisible = mapPage.IsVisible = false;
            DateTime selectedDate = (DateTime)calendar.SelectedDate;
            visitviewmodel.CurrentDate = selectedDate.ToString("yyyy-MM-dd");
            _calendarStatus = true;
            Arrow.Source = "movearrowone.png";
            Down = false;

            Arrow.Margin = new Thickness(155, 120, 0, 0);

            var width = App._SCREEN_WIDTH;
            CalendarPage.HeightRequest = (300);
            Arrow.IsVisible = false;
        }


        /// <summary>
        /// The method returns an empty string when location is off or when the lookup throws.
        /// Callers can therefore test for "" to detect that no position was taken.
        /// </summary>
        private async Task<string> TakeGPSVisitPhoto()
        {
            string gpsstring = "";

            try
            {
                if (!loc.IsGPsEnabled())
                {
                    // The alert reuses the shared message and titleMessage fields, so it shows
                    // whatever text was last assigned to them, such as the text set in
                    // AssignCheckInPhoto.
                    if (App._IsSupportXF_Ios)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                    }
                    return gpsstring;
                }
                var locationObj = await loc.ObtainMyLocation();
                // The location array holds latitude at index 0 and longitude at index 1. Both are
                // stored in the shared fields, which later centre the map.
                lat = locationObj[0]; lng = locationObj[1];
                // The coordinates are joined with a comma using the current culture's number
                // format. For example, latitude 12.5 and longitude 77.25 give "12.5,77.25" in a
                // culture that uses a dot as the decimal separator.
                gpsstring = lat.ToString() + "," + lng.ToString();
            }
            catch (Exception exe)
            {

            }
            return gpsstring;
        }
    }
}
