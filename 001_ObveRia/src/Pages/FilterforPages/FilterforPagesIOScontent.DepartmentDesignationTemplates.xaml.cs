/*
 * Builds the item templates for department and designation filter chips, both made by one shared
 * chip builder that differs only in which item property supplies the chip text. Each chip is a
 * pill-shaped frame around a centered label, wrapped in a stack layout. Text, text colour and
 * background come from bindings on each item, while the border colour follows an app resource.
 */
using Xamarin.Forms;
using Telerik;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.Cards;
using Telerik.XamarinForms.DataControls.DataForm;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives.Cards;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.DataControls.DataForm.DataFormToolTip;
using Telerik.XamarinForms.DataControls.DataForm.Editors;
using Telerik.XamarinForms.Input.AutoCompleteView;
using FFImageLoading.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using FFImageLoading.Svg.Forms;
using Telerik.XamarinForms.Input.PullToRefresh;
using Telerik.XamarinForms.ImageEditor;
using Xamarin.Essentials;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Xamarin.CommunityToolkit.UI.Views;
using ObveRia.Controls;
using ObveRia.Services;
using Plugin.Connectivity;

namespace ObveRia.Pages.FilterforPages
{
    public partial class FilterforPagesIOScontent : ContentView
    {
        private static DataTemplate CreateDepartmentItemTemplate()
        {
            // The factory lambda runs once for each item that is rendered, so every item gets its
            // own new label, frame and stack.
            return new DataTemplate(() => CreateFilterChip("departmentname"));
        }

        private static DataTemplate CreateDesignationItemTemplate()
        {
            return new DataTemplate(() => CreateFilterChip("designationname"));
        }

        /// <summary>
        /// textPath is a binding path resolved against each item's binding context, so items
        /// without that property show no text.
        /// </summary>
        private static View CreateFilterChip(string textPath)
        {
            var label = new Label
            {
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, textPath);
            // Both this path and Backgroundcolor must match the item's property names exactly,
            // casing included, or the bound colour stays at its default.
            label.SetBinding(Label.TextColorProperty, "TextColor");

            var frame = new Frame
            {
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                CornerRadius = 22,
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 180,
                Content = label
            };
            frame.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor");
            // Unlike the bindings, this looks up the resource key BorderColor rather than an item
            // property, and it updates when that resource changes.
            frame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            var stack = new StackLayout();
            stack.Children.Add(frame);
            return stack;
        }
    }
}
