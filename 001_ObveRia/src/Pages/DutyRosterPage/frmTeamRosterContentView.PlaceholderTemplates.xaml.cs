/*
 * Builds two label templates in code for the team roster view. One shows an overflow count as "+N
 * more" bound to the item itself, and the other shows a centred, translated "NoEmployee" message
 * whose colour comes from a resource. Each factory lambda creates a new label every time the
 * template is used.
 */
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Services;
using ObveRia.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.DutyRosterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmTeamRosterContentView : ContentView
    {
        private DataTemplate CreateMoreEmployeesTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The path "." binds to the binding context itself, so an item of 3 renders as "+3
                // more".
                label.SetBinding(Label.TextProperty, new Binding(".", stringFormat: "+{0} more"));
                return label;
            });
        }

        private DataTemplate CreateNoEmployeeTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                var translation = new TranslateExtension { Text = "NoEmployee" };
                // The markup extension is used directly from code with no service provider, and
                // its result is cast to string.
                label.Text = (string)((IMarkupExtension)translation).ProvideValue(null);
                // A dynamic resource keeps the colour tracking later changes to
                // "PrimaryTextColor", such as a theme switch.
                label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                label.VerticalOptions = LayoutOptions.Center;
                return label;
            });
        }
    }
}
