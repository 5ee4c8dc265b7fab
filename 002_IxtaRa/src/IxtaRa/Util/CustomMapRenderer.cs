/*
 * Draws the shared CustomMap on Android with Google Maps. Custom pins become markers whose icons
 * follow each pin's visit and assignment status, circles become translucent red areas, and info
 * windows are filled from layouts chosen per pin. OnElementChanged stores the pin and circle
 * collections and requests the native map. OnElementPropertyChanged then clears and redraws
 * everything on a VisibleRegion change while isDrawn is false. isDrawn is set once a pin is
 * auto-shown or has a visit status, and is cleared again by formsMap.IsNew or a changed layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObveRia.Util.MapUtil;
using IxtaRa.Util;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Util;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ObveRia.Util.MapUtil.CustomMap), typeof(CustomMapRenderer))]
namespace IxtaRa.Util
{
    public class CustomMapRenderer : Xamarin.Forms.Maps.Android.MapRenderer,
                                 GoogleMap.IInfoWindowAdapter
    {
        /// <summary>
        /// Stays true until the first redraw attaches PinClick, so later redraws do not attach the
        /// handler again.
        /// </summary>
        bool markerStatus = true;
        /// <summary>
        /// Markers added by earlier redraws; they are hidden and removed before the next redraw
        /// adds new ones.
        /// </summary>
        List<Marker> mMarkerArray = new List<Marker>();
        ObservableCollection<CustomPin> customPins;
        List<CustomCircle> customCircles;
        string _MarkerId = string.Empty;
        /// <summary>
        /// While true, VisibleRegion changes do not clear and rebuild the map.
        /// </summary>
        bool isDrawn;
        CustomMap formsMap;
        CustomCircle circle;

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);
            try
            {
                // Detaches the click handler from the native map when the old element goes away.
                if (e.OldElement != null)
                {
                    NativeMap.MarkerClick -= PinClick;
                }
                // Each collection is replaced only when the new element has a non-null one, so an
                // earlier value stays when the new one is null; the same refresh runs again on
                // every redraw.
                if (e.NewElement != null)
                {
                    formsMap = (CustomMap)e.NewElement;
                    var _customPins = formsMap.CustomPins;
                    if (_customPins != null)
                    {
                        customPins = _customPins;
                    }
                    var _circle = formsMap.Circle;
                    if (_circle != null)
                    {
                        circle = _circle;
                    }
                    var _customCircles = formsMap.CustomCircles;
                    if (_customCircles != null)
                    {
                        customCircles = _customCircles;
                    }

                    // Requests the native map with this renderer as the ready callback; the
                    // redraws below use NativeMap.
                    Control.GetMapAsync(this);
                }
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            try
            {
                // IsNew forces a redraw on the next VisibleRegion change even after an earlier
                // pass set isDrawn; the pin loop sets IsNew back to false.
                if (formsMap.IsNew)
                {
                    isDrawn = false;
                }
                if (e.PropertyName.Equals("VisibleRegion") && !isDrawn)
                {
                    // Clear removes every marker and circle, so each redraw rebuilds the whole
                    // overlay from the current collections.
                    NativeMap.Clear();

                    // In dark mode the style from the raw style_json resource is applied again on
                    // every redraw.
                    if (ObveRia.App.isDarkMode)
                    {
                        NativeMap.SetMapStyle(MapStyleOptions.LoadRawResourceStyle(this.Context, Resource.Raw.style_json));
                    }

                    if (markerStatus == true)
                    {
                        NativeMap.MarkerClick += PinClick;
                        markerStatus = false;
                    }

                    // Because GetInfoWindow returns null, Google Maps keeps its default frame and
                    // asks GetInfoContents for the inner view.
                    NativeMap.SetInfoWindowAdapter(this);

                    var _customPins = formsMap.CustomPins;
                    if (_customPins != null)
                    {
                        customPins = _customPins;
                    }
                    var _circle = formsMap.Circle;
                    if (_circle != null)
                    {
                        circle = _circle;
                    }
                    var _customCircles = formsMap.CustomCircles;
                    if (_customCircles != null)
                    {
                        customCircles = _customCircles;
                    }
                    if (mMarkerArray.Count > 0)
                    {
                        foreach (Marker marker in mMarkerArray)
                        {
                            marker.Visible = false;
                            marker.Remove();
                        }
                    }

                    if (customPins != null)
                    {
                        foreach (var pin in customPins)
                        {
                            var marker = new MarkerOptions();
                            marker.SetPosition(new LatLng(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude));
                            marker.SetTitle(pin.Pin.Label);
                            marker.SetSnippet(pin.Pin.Address);
                            // Only the exact statuses "Check In at" and "Check Out at" get custom
                            // icons. AssignStatus 1 picks the planned drawable, 2 the adhoc one,
                            // and any other value the unplanned one. A pin with any other status
                            // keeps the default marker.
                            if (pin.VisitStatus == "Check In at")
                            {
                                if (pin.AssignStatus == 1)
                                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.planned_check_in));
                                else if (pin.AssignStatus == 2)
                                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.adhoc_checkin));
                                else
                                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.unplanned_checkin));
                            }
                            else if (pin.VisitStatus == "Check Out at")
                            {
                                if (pin.AssignStatus == 1)
                                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.planned_check_out));
                                else if (pin.AssignStatus == 2)
                                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.adhoc_checkout));
                                else
                                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.unplanned_checkout));
                            }
                            var mmarker = NativeMap.AddMarker(marker);
                            // A pin marked auto-show that has not been shown opens its info window
                            // at once. GetInfoContents then sets IsShowed, so later redraws do not
                            // open it again. Both branches set isDrawn and clear IsNew, which
                            // stops further redraws. If no pin enters either branch, isDrawn stays
                            // false and every region change redraws again.
                            if (pin.IsAutoShow && !pin.IsShowed)
                            {
                                isDrawn = true;
                                mmarker.ShowInfoWindow();
                                formsMap.IsNew = false;
                            }
                            else if (!string.IsNullOrEmpty(pin.VisitStatus))
                            {
                                isDrawn = true;
                                formsMap.IsNew = false;
                            }
                            mMarkerArray.Add(mmarker);
                        }
                    }

                    if (circle != null)
                    {
                        var circleOption = new CircleOptions();
                        circleOption.InvokeCenter(new LatLng(circle.Position.Latitude, circle.Position.Longitude));
                        circleOption.InvokeRadius(circle.Radius);
                        // 0x66FF0000 is an ARGB value: red with alpha 0x66 out of 0xFF, about 40
                        // percent opaque. A stroke width of 0 draws no outline, and the radius is
                        // in meters, as with all Google Maps circles.
                        circleOption.InvokeFillColor(0x66FF0000);
                        circleOption.InvokeStrokeColor(0x66FF0000);
                        circleOption.InvokeStrokeWidth(0);
                        NativeMap.AddCircle(circleOption);
                    }

                    if (customCircles != null)
                    {
                        // Inside this loop, circle is the list item and hides the circle field;
                        // each item gets the same style as the single circle above.
                        foreach (var circle in customCircles)
                        {
                            var circleOption = new CircleOptions();
                            circleOption.InvokeCenter(new LatLng(circle.Position.Latitude, circle.Position.Longitude));
                            circleOption.InvokeRadius(circle.Radius);
                            circleOption.InvokeFillColor(0x66FF0000);
                            circleOption.InvokeStrokeColor(0x66FF0000);
                            circleOption.InvokeStrokeWidth(0);
                            NativeMap.AddCircle(circleOption);
                        }
                    }
                }
            }
            catch (Exception ex)
            {}
        }

        void PinClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            try
            {
                // Opens the tapped marker's info window and ignores any failure.
                e.Marker.ShowInfoWindow();
            }
            catch { }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            try
            {
                // A changed layout clears isDrawn, so the next VisibleRegion change redraws the
                // map.
                if (changed)
                {
                    isDrawn = false;
                }
            }
            catch (Exception ex)
            { }
        }

        public Bitmap convertBase64toBitmap(string base64stringImage)
        {
            // Decodes the Base64 text with default flags, then decodes the bytes as an image. Text
            // that is not Base64 makes Decode throw, and bytes that are not an image make
            // DecodeByteArray return null.
            byte[] decodedString = global::Android.Util.Base64.Decode(base64stringImage, global::Android.Util.Base64Flags.Default);
            return global::Android.Graphics.BitmapFactory.DecodeByteArray(decodedString, 0, decodedString.Length);
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            try
            {
                var inflater = global::Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) as global::Android.Views.LayoutInflater;
                if (inflater != null)
                {
                    Android.Views.View view;
                    // If no pin matches the marker, customPin is null and the next line throws.
                    // The outer catch then returns null, and Google Maps shows its default
                    // contents.
                    var customPin = GetCustomPin(marker);
                    customPin.IsShowed = true;
                    // The layout is chosen by pin Id: "UserMapInfo" and "VisitMapInfo" each have
                    // their own popup, and every other Id uses the generic one.
                    if (customPin.Id == "UserMapInfo")
                    {
                        view = inflater.Inflate(Resource.Layout.cadastral_popup_usermap, null);
                    }
                    else if (customPin.Id == "VisitMapInfo")
                    {
                        view = inflater.Inflate(Resource.Layout.cadastral_popup_visitmap, null);
                    }
                    else
                    {
                        view = inflater.Inflate(Resource.Layout.cadastral_popup, null);
                    }

                    var infoTitle = view.FindViewById<TextView>(Resource.Id.InfoWindowTitle);
                    var infoSubtitle = view.FindViewById<TextView>(Resource.Id.InfoWindowSubtitle);
                    var infoImage = view.FindViewById<ImageView>(Resource.Id.ImageView);
                    var infoVisitStatus = view.FindViewById<TextView>(Resource.Id.InfoWindowVisitmapStatus);
                    var infoDuration = view.FindViewById<TextView>(Resource.Id.InfoWindowVisitmapDuration);

                    // Each view is null-checked because a layout need not contain every one of
                    // these fields.
                    if (infoTitle != null)
                    {
                        infoTitle.Text = marker.Title;
                    }
                    if (infoSubtitle != null)
                    {
                        infoSubtitle.Text = marker.Snippet;
                    }
                    if (infoImage != null)
                    {
                        try
                        {
                            // A non-empty ImgPath wins over Base64StringImg even when that file
                            // does not exist; in that case no image is set.
                            if (customPin.ImgPath != null && customPin.ImgPath != "")
                            {
                                if (File.Exists(customPin.ImgPath))
                                {
                                    string ImagePath = customPin.ImgPath;
                                    // Desired width and height
                                    int REQUIRED_WIDTH = 100;
                                    int REQUIRED_HEIGHT = 200;
                                    // First decode with inJustDecodeBounds=true to check dimensions
                                    BitmapFactory.Options o = new BitmapFactory.Options();
                                    o.InJustDecodeBounds = true;
                                    BitmapFactory.DecodeFile(ImagePath, o);

                                    // Calculate inSampleSize
                                    int REQUIRED_SIZE = 1;
                                    // The first decode read only the size. The divisor comes from
                                    // the shorter side by integer division. A 1000 by 400 image
                                    // (width by height) gives 400 / 200 = 2, and a 600 by 1200
                                    // image gives 600 / 100 = 6. A 300 by 150 image gives 0, which
                                    // the decoder treats as 1, meaning no subsampling.
                                    int heightR = o.OutHeight, widthR = o.OutWidth;
                                    if (heightR > REQUIRED_HEIGHT || widthR > REQUIRED_WIDTH)
                                    {
                                        if (widthR > heightR)
                                        {
                                            REQUIRED_SIZE = heightR / REQUIRED_HEIGHT;
                                        }
                                        else
                                        {
                                            REQUIRED_SIZE = widthR / REQUIRED_WIDTH;
                                        }
                                    }

                                    // Decode with inSampleSize
                                    BitmapFactory.Options o2 = new BitmapFactory.Options();
                                    o2.InSampleSize = REQUIRED_SIZE;
                                    o2.InJustDecodeBounds = false;
                                    Bitmap bitmap = BitmapFactory.DecodeFile(ImagePath, o2);
                                    infoImage.SetImageBitmap(bitmap);
                                }
                            }
                            else if (customPin.Base64StringImg != null)
                            {
                                // The decoded Base64 image is stretched to a fixed 140 by 140 with
                                // filtering, whatever its aspect ratio.
                                int width = 140;
                                int height = 140;
                                Bitmap bmp = Bitmap.CreateScaledBitmap(convertBase64toBitmap(customPin.Base64StringImg), width, height, true);
                                infoImage.SetImageBitmap(bmp);
                            }

                        }
                        catch (Exception ex)
                        {
                            // An image failure is shown as text in the subtitle, and the rest of
                            // the info window is still returned.
                            infoSubtitle.Text = "Can not load image. " + ex.Message;
                        }
                    }
                    if (infoVisitStatus != null)
                    {
                        infoVisitStatus.Text = customPin.VisitStatus;
                    }
                    if (infoDuration != null)
                    {
                        infoDuration.Text = customPin.Duration;
                    }
                    return view;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return null;
        }

        public void detectFaces(string ImgPath)
        {
            using (StreamReader sr = new StreamReader(ImgPath))
            {
                byte[] buffer = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    sr.BaseStream.CopyTo(ms);
                    buffer = ms.ToArray();
                    BitmapFactory.Options BitmapFactoryOptionsfaceDetection = new BitmapFactory.Options();
                    BitmapFactoryOptionsfaceDetection.InPreferredConfig = Bitmap.Config.Rgb565;
                    BitmapFactoryOptionsfaceDetection.InScaled = false;
                    BitmapFactoryOptionsfaceDetection.InDither = false;
                    // FaceDetector works only on RGB_565 bitmaps, which is why that config is set.
                    // Scaling and dithering are off, so the bitmap keeps the file's own pixels.
                    var bitmap = BitmapFactory.DecodeByteArray(buffer, 0, buffer.Length, BitmapFactoryOptionsfaceDetection);

                    // Both the detector and the array allow at most 5 faces; FindFaces returns how
                    // many entries it filled.
                    FaceDetector detector = new FaceDetector(bitmap.Width, bitmap.Height, 5);
                    FaceDetector.Face[] faces = new FaceDetector.Face[5];
                    var facesFound = detector.FindFaces(bitmap, faces);
                    for (int i = 0; i < facesFound; i++)
                    {
                    }
                }
            }
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

        CustomPin GetCustomPin(Marker annotation)
        {
            // A pin matches only when its position equals the marker's coordinates exactly. When
            // several pins share a spot, the first one wins. A null customPins makes this loop
            // throw.
            var position = new Xamarin.Forms.Maps.Position(annotation.Position.Latitude, annotation.Position.Longitude);
            foreach (var pin in customPins)
            {
                if (pin.Pin.Position == position)
                {
                    return pin;
                }
            }
            return null;
        }
    }
}
