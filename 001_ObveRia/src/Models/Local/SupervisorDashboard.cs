/*
 * Holds approval counts for one request Type (total, pending, approved and rejected) and derives
 * view values from them. These are a label that shows the total or a localized no-data message, a
 * font size, a list visibility flag and two summed counts. The resource manager and the culture
 * are captured once, when the object is created, so a later culture change does not alter an
 * existing instance's label.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using ObveRia.Helpers;
using Plugin.Multilingual;

namespace ObveRia.Models.Local
{
    public class SupervisorDashboard
    {
        private ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        private CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        public double Total { get; set; }
        public double Pending {  get; set; }
        public double Approved { get; set; }
        public double Rejected { get; set; }
        public string Type { get; set; }
        public string Data_Count_lbl
        {
            get
            {
                // Any total above zero is shown as the number; zero or below falls through to the
                // no-data text chosen by Type.
                if (Total > 0)
                {
                    return Convert.ToString(Total);
                }
                else
                {
                    // Type is lowercased before each comparison, so it must be non-null once Total
                    // is not positive. OverTime, Attendance or Leave in any letter case selects
                    // the matching resource key, looked up in the captured culture.
                    if(Type.ToLower()== "overtime")
                    {
                        var data = resmgr.GetString("no OverTime", ci);
                        return data;
                    }
                    else if(Type.ToLower()== "attendance")
                    {
                        var data = resmgr.GetString("no attendance", ci);
                        return data;
                    }
                    else if (Type.ToLower() == "leave")
                    {
                        var data = resmgr.GetString("no leave", ci);
                        return data;
                    }
                    else
                    {
                        // Types that match none of the three get this fixed English text instead
                        // of a resource lookup.
                        return "There is no Data";
                    }
                }
            }
        }
        public int Data_Count_lbl_font_size
        {
            get
            {
                // The count is shown at size 35 and the no-data text at size 15.
                if (Total > 0)
                {
                    return 35;
                }
                else
                {
                    return 15;
                }
            }
        }
        public bool showListView {
            get
            {
                // The list is hidden only when Total is exactly zero.
                if (Total == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Approved plus Rejected, so 3 and 1 give 4. The setter discards assignments, so the sum
        /// always follows its parts.
        /// </summary>
        public double AppRej { 
            get
            {
                return Approved + Rejected;
            }
            set
            {

            }
        }

        /// <summary>
        /// Adds Pending to the approved and rejected counts, so 3, 1 and 2 give 6. Writes are
        /// ignored here too.
        /// </summary>
        public double AppRejPen { 
            get
            {
                return Approved + Rejected + Pending ;
            }
            set
            {

            }
        }
    }
    
}
