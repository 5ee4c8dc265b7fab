/*
 * Size in pixels and color for a pin's drawn callout image.
 */
using SkiaSharp;

namespace ObveRia.Util.MapUtil
{
    public class CustomCallOut
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public SKColor Color { get; set; }
    }
}
