/*
 * Builds, in code, a scrolling read-only panel of an employee's organizational details, each row a
 * translated gray caption above a value bound to a property of the inherited BindingContext. The
 * constructor calls InitializeComponent, which assembles the rows through the small static factory
 * methods and sets the scroll view as Content. Colors come from dynamic resources, so they follow
 * whichever resource dictionary is in scope.
 */
using ObveRia.Helpers;
using ObveRia.ViewModels;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory
{
    public partial class EmployeeInfoOrganizational : ContentView
    {
        private StackLayout ProfileStackLayout;
        /// <summary>
        /// Only the Designation value label is kept in a field; the other value labels are reached
        /// only through the layout tree.
        /// </summary>
        private Label name;

        public EmployeeInfoOrganizational()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rows appear in the order added: Company and Department as disabled entries, the others
        /// as labels, then a row with empty caption and value.
        /// </summary>
        private void InitializeComponent()
        {
            ProfileStackLayout = new StackLayout();

            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Company")), CreateReadOnlyEntry("CompanyName")));
            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Department")), CreateReadOnlyEntry("Department")));

            name = CreateValueLabel();
            name.SetBinding(Label.TextProperty, "Designation");
            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Designation")), name));

            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Grade")), CreateBoundValueLabel("Grade")));
            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Division")), CreateBoundValueLabel("Division")));
            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Section")), CreateBoundValueLabel("Section")));
            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Cost Center")), CreateBoundValueLabel("CostCenter")));
            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Location")), CreateBoundValueLabel("Location")));
            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(Translate("Group")), CreateBoundValueLabel("Group")));

            Label emptyValue = CreateValueLabel();
            emptyValue.Text = "";
            ProfileStackLayout.Children.Add(CreateRow(CreateCaption(""), emptyValue));

            Content = new ScrollView { Content = ProfileStackLayout };
        }

        /// <summary>
        /// Calls the markup extension directly with a null service provider and casts its result to
        /// string.
        /// </summary>
        private static string Translate(string text)
        {
            IMarkupExtension extension = new TranslateExtension { Text = text };
            return (string)extension.ProvideValue(null);
        }

        /// <summary>
        /// Nests a vertical caption/value stack inside a horizontal row, so the caption sits 25
        /// units from the left (20 row margin plus 5 inner).
        /// </summary>
        private static StackLayout CreateRow(View caption, View value)
        {
            var content = new StackLayout
            {
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            content.Children.Add(caption);
            content.Children.Add(value);

            var row = new StackLayout
            {
                Margin = new Thickness(20, 10, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            row.Children.Add(content);
            return row;
        }

        private static Label CreateCaption(string text)
        {
            var label = new Label { FontSize = 14, Text = text };
            label.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            return label;
        }

        private static Label CreateValueLabel()
        {
            var label = new Label { FontSize = 15 };
            label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            return label;
        }

        private static Label CreateBoundValueLabel(string bindingPath)
        {
            Label label = CreateValueLabel();
            label.SetBinding(Label.TextProperty, bindingPath);
            return label;
        }

        private static RadEntry CreateReadOnlyEntry(string bindingPath)
        {
            // On iOS the entry gets padding of 10 left, 10 top and 20 bottom; other platforms get
            // none.
            var entry = new RadEntry
            {
                FontSize = 16,
                IsEnabled = false,
                HeightRequest = GetEntryHeight(),
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(10, 10, 0, 20) : new Thickness(0)
            };
            entry.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadEntryBackgroundColor");
            entry.SetBinding(RadEntry.TextProperty, bindingPath);
            entry.SetDynamicResource(RadEntry.TextColorProperty, "RadEntryTextColor");

            var borderStyle = new BorderStyle
            {
                BorderThickness = new Thickness(1),
                CornerRadius = 0
            };
            ((IDynamicResourceHandler)borderStyle).SetDynamicResource(BorderStyle.BorderColorProperty, "TransparentColor");
            entry.BorderStyle = borderStyle;
            return entry;
        }

        /// <summary>
        /// Android and iOS get 40; UWP gets -1, the HeightRequest default that leaves height unset;
        /// other platforms get 0.
        /// </summary>
        private static double GetEntryHeight()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                case Device.iOS:
                    return 40;
                case Device.UWP:
                    return -1;
                default:
                    return 0;
            }
        }
    }
}
