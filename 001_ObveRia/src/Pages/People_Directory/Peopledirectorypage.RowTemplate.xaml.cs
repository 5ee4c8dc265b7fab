/*
 * Builds in code the row view for a Telerik list of employees. Each row is a two-row grid: the top
 * row holds a circular photo over a colored round button, three stacked labels for name,
 * designation and department, and a phone icon; the bottom row holds a thin separator. All row
 * data comes from bindings against the row's item. Colors come from dynamic resources, so they
 * update if those resources change. Tapping the phone icon raises onPhoneCallTap with the item's
 * Phone value, and four elements are registered by name in a scope attached to the cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.DataControls.ListView;
using ImageCircle.Forms.Plugin.Abstractions;


namespace ObveRia.Pages.People_Directory
{
    public partial class Peopledirectorypage : ContentPage
    {
        /// <summary>
        /// Each call builds a new cell with its own control tree. Across rows, only the
        /// onPhoneCallTap handler and the application-level styles are shared.
        /// </summary>
        private object LoadDataTemplate()
        {
            var cell = new ListViewTemplateCell();

            // Row 0 has a fixed height of 80 for the content. Row 1 is Auto, so it takes the
            // height of the 0.5-high separator placed there.
            var itemGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = 80, },
                                   new RowDefinition { Height = GridLength.Auto } }
            };
            itemGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var relativeContainer = new RelativeLayout();

            var outerLayout = new StackLayout
            {
                StyleId = "layout_outer",
                Padding = new Thickness(30, 0, 30, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
            };
            Grid.SetRow(outerLayout, 0);
            outerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            // Without these constraints, a RelativeLayout child gets only its requested size. With
            // them, the horizontal stack fills the whole container, so the phone area's
            // EndAndExpand can push it to the right edge.
            RelativeLayout.SetHeightConstraint(outerLayout, Constraint.RelativeToParent(parent => parent.Height));
            RelativeLayout.SetWidthConstraint(outerLayout, Constraint.RelativeToParent(parent => parent.Width));

            var employeeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            var imageLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };

            // With a 58x58 size and a BorderRadius of 29 (half the side), the button is drawn as a
            // disc. Its bound _ApproverShiftColor background shows as a colored ring around the
            // photo laid over it.
            var notiImg = new RadButton
            {
                StyleId = "notiImg",
                BorderRadius = 29,
                WidthRequest = 58,
                HeightRequest = 58,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            notiImg.SetBinding(VisualElement.BackgroundColorProperty, "_ApproverShiftColor");
            notiImg.SetDynamicResource(Button.TextColorProperty, "RadButtonTextWhiteColor");
            imageLayout.Children.Add(notiImg);

            var notiCount = new CircleImage
            {
                StyleId = "notiCount",
                HeightRequest = 53,
                WidthRequest = 53,
                BorderThickness = 2,
                HorizontalOptions = LayoutOptions.Center,
            };
            notiCount.SetDynamicResource(CircleImage.BorderColorProperty, "CircleImgWhiteBorderColor");
            // The photo is 53 units on a 58-unit button, which leaves 5 units to share. Offsetting
            // both X and Y by 2.7 leaves 2.7 on the top and left and 2.3 on the bottom and right,
            // so the photo sits nearly centered.
            RelativeLayout.SetXConstraint(notiCount, Constraint.RelativeToView(notiImg, (parent, view) => view.X + 2.7));
            RelativeLayout.SetYConstraint(notiCount, Constraint.RelativeToView(notiImg, (parent, view) => view.Y + 2.7));
            notiCount.SetBinding(Image.SourceProperty, "EmployeeDefaultImage");
            imageLayout.Children.Add(notiCount);

            employeeLayout.Children.Add(imageLayout);

            var detailsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            var listViewDailyAtt = new StackLayout
            {
                StyleId = "ListViewDailyAtt",
                Padding = new Thickness(1, 8, 5, 8),
                Orientation = StackOrientation.Vertical,
                Spacing = 1,
            };

            // These styles are read from the application resources once, when the template is
            // built, unlike the dynamic color resources. Changing them later does not affect rows
            // that already exist.
            var nameLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = 15, Style = (Style)Application.Current.Resources["Roboto-Medium"], VerticalOptions = LayoutOptions.Center };
            nameLabel.SetBinding(Label.TextProperty, "EmployeeName");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            listViewDailyAtt.Children.Add(nameLabel);

            var designationLabel = new Label { FontSize = 13, Style = (Style)Application.Current.Resources["RobotoRegular"], VerticalOptions = LayoutOptions.Center };
            designationLabel.SetBinding(Label.TextProperty, "Designation");
            designationLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            listViewDailyAtt.Children.Add(designationLabel);

            var departmentLabel = new Label { FontSize = 13, Style = (Style)Application.Current.Resources["Roboto_Light"], VerticalOptions = LayoutOptions.Center };
            departmentLabel.SetBinding(Label.TextProperty, "Department");
            departmentLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            listViewDailyAtt.Children.Add(departmentLabel);

            detailsLayout.Children.Add(listViewDailyAtt);
            employeeLayout.Children.Add(detailsLayout);
            outerLayout.Children.Add(employeeLayout);

            var phoneLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            // When HavePhoneNumber is false, the whole phone area is hidden, so rows without a
            // number show no icon and take no tap.
            phoneLayout.SetBinding(VisualElement.IsVisibleProperty, "HavePhoneNumber");

            var phoneImage = new Image
            {
                WidthRequest = 30,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = "phoneCall.png",
            };

            var phoneTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The bound Phone value becomes the tap's command parameter. The Tapped handler
            // receives it through the event arguments' Parameter, not through a command.
            phoneTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Phone");
            phoneTap.Tapped += onPhoneCallTap;
            phoneImage.GestureRecognizers.Add(phoneTap);

            phoneLayout.Children.Add(phoneImage);
            outerLayout.Children.Add(phoneLayout);

            relativeContainer.Children.Add(outerLayout);
            itemGrid.Children.Add(relativeContainer);

            // The separator gets no width request and fills the grid's width. Its 0.5 height sets
            // the height of the Auto second row.
            var separator = new BoxView { HeightRequest = 0.5 };
            Grid.SetRow(separator, 1);
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
            itemGrid.Children.Add(separator);

            // The registered names match the StyleId values set above. The scope is attached to
            // the cell, so each row resolves these names to its own elements.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("layout_outer", outerLayout);
            ((INameScope)nameScope).RegisterName("notiImg", notiImg);
            ((INameScope)nameScope).RegisterName("notiCount", notiCount);
            ((INameScope)nameScope).RegisterName("ListViewDailyAtt", listViewDailyAtt);

            // The view is assigned only after the whole tree, its bindings and the name scope are
            // in place.
            cell.View = itemGrid;
            return cell;
        }
    }
}
