/*
 * Builds, in code, the row template for a family list, where each row is a rounded frame holding
 * edit and delete buttons split by a faint divider. Each button column puts a tap recognizer on
 * its image, its label and its stack. Each recognizer carries the row's bound item to
 * FamilyEditTap or FamilyDeleteTap. Colours are set as dynamic resources, so a theme swap restyles
 * rows already on screen, while the button captions are translated once when each row is built.
 */
using System;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.EmployeeProfile
{
    public partial class frmEmployeeInformation : ContentPage
    {
        private DataTemplate CreateFamilyItemTemplate()
        {
            // The factory lambda runs once per realized row, so every row gets its own views and
            // recognizers and no element is shared between rows.
            return new DataTemplate(() =>
            {
                TapGestureRecognizer CreateTap(EventHandler handler)
                {
                    var tap = new TapGestureRecognizer();
                    // Binding CommandParameter to "." passes the row's BindingContext, and Tapped
                    // hands it to the handler in TappedEventArgs.Parameter, which is how a handler
                    // can tell which family item was tapped.
                    tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    tap.Tapped += handler;
                    return tap;
                }

                string Translate(string text)
                {
                    // ProvideValue is called with a null service provider and its result is
                    // assigned once, so the caption is fixed at build time rather than bound.
                    return (string)new Helpers.TranslateExtension { Text = text }.ProvideValue(null);
                }

                // Star widths 4.45 : 0.1 : 4.45 total 9, so at the requested width of 200 each
                // button column gets about 98.9 units and the divider column about 2.2.
                var grid = new Grid
                {
                    HeightRequest = 80,
                    WidthRequest = 200,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    RowDefinitions = { new RowDefinition { Height = new GridLength(10, GridUnitType.Star) } },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(4.45, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(4.45, GridUnitType.Star) }
                    },
                };
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                var editImage = new Image
                {
                    StyleId = "EditFamily",
                    WidthRequest = 24,
                    HeightRequest = 28,
                    Margin = new Thickness(0),
                    Source = "FamilyEdit.png",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    GestureRecognizers = { CreateTap(FamilyEditTap) },
                };
                editImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                var editLabel = new Label
                {
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
                    Text = Translate("Edit"),
                    GestureRecognizers = { CreateTap(FamilyEditTap) },
                };
                editLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextBlueColor");

                var editLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    GestureRecognizers = { CreateTap(FamilyEditTap) },
                    Children = { editImage, editLabel },
                };
                // Grid.Children.Add takes column then row, placing this stack in column 0, row 0.
                grid.Children.Add(editLayout, 0, 0);

                var separator = new StackLayout
                {
                    WidthRequest = 1,
                    HeightRequest = 80,
                    Opacity = 0.3,
                    VerticalOptions = LayoutOptions.Center,
                };
                // A 1-unit strip at 30% opacity gives a faint line inside the roughly 2.2-unit
                // middle column.
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
                grid.Children.Add(separator, 1, 0);

                var deleteImage = new Image
                {
                    StyleId = "DeleteFamily",
                    WidthRequest = 24,
                    HeightRequest = 28,
                    Margin = new Thickness(0),
                    Source = "FamilyDelete.png",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    GestureRecognizers = { CreateTap(FamilyDeleteTap) },
                };
                deleteImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                var deleteLabel = new Label
                {
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
                    Text = Translate("Delete"),
                    GestureRecognizers = { CreateTap(FamilyDeleteTap) },
                };
                // The light red caption sets delete apart from the blue edit caption.
                deleteLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextLightRedColor");

                var deleteLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    GestureRecognizers = { CreateTap(FamilyDeleteTap) },
                    Children = { deleteImage, deleteLabel },
                };
                grid.Children.Add(deleteLayout, 2, 0);

                var sideButtonLayout = new StackLayout
                {
                    StyleId = "SideButtonLayout",
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { grid },
                };
                sideButtonLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                var frame = new Frame
                {
                    Margin = new Thickness(0, 0, -50, 0),
                    Padding = new Thickness(0, 0, 50, 0),
                    HasShadow = false,
                    CornerRadius = 40,
                    WidthRequest = 200,
                    HeightRequest = 80,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = sideButtonLayout,
                };
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var stackPrincipal = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Children = { frame },
                };
                stackPrincipal.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                // The transparent outer stack is the row's root, letting the list background show
                // around the frame.
                return stackPrincipal;
            });
        }
    }
}
