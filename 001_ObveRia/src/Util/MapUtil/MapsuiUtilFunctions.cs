/*
 * Builds images and settings for Mapsui pin callouts and icons. GetCallOutMemoryStream renders a
 * PNG with the pin picture on the left and up to three lines of text on the right, and it uses
 * GetIamgeBitmap to load the picture. GetMasuiPinCalloutDesign gives a pin's callout a custom
 * white style. GetIconBytesArray loads an embedded pin icon whose name GetIconPath chooses from
 * the check-in state and assign status. Each method catches its own exceptions and returns null
 * instead.
 */
using Mapsui.Rendering.Skia;
using Mapsui.UI.Forms;
using SkiaSharp;
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace ObveRia.Util.MapUtil
{
    public static class MapsuiUtilFunctions
    {
        /// <summary>
        /// Returns a PNG stream of the callout, or null on any failure, such as a null pin.Pin or
        /// pin.CallOut.
        /// </summary>
        public static MemoryStream GetCallOutMemoryStream(CustomOpenStreetPin pin)
        {
            try
            {
                using (var rectPaint = new SKPaint())
                {
                    SKRect rect;
                    SKBitmap iamgeBitmap = new SKBitmap();
                    rectPaint.Typeface = SKTypeface.FromFamilyName(null, SKFontStyleWeight.ExtraBold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
                    rectPaint.TextSize = 16;
                    rectPaint.IsStroke = false;
                    rectPaint.Style = SKPaintStyle.Fill;
                    rectPaint.IsAntialias = true;

                    string textForBounce;

                    SKPaint bottomTextPaint = new SKPaint();
                    bottomTextPaint.Typeface = SKTypeface.FromFamilyName(null, SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
                    bottomTextPaint.TextSize = 15;
                    bottomTextPaint.IsStroke = false;
                    bottomTextPaint.Style = SKPaintStyle.Fill;
                    bottomTextPaint.IsAntialias = true;
                    bottomTextPaint.Color = new SKColor(0, 0, 0);

                    SKPaint rightBottomTextPaint = new SKPaint();
                    rightBottomTextPaint.Typeface = SKTypeface.FromFamilyName(null, SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
                    rightBottomTextPaint.TextSize = 15;
                    rightBottomTextPaint.IsStroke = false;
                    rightBottomTextPaint.Style = SKPaintStyle.Fill;
                    rightBottomTextPaint.IsAntialias = true;
                    rightBottomTextPaint.Color = pin.AddressColor;


                    // Each line joins the Mapsui pin's text with this wrapper's text, and a null
                    // part joins as empty.
                    string pinGroupCompareString = pin.Pin.Label + pin.Label;
                    string pinGroupCompareStringAddress = pin.Pin.Address + pin.Address;

                    // The longest line is chosen by character count, not by drawn width. The two
                    // joined lines and the in/out time compete, and a tie between the joined lines
                    // goes to the address line.
                    if (pinGroupCompareString.Length > pinGroupCompareStringAddress.Length)
                    {
                        textForBounce = pinGroupCompareString;
                    }
                    else
                    {
                        textForBounce = pinGroupCompareStringAddress;
                    }

                    if (pin.InOutDateTime != null && pin.InOutDateTime.Length > textForBounce.Length)
                    {
                        textForBounce = pin.InOutDateTime;
                    }

                    // Only the chosen text is measured, always with the 16 pt bold paint, and its
                    // tight width sets the text area. For example, a callout width of 60 and a
                    // measured width of 150 give a bitmap 60 + 150 + 20 = 230 pixels wide.
                    rectPaint.GetTextPath(textForBounce, 0, 0).GetTightBounds(out rect);

                    iamgeBitmap = GetIamgeBitmap(pin);

                    MemoryStream memStream = new MemoryStream();

                    var height = pin.CallOut.Height;
                    var width = pin.CallOut.Width;

                    // The height comes straight from CallOut.Height, so text on the baseline at 60
                    // is clipped when the height is smaller.
                    var bitmap = new SKBitmap(width + (int)rect.Width + 20, height, false);

                    var canvas = new SKCanvas(bitmap);
                    var wstream = new SKManagedWStream(memStream);

                    // Clearing a non-opaque bitmap leaves it transparent, so any area without
                    // picture or text stays see-through.
                    canvas.Clear();
                    // Without a decodable picture the left area stays empty, but the text is still
                    // placed after it.
                    if (iamgeBitmap != null)
                    {
                        var filterQuality = SKFilterQuality.Medium;
                        // The picture is stretched to exactly CallOut.Width by CallOut.Height,
                        // ignoring its aspect ratio, and drawn at the top-left corner.
                        var image = SKImage.FromBitmap(iamgeBitmap.Resize(new SKImageInfo(width, height), filterQuality));

                        canvas.DrawImage(image, new SKPoint(0, 0));
                    }

                    // Text starts 10 pixels to the right of the picture area. The first line is
                    // drawn in bold with the paint's default color.
                    canvas.DrawText(pin.Pin.Label, width + 10, 20, rectPaint);

                    if (!string.IsNullOrEmpty(pin.Label))
                    {
                        SKRect labelPaint;
                        rectPaint.GetTextPath(pin.Pin.Label, 0, 0).GetTightBounds(out labelPaint);
                        // The x position follows the measured extent of pin.Pin.Label, so the label
                        // is drawn right after it on the same line.
                        canvas.DrawText(pin.Label, width + 10 + (int)labelPaint.Right, 20, rightBottomTextPaint);

                    }
                    canvas.DrawText(pin.Pin.Address, width + 10, 40, bottomTextPaint);

                    if (!string.IsNullOrEmpty(pin.Address))
                    {
                        SKRect addressRectPaint;
                        bottomTextPaint.GetTextPath(pin.Pin.Address, 0, 0).GetTightBounds(out addressRectPaint);
                        // The x position follows the measured extent of pin.Pin.Address, so the
                        // address is drawn right after it on the same line.
                        canvas.DrawText(pin.Address, width + 10 + (int)addressRectPaint.Right, 40, bottomTextPaint);
                    }

                    // The third line holds only the in/out time, drawn in the address color.
                    if (!string.IsNullOrEmpty(pin.InOutDateTime))
                    {
                        canvas.DrawText(pin.InOutDateTime, width + 10, 60, rightBottomTextPaint);
                    }

                    // Encodes the whole bitmap as PNG into memStream through the managed stream
                    // wrapper.
                    bitmap.Encode(wstream, SKEncodedImageFormat.Png, 100);

                    return memStream;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Chooses the picture source by priority: a file path, then a Base64 string, then a
        /// stream. Invalid Base64, unreadable data or no source at all give null, and the caller
        /// then draws no picture.
        /// </summary>
        private static SKBitmap GetIamgeBitmap(CustomOpenStreetPin pin)
        {
            try
            {
                if (!string.IsNullOrEmpty(pin.ImgPath))
                {
                    return SKBitmap.Decode(pin.ImgPath);
                }
                else if (!string.IsNullOrEmpty(pin.Base64StringImg))
                {
                    return SKBitmap.Decode(Convert.FromBase64String(pin.Base64StringImg));
                }
                else if (pin.ImgSrc != null)
                {
                    return SKBitmap.Decode(pin.ImgSrc);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Changes the given pin's callout in place and returns the same instance. It returns null
        /// if anything throws, for example when pin is null.
        /// </summary>
        public static Pin GetMasuiPinCalloutDesign(Pin pin)
        {
            try
            {
                pin.Callout.Type = CalloutType.Custom;
                // The anchor's y offset is the pin height times its scale, so it follows the drawn
                // pin size: a height of 40 at scale 0.5 gives 20.
                pin.Callout.Anchor = new Point(0, pin.Height * pin.Scale);
                pin.Callout.RectRadius = 5;
                pin.Callout.ArrowHeight = 16;
                pin.Callout.ArrowAlignment = ArrowAlignment.Bottom;
                pin.Callout.ArrowPosition = 0.54f;
                pin.Callout.StrokeWidth = 1;
                pin.Callout.Padding = new Thickness(5, 0);
                pin.Callout.BackgroundColor = Xamarin.Forms.Color.White;
                pin.Callout.Color = Xamarin.Forms.Color.White;
                return pin;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the bytes of the embedded icon for the given state. It returns null when
        /// GetIconPath finds no match or reading the resource fails.
        /// </summary>
        public static byte[] GetIconBytesArray(bool isCheckIn, int assignStatus)
        {
            try
            {
                var assembly = typeof(MapsuiUtilFunctions).GetTypeInfo().Assembly;
                byte[] bytesArray = null;
                // For example, isCheckIn true with assignStatus 2 gives the Assto_inpin resource.
                // Status 0 or 4 gives null, and then no resource is read.
                string iconPath = GetIconPath(isCheckIn, assignStatus);

                if (!string.IsNullOrEmpty(iconPath))
                {
                    bytesArray = assembly.GetManifestResourceStream(iconPath).ToBytes();
                }
                return bytesArray;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Maps the check-in state and an assign status of 1, 2 or 3 to a check-in or check-out pin
        /// resource name, and any other status gives null. The names must match the embedded
        /// resource names exactly, including the namespace prefix and letter case.
        /// </summary>
        private static string GetIconPath(bool isCheckIn, int assignStatus)
        {
            try
            {
                if (isCheckIn)
                {
                    switch (assignStatus)
                    {
                        case 1: //By Own
                            return "ObveRia.Resources.Images.Assby_inpin.png";
                        case 2: //Assign TO
                            return "ObveRia.Resources.Images.Assto_inpin.png";
                        case 3: // My
                            return "ObveRia.Resources.Images.my_inpin.png";
                        default:
                            return null;
                    }
                }
                else
                {
                    switch (assignStatus)
                    {
                        case 1: //By Own
                            return "ObveRia.Resources.Images.Assby_outpin.png";
                        case 2: //Assign TO
                            return "ObveRia.Resources.Images.Assto_outpin.png";
                        case 3: // My
                            return "ObveRia.Resources.Images.my_outpin.png";
                        default:
                            return null;
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
