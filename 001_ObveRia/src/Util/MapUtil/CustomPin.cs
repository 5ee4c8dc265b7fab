/*
 * Wraps a Xamarin.Forms.Maps pin with an id, a URL, image sources, display flags, visit and assign
 * status, and duration and time texts. Every member is a plain settable property with no checks.
 */
using Mapsui.Rendering.Skia;
using SkiaSharp;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ObveRia.Util.MapUtil
{
    public class CustomPin
    {
        public Pin Pin { get; set; }
        public String Id { get; set; }
        public String Url { get; set; }
        public Stream ImgSrc { get; set; }
        public String ImgPath { get; set; }
        public bool IsShowed { get; set; }
        public bool IsAutoShow { get; set; }
        public String Base64StringImg { get; set; }
        public String VisitStatus { get; set; }
        public int AssignStatus { get; set; }

        public string Duration { get; set; }
        public string InOutTime { get; set; }
    }
}
