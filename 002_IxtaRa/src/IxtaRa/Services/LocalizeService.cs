using System.Globalization;
using ObveRia.Resources;

[assembly: Xamarin.Forms.Dependency(typeof(IxtaRa.Services.LocalizeService))]
namespace IxtaRa.Services
{
    /// <summary>
    /// The culture App() gives the text resources at start: the phone's UI culture.
    /// </summary>
    public class LocalizeService : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }
    }
}
