/*
 * Holds one attendance punch's time, coordinates, in/out flag and image text, and exposes the
 * image part after its first comma.
 */
using System;

namespace ObveRia.Models.Local
{
    class DailyAttendanceMap
    {
        public string Presstime { get; set; }
        public string lattitude { get; set; }

        public string longitude { get; set; }
        public string inout { get; set; }
        public string image { get; set; }
        public string InOutImage
        {
            get
            {
                // Null or empty image yields an empty string.
                if (string.IsNullOrEmpty(image))
                {
                    return "";
                }
                else
                {
                    // Takes the second comma-separated segment: "a,b,c" gives "b".
                    return image.Split(',')[1];
                }                
            }
            
        }
    }
}
