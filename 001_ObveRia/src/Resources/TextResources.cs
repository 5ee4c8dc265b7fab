// The same strings as AppResources (one AppResources.resx), read under the name some callers use;
// its Culture is set on its own.
namespace ObveRia.Resources {
    
    /// <summary>
    /// Each property reads its key from AppResources.ResourceManager on every get and caches
    /// nothing here, so a new Culture takes effect on the next read.
    /// </summary>
    internal class TextResources {
        
        /// <summary>
        /// Null until assigned; ResourceManager.GetString treats a null culture as the current UI
        /// culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// One static value shared by every property in this class and by all its callers.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// GetString returns null when the key is in neither the chosen culture's resources nor the
        /// neutral ones, so a caller may receive null text.
        /// </summary>
        internal static string Dashboard_Absent {
            get {
                return AppResources.ResourceManager.GetString("Dashboard_Absent", resourceCulture);
            }
        }
        
        internal static string Dashboard_All {
            get {
                return AppResources.ResourceManager.GetString("Dashboard_All", resourceCulture);
            }
        }
        
        internal static string Dashboard_OnDuty {
            get {
                return AppResources.ResourceManager.GetString("Dashboard_OnDuty", resourceCulture);
            }
        }
        
        internal static string Dashboard_OnLeave {
            get {
                return AppResources.ResourceManager.GetString("Dashboard_OnLeave", resourceCulture);
            }
        }
        
        internal static string Dashboard_Present {
            get {
                return AppResources.ResourceManager.GetString("Dashboard_Present", resourceCulture);
            }
        }
        
        internal static string Dashboard_WeekOff {
            get {
                return AppResources.ResourceManager.GetString("Dashboard_WeekOff", resourceCulture);
            }
        }
        
        internal static string Dashboard_WOP {
            get {
                return AppResources.ResourceManager.GetString("Dashboard_WOP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each key string must match a name in the resx; a mismatch is not a compile error and
        /// yields null at run time.
        /// </summary>
        internal static string NetworkConnection_Alert_Confirm {
            get {
                return AppResources.ResourceManager.GetString("NetworkConnection_Alert_Confirm", resourceCulture);
            }
        }
        
        internal static string NetworkConnection_Alert_Message {
            get {
                return AppResources.ResourceManager.GetString("NetworkConnection_Alert_Message", resourceCulture);
            }
        }
        
        internal static string NetworkConnection_Alert_Title {
            get {
                return AppResources.ResourceManager.GetString("NetworkConnection_Alert_Title", resourceCulture);
            }
        }
    }
}

namespace ObveRia {
    
    // AppResource: the spelling some callers use for AppResources; every member is AppResources'.
    internal class AppResource : Resources.AppResources {
    }
}
