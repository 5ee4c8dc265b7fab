// Stand-in for Plugin.Multilingual: the app's language is a real culture; setting it sets the UI
// culture of the calling thread and of threads started later.
using System.Globalization;
using System.Threading;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();
    }

    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
        CultureInfo DeviceCultureInfo { get; }
    }

    class Multilingual : IMultilingual
    {
        CultureInfo current;

        /// <summary>The host's UI culture when first asked; English when the host has none.</summary>
        public CultureInfo DeviceCultureInfo { get; } =
            CultureInfo.InstalledUICulture.Name == "" ? new CultureInfo("en") : CultureInfo.InstalledUICulture;

        public CultureInfo CurrentCultureInfo
        {
            get => current ?? DeviceCultureInfo;
            set
            {
                current = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
            }
        }
    }
}
