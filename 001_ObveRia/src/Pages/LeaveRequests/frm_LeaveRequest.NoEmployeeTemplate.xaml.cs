/*
 * Builds a data template whose content is a centered label showing the translated "NoEmployee"
 * text, colored by the PrimaryTextColor dynamic resource.
 */
using ObveRia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveRequests
{
    public partial class frm_LeaveRequest : ContentPage
    {
        private DataTemplate CreateNoEmployeeTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                var translate = new TranslateExtension { Text = "NoEmployee" };
                // The translation is looked up inside the template factory, so each label the
                // template creates fetches the text when it is built.
                label.Text = (string)((IMarkupExtension)translate).ProvideValue(null);
                // A dynamic resource lets the color follow later changes to PrimaryTextColor.
                label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                return label;
            });
        }
    }
}
