/*
 * Wraps a Mapsui pin with the extra text, colors, image sources and callout size that
 * GetCallOutMemoryStream draws. The picture is taken from ImgPath, then Base64StringImg, then
 * ImgSrc, in that order.
 */
using Mapsui.Rendering.Skia;
using Mapsui.UI.Forms;
using SkiaSharp;
using System;
using System.IO;
using Xamarin.Forms;

namespace ObveRia.Util.MapUtil
{
    public class CustomOpenStreetPin
    {
        public Pin Pin { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
        public string InOutDateTime { get; set; }
        public SKColor LabelColor { get; set; }
        public SKColor AddressColor { get; set; }
        public Stream ImgSrc { get; set; }
        public String ImgPath { get; set; }
        public String Base64StringImg { get; set; }
        public CustomCallOut CallOut { get; set; }
    }
}
