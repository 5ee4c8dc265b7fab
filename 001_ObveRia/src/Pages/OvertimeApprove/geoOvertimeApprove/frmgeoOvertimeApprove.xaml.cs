/*
 * Shows on a map where an employee checked in or out, for reviewing an overtime request. The
 * constructor picks one of two map controls from App._UseCustomOpenStreetMap and stores the
 * employee and time arguments. When the page appears, ContentPage_Appearing hands the id and one
 * of the times to the view model, awaits its map command and reads coordinates from the JSON
 * objects it returns. It then clears the active map and adds one pin, for check-in or for
 * check-out as the cIn flag says. AddPinToMap builds the pin for whichever map is in use, and
 * MoveToRegion centres that map on it.
 */
using ObveRia.Util.MapUtil;
using ObveRia.ViewModels.OvertimeApproveViewModel;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.Forms.Xaml;
using Position = Xamarin.Forms.Maps.Position;
using Pin = Xamarin.Forms.Maps.Pin;
using Mapsui.Utilities;
using Mapsui.UI.Forms;
using Mapsui.Styles;

namespace ObveRia.Pages.OvertimeApprove.geoOvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmgeoOvertimeApprove : ContentPage
    {
        /// <summary>
        /// Coordinates parsed in ContentPage_Appearing; they stay 0 when the matching JSON key is
        /// absent.
        /// </summary>
        double inLat;
        double inLon;
        double outLat;
        double outLon;
        string enrollNumber;
        string employeeName;
        string checkinTime;
        string checkoutTime;
        /// <summary>
        /// Base64 image strings from the JSON, passed through to the pins for their callouts.
        /// </summary>
        string inEmployeeDefaultImage;
        string outEmployeeDefaultImage;

        /// <summary>
        /// JSON objects taken from the view model after its map command has run.
        /// </summary>
        JObject inJobj;
        JObject outJobj;
        /// <summary>
        /// True shows the check-in pin, false the check-out pin; only one of the two is ever drawn.
        /// </summary>
        bool inOrOut;
        /// <summary>
        /// Chooses the pin text: true gives a "Check In"/"Check Out" label with the time as
        /// address, false gives enroll number and name plus a bracketed time tag.
        /// </summary>
        bool fromRequest;
        string employeeId;

        OvertimeApproveInOutMapViewModel _OvertimeApproveInOutMapViewModel;
        /// <summary>
        /// Only sets up the map control and stores the arguments; data loading waits for the
        /// Appearing event, so the view model is queried each time the page is shown.
        /// </summary>
        public frmgeoOvertimeApprove(string _enrollNumber, string _employeeName, string _employeeId, string _checkinTime, string _checkoutTime, bool cIn, bool fRequest)
        {
            InitializeComponent();

            _OvertimeApproveInOutMapViewModel = new OvertimeApproveInOutMapViewModel();

            // Exactly one of the two map controls is made visible, and every later map call
            // branches on the same flag.
            if (App._UseCustomOpenStreetMap)
            {
                customMap.IsVisible = false;

                // The Mapsui map gets OpenStreetMap tiles, with the own-location button and layer
                // turned off.
                MapSui.Map.Layers.Add(OpenStreetMap.CreateTileLayer());
                MapSui.IsMyLocationButtonVisible = false;
                MapSui.MyLocationLayer.Enabled = false;

                MapSui.IsVisible = true;

                // Tapping a Mapsui pin reopens its callout.
                MapSui.PinClicked += (sender, p) =>
                {
                    p.Pin.ShowCallout();
                };
            }
            else
            {
                customMap.IsVisible = true;
            }

            enrollNumber = _enrollNumber;
            employeeName = _employeeName;
            employeeId = _employeeId;

            checkinTime = _checkinTime;
            checkoutTime = _checkoutTime;
            inOrOut = cIn;
            fromRequest = fRequest;
        }//method

        /// <summary>
        /// Appearing handler: loads the coordinates, then clears the map and draws the pin. Any
        /// exception is caught and ignored, so a failure partway through can leave the map cleared
        /// without a pin.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                _OvertimeApproveInOutMapViewModel.EmployeeID = employeeId;

                // Only the time for the side being shown is passed to the view model.
                if (inOrOut)
                {
                    _OvertimeApproveInOutMapViewModel.CheckInTime = checkinTime;
                }
                else
                {
                    _OvertimeApproveInOutMapViewModel.CheckOutTime = checkoutTime;
                }

                await _OvertimeApproveInOutMapViewModel.ExecuteCheckInOutMapCommand();

                inJobj = _OvertimeApproveInOutMapViewModel.inJobj;

                // Coordinates arrive with '-' in place of the decimal point. Splitting and
                // rejoining turns "12-345" into "12.345", which parses to 12.345 under the
                // invariant culture. A value with no '-' throws IndexOutOfRangeException, and the
                // outer catch handles it.
                if (inJobj["CheckInLatitude"] != null)
                {
                    string[] CheckInLatitude = inJobj["CheckInLatitude"].ToString().Split('-');
                    string inLatitude = CheckInLatitude[0] + "." + CheckInLatitude[1];

                    string[] CheckInLongitude = inJobj["CheckInLongitude"].ToString().Split('-');
                    string inLongitude = CheckInLongitude[0] + "." + CheckInLongitude[1];

                    inLat = Convert.ToDouble(inLatitude, CultureInfo.InvariantCulture);
                    inLon = Convert.ToDouble(inLongitude, CultureInfo.InvariantCulture);

                    // The image key is read only when a latitude is present.
                    inEmployeeDefaultImage = inJobj["InEmployeeDefaultImage"].ToString();
                }

                outJobj = _OvertimeApproveInOutMapViewModel.outJobj;

                // Check-out coordinates are parsed only when a check-out time was supplied.
                if (!string.IsNullOrEmpty(checkoutTime) && outJobj["CheckOutLatitude"] != null)
                {
                    string[] ChkOutLatitude = outJobj["CheckOutLatitude"].ToString().Split('-');
                    string OutLatitude = ChkOutLatitude[0] + "." + ChkOutLatitude[1];
                                       
                    string[] ChkOutLongitude = outJobj["CheckOutLongitude"].ToString().Split('-');
                    string OutLongitude = ChkOutLongitude[0] + "." + ChkOutLongitude[1];
                    
                    outLat = Convert.ToDouble(OutLatitude, CultureInfo.InvariantCulture);
                    outLon = Convert.ToDouble(OutLongitude, CultureInfo.InvariantCulture);

                    outEmployeeDefaultImage = outJobj["OutEmployeeDefaultImage"].ToString();
                }


                #region CheckInCheckOut
                // Old pins are removed so that repeated appearances do not pile up pins.
                if (App._UseCustomOpenStreetMap)
                {
                    MapSui.Pins.Clear();
                }
                else
                {
                    // The Xamarin map's pin and circle collections are replaced with fresh empty
                    // ones, and IsNew is set before that map redraws.
                    customMap.IsNew = true;
                    customMap.Pins.Clear();
                    customMap.CustomPins = null;
                    customMap.CustomCircles = null;

                    customMap.CustomCircles = new List<CustomCircle>();
                    customMap.CustomPins = new ObservableCollection<CustomPin>();
                    customMap.IsShowingUser = false;
                }
                    

                //CheckIn
                if (inOrOut)
                {
                    // With an empty time no pin is added and the map is not moved.
                    if (!string.IsNullOrEmpty(checkinTime))
                    {
                        CustomPin _OvertimeApproveMobilityPinInLocation;

                        // Only the non-request pin sets InOutTime, in the form "[CheckIn ,time]",
                        // which AddPinToMap splits on the comma.
                        if (fromRequest)
                        {
                            _OvertimeApproveMobilityPinInLocation = new CustomPin
                            {
                                Pin = new Xamarin.Forms.Maps.Pin
                                {
                                    Position = new Xamarin.Forms.Maps.Position(inLat, inLon),
                                    Label = "Check In",
                                    Address = checkinTime,
                                },
                                Base64StringImg = inEmployeeDefaultImage
                            };
                        }
                        else
                        {
                            _OvertimeApproveMobilityPinInLocation = new CustomPin
                            {
                                Pin = new Xamarin.Forms.Maps.Pin
                                {
                                    Position = new Xamarin.Forms.Maps.Position(inLat, inLon),
                                    Label = enrollNumber,
                                    Address = employeeName,
                                },
                                InOutTime = "[CheckIn ," + checkinTime + "]",
                                Base64StringImg = inEmployeeDefaultImage
                            };
                        }

                        // The pin is added first, then the map is centred on the same coordinates.
                        AddPinToMap(_OvertimeApproveMobilityPinInLocation);
                        MoveToRegion(inLat, inLon, false);
                    }                   
                }
                else
                {
                    // Mirrors the check-in branch using the check-out coordinates, image and time.
                    if (!string.IsNullOrEmpty(checkoutTime))
                    {
                        CustomPin _OvertimeMobilityPinOutLocation;

                        if (fromRequest)
                        {
                            _OvertimeMobilityPinOutLocation = new CustomPin
                            {
                                Pin = new Xamarin.Forms.Maps.Pin
                                {
                                    Position = new Xamarin.Forms.Maps.Position(outLat, outLon),
                                    Label = "Check Out",
                                    Address = checkoutTime,
                                },
                                Base64StringImg = outEmployeeDefaultImage
                            };
                        }
                        else
                        {
                            _OvertimeMobilityPinOutLocation = new CustomPin
                            {
                                Pin = new Xamarin.Forms.Maps.Pin
                                {
                                    Position = new Xamarin.Forms.Maps.Position(outLat, outLon),
                                    Label = enrollNumber,
                                    Address = employeeName,
                                },
                                InOutTime = "[CheckOut ," + checkoutTime + "]",
                                Base64StringImg = outEmployeeDefaultImage
                            };
                        }

                        AddPinToMap(_OvertimeMobilityPinOutLocation);
                        MoveToRegion(outLat, outLon, false);
                    }
                }

                #endregion

            }
            catch (Exception)
            {
   
            }
        }//method

        /// <summary>
        /// Centres the active map on a point. Mapsui is given a spherical Mercator point at
        /// resolution 1, and the Xamarin map a 200 metre radius span.
        /// </summary>
        void MoveToRegion(double lat,double lon, bool isNavigate = false)
        {
            try
            {
                if (App._UseCustomOpenStreetMap)
                {
                    // FromLonLat takes longitude before latitude, the reverse of this method's
                    // parameter order.
                    MapSui.Navigator.NavigateTo(
                      Mapsui.Projection.SphericalMercator.FromLonLat(lon, lat),
                      1);
                }
                else
                {
                    var _Mappin = new Position(lat, lon);
                    customMap.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(_Mappin, Xamarin.Forms.Maps.Distance.FromMeters(200)));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Converts a CustomPin into a pin for whichever map is active. Exceptions are caught and
        /// ignored, so the pin is simply not shown.
        /// </summary>
        void AddPinToMap(CustomPin pin)
        {
            try
            {
                string inOutTimeLabel = string.Empty;
                string inOutTime = string.Empty;
                // "[CheckIn ,09:00]" splits into label "[CheckIn " and time "09:00]". A string
                // without a comma would throw on index 1.
                if (!string.IsNullOrEmpty(pin.InOutTime))
                {
                    string[] InOutTime_InOutType = pin.InOutTime.Split(',');
                    inOutTimeLabel = InOutTime_InOutType[0];
                    inOutTime = InOutTime_InOutType[1];
                }

                if (App._UseCustomOpenStreetMap)
                {
                    // On Mapsui only the label part is appended to the address. The time is drawn
                    // separately in the callout through InOutDateTime.
                    Mapsui.UI.Forms.Pin openStreetMapPin = new Mapsui.UI.Forms.Pin
                    {
                        Label = pin.Pin.Label,
                        Address = pin.Pin.Address + inOutTimeLabel,
                        Position = new Mapsui.UI.Forms.Position(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude),
                        Color = Xamarin.Forms.Color.FromHex("#F63207"),
                        Type = Mapsui.UI.Forms.PinType.Pin,
                        Scale = 1.0f,
                    };

                    // The helper returns the pin with its callout set up, and that returned pin
                    // replaces the local one.
                    openStreetMapPin = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(openStreetMapPin);

                    CustomOpenStreetPin _OpenStreetPin = new CustomOpenStreetPin
                    {
                        Pin = openStreetMapPin,
                        Base64StringImg = pin.Base64StringImg,
                        AddressColor = new SKColor(1, 1, 1)
                    };
                    // Fixed callout size used when the callout bitmap is rendered.
                    _OpenStreetPin.CallOut = new CustomCallOut
                    {
                        Height = 120,
                        Width = 100,
                    };
                    _OpenStreetPin.InOutDateTime = inOutTime;

                    // The callout is rendered into a stream and registered with BitmapRegistry.
                    // The returned integer key becomes the callout content, which is how Mapsui
                    // finds the bitmap to draw.
                    MemoryStream _CallOutMemoryStream = MapsuiUtilFunctions.GetCallOutMemoryStream(_OpenStreetPin);
                    int _CallOutDataKey = BitmapRegistry.Instance.Register(_CallOutMemoryStream);
                    _OpenStreetPin.Pin.Callout.Content = _CallOutDataKey;

                    // The pin is added to the map before its callout is shown.
                    MapSui.Pins.Add(openStreetMapPin);
                    _OpenStreetPin.Pin.ShowCallout();
                }
                else
                {
                    // The Xamarin map pin carries the label and the time together in its address.
                    // IsAutoShow and the fixed Id are given to the custom map.
                    var _pinPosition = new Position(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude);

                    CustomPin _Pin = new CustomPin
                    {
                        Pin = new Pin
                        {
                            Type = Xamarin.Forms.Maps.PinType.Place,
                            Position = _pinPosition,
                            Label = pin.Pin.Label,
                            Address = pin.Pin.Address + inOutTimeLabel + inOutTime,
                        },
                        Id = "UserMapInfo",
                        IsAutoShow = true,
                        IsShowed = false,
                        Base64StringImg = pin.Base64StringImg
                    };

                    // IsNew is set again before the pin is added to CustomPins, as in the reset
                    // above.
                    customMap.IsNew = true;
                    customMap.CustomPins.Add(_Pin);
                }

            }
            catch (Exception)
            {
            }
        }//method
    }//class
}//namespace
