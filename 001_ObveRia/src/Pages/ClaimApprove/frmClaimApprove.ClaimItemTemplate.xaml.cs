/*
 * Builds, in code, the cell template for a Telerik list of claims. Each cell is a two-row grid.
 * The top row holds a coloured status bar, a round employee photo, the employee name and enroll
 * number, the request type, a display label and the claim date. The bottom row holds a thin
 * separator. Every text and colour that changes per item comes from a binding against the item,
 * and theme colours come from dynamic resources. The class also exposes shared numeric and string
 * constants and a DateSelect property that navigation fills in.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.Resources;
using MvvmHelpers;
using ObveRia.ViewModels;
using ObveRia.Models;

using Telerik.XamarinForms.DataVisualization.Charts;

using Telerik.XamarinForms.Input;
using ObveRia.Controls;
using ObveRia.ViewModels.ClaimApprove;
using ObveRia.Helpers;
using ObveRia.Services;
using ImageCircle.Forms.Plugin.Abstractions;

namespace ObveRia.Pages.ClaimApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(DateSelect), "dateSelect")]
    public partial class frmClaimApprove : ContentPage
    {
     

        /// <summary>
        /// Public shared values for other code to read; the template builder below uses none of
        /// them.
        /// </summary>
        public static readonly int SELF_CASE_NO = 1;
        public static readonly int TEAM_CASE_NO = 2;
        public static readonly int FILTER_SELF = 0;
        public static readonly int FILTER_TEAM = 1;
        public static readonly int STATUS_PENDING = 2;
        public static readonly int STATUS_LEADER_REJECT = 4;
        public static readonly int STATUS_LEADER_APPROVE = 6;
        public static readonly int STATUS_SM_APPROVE = 8;
        public static readonly int STATUS_HR_APPROVE = 10;

        public static readonly int STATUS_SM_APPROVE_TEAM = 12;
        public static readonly int STATUS_HR_APPROVE_TEAM = 14;

        /// <summary>
        /// String keys kept beside the numeric codes.
        /// </summary>
        public static readonly string SELF_REQUEST = "self_request";
        public static readonly string TEAM_REQUEST = "team_request";

        public static readonly string SELF_PENDING = "self_pending";

        public static readonly string LAST_DATE_RANGE = "LAST_DATE_RANGE";

        /// <summary>
        /// Because of the QueryProperty attribute, Shell assigns this from the dateSelect query
        /// parameter when it navigates to the page.
        /// </summary>
        public string DateSelect { get; set; }


        public frmClaimApprove()
        {
            // Loads the XAML half of this partial class; anything that touches named XAML elements
            // must run after this call.
            InitializeComponent();
        }

        /// <summary>
        /// The factory lambda runs each time the list needs a new cell, so every cell gets its own
        /// view tree. The binding paths are only resolved once the list sets an item as that cell's
        /// BindingContext.
        /// </summary>
        private DataTemplate CreateClaimItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The top row has a fixed height of 80 units, and the second row takes only the
                // height the separator needs.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                object gridStyle = null;
                // A style is applied only on iOS. The lookup tries the page's resources first, and
                // short-circuiting means the application resources are checked only if the page
                // has no GridBGColor entry. If neither has it, the grid keeps its default look.
                if (Device.RuntimePlatform == Device.iOS
                    && (Resources.TryGetValue("GridBGColor", out gridStyle)
                        || (Application.Current != null && Application.Current.Resources.TryGetValue("GridBGColor", out gridStyle))))
                {
                    // If the resource found is not a Style, the cast gives null and the grid is
                    // left without an explicit style.
                    grid.Style = gridStyle as Style;
                }

                var rowLayout = new StackLayout
                {
                    Padding = new Thickness(20, 0, 20, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Row placement is an attached property, so setting it before the element is added
                // to the grid still takes effect.
                Grid.SetRow(rowLayout, 0);

                var layoutOuter = new StackLayout
                {
                    StyleId = "layout_outer",
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var statusLayout = new StackLayout { HorizontalOptions = LayoutOptions.Start };
                var statusBar = new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 10
                };
                // The 10-unit-wide bar takes its colour from each item's StatusDisplayColor, so
                // the colour tracks the item and is not fixed by a theme resource.
                statusBar.SetBinding(VisualElement.BackgroundColorProperty, "StatusDisplayColor");
                statusLayout.Children.Add(statusBar);
                layoutOuter.Children.Add(statusLayout);

                var contentLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var employeeImage = new CircleImage
                {
                    Margin = new Thickness(4, 0, 4, 0),
                    BorderThickness = 0,
                    HeightRequest = 42,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 42
                };
                // SetDynamicResource keeps following the resource key, so replacing the resource
                // later recolours existing cells without rebuilding them.
                employeeImage.SetDynamicResource(CircleImage.BorderColorProperty, "CircleImgLightGrayBorderColor");
                employeeImage.SetBinding(Image.SourceProperty, "EmployeeDefaultImage");
                contentLayout.Children.Add(employeeImage);

                var detailLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 1
                };

                var employeeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var employeeNameLabel = new Label
                {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center
                };
                employeeNameLabel.SetBinding(Label.TextProperty, "EmployeeName");
                employeeNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                employeeLayout.Children.Add(employeeNameLabel);

                var enrollNumberLabel = new Label
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                enrollNumberLabel.SetBinding(Label.TextProperty, "EnrollNumber");
                enrollNumberLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextBlueColor");
                employeeLayout.Children.Add(enrollNumberLabel);

                detailLayout.Children.Add(employeeLayout);

                var claimLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 1
                };

                var requestTypeLabel = new Label
                {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center
                };
                requestTypeLabel.SetBinding(Label.TextProperty, "RequestTypeName");
                requestTypeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                claimLayout.Children.Add(requestTypeLabel);

                var displayLabel = new Label
                {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center
                };
                displayLabel.SetBinding(Label.TextProperty, "DisplayLabelName");
                displayLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                claimLayout.Children.Add(displayLabel);

                // An empty 4-unit-high layout that acts as a spacer between the display label and
                // the date.
                claimLayout.Children.Add(new StackLayout { HeightRequest = 4 });

                var claimDateLabel = new Label
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                // The format gives a leading space, a two-digit day, the abbreviated month name in
                // the current culture and a four-digit year.
                claimDateLabel.SetBinding(Label.TextProperty, new Binding("ClaimDate", stringFormat: " {0:dd-MMM-yyyy}"));
                // Unlike the other labels, the date colour is bound per item rather than taken
                // from a theme resource.
                claimDateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");
                claimLayout.Children.Add(claimDateLabel);

                detailLayout.Children.Add(claimLayout);
                contentLayout.Children.Add(detailLayout);
                layoutOuter.Children.Add(contentLayout);
                rowLayout.Children.Add(layoutOuter);
                grid.Children.Add(rowLayout);

                // A half-unit line with 8 units above and 10 below. Row 1 is auto-sized, so that
                // row's height comes out as these three values added together.
                var separator = new BoxView
                {
                    Margin = new Thickness(0, 8, 0, 10),
                    HeightRequest = 0.5
                };
                Grid.SetRow(separator, 1);
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
                grid.Children.Add(separator);

                // The grid is wrapped in a ListViewTemplateCell, the cell type that the Telerik
                // list view expects from its item template.
                return new ListViewTemplateCell { View = grid };
            });
        }
    }
}
