/*
 * Builds, in code, the list-cell template for one check-in log entry: a ViewCell holding a
 * vertical stack with a horizontal info row and a circular employee photo. The info row shows the
 * in/out type, the time zone, and a column with the check-in time and a formatted date. Each label
 * and the image bind by property name to the row's binding context. Most colors come from dynamic
 * resources so theme changes reach existing rows. Font families come from two platform helpers
 * that return null outside iOS, Android and UWP.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        private sealed partial class CheckInLogItemTemplateLoader
        {
            /// <summary>
            /// Each call builds a new cell and control tree, so every list row gets its own
            /// controls; the ViewCell is returned as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ViewCell cell = new ViewCell();
                // A name scope attached to the cell keeps the name lblTime local to this row, so
                // repeated rows don't clash over the same name.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                StackLayout rowLayout = new StackLayout
                {
                    Padding = new Thickness(0, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // A dynamic resource is looked up at runtime and follows later changes to the
                // resource dictionary; if the key is missing, the default background stays.
                rowLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                StackLayout infoLayout = new StackLayout
                {
                    Padding = new Thickness(0, 0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                StackLayout typeLayout = new StackLayout();
                Label lblInOutType = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15
                };
                lblInOutType.SetBinding(Label.TextProperty, "InOutType");
                lblInOutType.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                // When the helper returns null on an unsupported platform, the label keeps the
                // platform default font.
                lblInOutType.FontFamily = RobotoRegularFont();
                typeLayout.Children.Add(lblInOutType);
                infoLayout.Children.Add(typeLayout);

                Label lblTimeZone = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15
                };
                lblTimeZone.SetBinding(Label.TextProperty, "TimeZone");
                lblTimeZone.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                lblTimeZone.FontFamily = RobotoCondensedFont();
                infoLayout.Children.Add(lblTimeZone);

                StackLayout timeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                Label lblTime = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15
                };
                ((INameScope)nameScope).RegisterName("lblTime", lblTime);
                // StyleId is filled with the registered name only when nothing has set it already.
                if (lblTime.StyleId == null)
                {
                    lblTime.StyleId = "lblTime";
                }
                lblTime.SetBinding(Label.TextProperty, "CheckInTime");
                // Unlike the other labels, the time color comes from the item's TypeColor
                // property, so rows can differ in color by entry rather than by theme.
                lblTime.SetBinding(Label.TextColorProperty, "TypeColor");
                lblTime.FontFamily = RobotoCondensedFont();
                timeLayout.Children.Add(lblTime);

                Label lblDate = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15
                };
                // The format gives the full weekday name, a two-digit day, the full month name and
                // a four-digit year, joined by a comma and hyphens; day and month names follow the
                // current culture.
                lblDate.SetBinding(Label.TextProperty, new Binding("CheckInDate", stringFormat: "{0:dddd, dd-MMMM-yyyy}"));
                lblDate.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                lblDate.FontFamily = RobotoCondensedFont();
                timeLayout.Children.Add(lblDate);

                infoLayout.Children.Add(timeLayout);
                rowLayout.Children.Add(infoLayout);

                // EndAndExpand pushes the photo to the end of the row, below the info row in this
                // vertical stack.
                StackLayout imageLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // The 42 by 42 size request keeps the photo the same size in every row.
                CircleImage employeeImage = new CircleImage
                {
                    BorderThickness = 0f,
                    HeightRequest = 42,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 42
                };
                employeeImage.SetDynamicResource(CircleImage.BorderColorProperty, "CircleImgLightGrayBorderColor");
                employeeImage.SetBinding(Image.SourceProperty, "EmployeeLogImage");
                imageLayout.Children.Add(employeeImage);

                rowLayout.Children.Add(imageLayout);
                // The outer stack becomes the cell's only view.
                cell.View = rowLayout;
                return cell;
            }

            private static string RobotoRegularFont()
            {
                // iOS takes the font's name; Android and UWP take a font file reference followed
                // by '#' and a family name.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return "Roboto-Regular";
                    case Device.Android:
                        return "Roboto-Regular.ttf#Roboto-Regular";
                    case Device.UWP:
                        return "Assets/Fonts/Roboto-Regular.ttf#Roboto";
                    default:
                        return null;
                }
            }

            private static string RobotoCondensedFont()
            {
                // Same per-platform scheme as RobotoRegularFont, but for the condensed font file;
                // on UWP the family after '#' is "Roboto".
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return "RobotoCondensed-Regular";
                    case Device.Android:
                        return "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular";
                    case Device.UWP:
                        return "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto";
                    default:
                        return null;
                }
            }
        }
    }
}
