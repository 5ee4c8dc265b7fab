/*
 * Builds the data template for department chips, where each item renders as a fixed-size rounded
 * frame holding a centered label. The chip's fill, text and text color come from the item through
 * bindings, while the outer background and border follow theme resources.
 */
using ObveRia.Common;
using ObveRia.Controls;
using ObveRia.Effects;
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Pages.Employee;
using ObveRia.Pages.Location;
using ObveRia.Pages.Request;
using ObveRia.Pages.Settings;
using ObveRia.Properties;
using ObveRia.Services;
using ObveRia.ViewModels;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.KPI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KPIPage : ContentPage
    {
        private static DataTemplate CreateDepartmentTemplate()
        {
            // The factory runs for every item the template creates, so each chip gets its own
            // layout, frame and label.
            return new DataTemplate(() =>
            {
                var departmentLayout = new StackLayout();
                // A dynamic resource is re-read when the resource dictionary changes, so the strip
                // follows theme switches at runtime.
                departmentLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                // CornerRadius 22 is more than half of HeightRequest 42 (21), which gives the chip
                // fully rounded ends.
                var departmentFrame = new Frame
                {
                    Margin = new Thickness(10, 10, 0, 0),
                    Padding = new Thickness(0),
                    CornerRadius = 22,
                    HasShadow = false,
                    HeightRequest = 42,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 180
                };
                // Binding paths are matched to the item's property names as written, case
                // included; an unmatched path leaves the default color.
                departmentFrame.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor");
                departmentFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

                var departmentLabel = new Label
                {
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                departmentLabel.SetBinding(Label.TextProperty, "departmentname");
                departmentLabel.SetBinding(Label.TextColorProperty, "TextColor");

                departmentFrame.Content = departmentLabel;
                departmentLayout.Children.Add(departmentFrame);
                return departmentLayout;
            });
        }
    }
}
