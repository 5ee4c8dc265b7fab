/*
 * A Xamarin.Forms map that also carries custom pins, one circle, a list of circles and an IsNew
 * flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms.Maps;

namespace ObveRia.Util.MapUtil
{
    public class CustomMap : Map
    {
        public ObservableCollection<CustomPin> CustomPins { get; set; }
        public CustomCircle Circle { get; set; }
        public List<CustomCircle> CustomCircles { get; set; }
        public bool IsNew { get; set; }
    }
}
