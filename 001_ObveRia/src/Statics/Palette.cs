using Xamarin.Forms;

namespace ObveRia.Statics
{
    public static class Palette
    {
        /// <summary>
        /// The app's blue for page and bar backgrounds (the light theme's primary background).
        /// </summary>
        public static readonly Color _bgESSBlue = Color.FromHex("#063AB5");
    }
}
