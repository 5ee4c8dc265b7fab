/*
 * Restyles Xamarin.Forms DatePicker controls on Android through the assembly-level export. After
 * the base renderer builds the native control, the text is centered and the background follows the
 * shared App.isDarkMode flag.
 */
using Android.Content;
using Android.Graphics.Drawables;
using ObveRia;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.App;

[assembly: ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(IxtaRa.DatePickerRender))]
namespace IxtaRa
{
    public class DatePickerRender : DatePickerRenderer
    {
        public DatePickerRender(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            // Control is read only after this base call, so the styling applies to the native
            // control it sets up.
            base.OnElementChanged(e);

            TextView text = Control;
            text.TextAlignment = Android.Views.TextAlignment.Center;

            if (App.isDarkMode)
            {
                (Control).SetBackgroundColor(Android.Graphics.Color.ParseColor("#1A1F38"));
            }
            else
            {
                (Control).SetBackgroundColor(Android.Graphics.Color.ParseColor("#FAFAFA"));
                // Only the light theme sets the text size; in dark mode the control keeps its
                // default size.
                text.TextSize = (14);
            }
        }
    }
}
