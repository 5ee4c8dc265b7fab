/*
 * A map circle given by its center position and radius.
 */
using Xamarin.Forms.Maps;

namespace ObveRia.Util.MapUtil
{
    public class CustomCircle
    {
        public Position Position { get; set; }
        public double Radius { get; set; }
    }
}
