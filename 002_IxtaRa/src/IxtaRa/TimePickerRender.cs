/*
 * Exported as the Android renderer for Xamarin.Forms TimePicker. Once the base renderer builds the
 * native control, the background is painted from App.isDarkMode, and text size is set only in
 * light mode.
 */
using Android.Content;
using Android.Graphics.Drawables;
using ObveRia;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Widget;

[assembly: ExportRenderer(typeof(Xamarin.Forms.TimePicker), typeof(IxtaRa.TimePickerRender))]
namespace IxtaRa
{
    public class TimePickerRender : TimePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);

            if (App.isDarkMode)
            {
                (Control).SetBackgroundColor(Android.Graphics.Color.ParseColor("#1A1F38"));
            }
            else
            {
                (Control).SetBackgroundColor(Android.Graphics.Color.ParseColor("#FAFAFA"));
                // Control is used through its TextView base so its TextSize can be set.
                TextView text = Control;
                text.TextSize = (14);
            }
        }
    }
}
