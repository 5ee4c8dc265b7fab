/*
 * Builds the centred "No data" label shown in place of an empty list, with translated text and a
 * colour taken from the app resources.
 */
using ObveRia.Helpers;
using Xamarin.Forms;

namespace ObveRia.MaterialControls
{
    /// <summary>
    /// The "No data" line shown in place of an empty list.
    /// </summary>
    public class NoDataLabelContentView : Xamarin.Forms.ContentView
    {
        public NoDataLabelContentView()
        {
            // The text is looked up once, when the view is built, so a later language change does
            // not update it.
            var label = new Label
            {
                Text = TranslateExtension.GetValueFromDic("NoData", "No data"),
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // A dynamic resource, so changing "NoDataLabelColor" later recolours the label without
            // rebuilding it.
            label.SetDynamicResource(Label.TextColorProperty, "NoDataLabelColor");
            Content = label;
        }
    }
}
