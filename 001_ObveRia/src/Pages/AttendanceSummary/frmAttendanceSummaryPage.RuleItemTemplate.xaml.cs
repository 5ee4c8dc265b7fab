/*
 * Builds the row cell for the attendance summary list: a grid with the formula name on the left
 * and its allowed value on the right, plus a thin divider row below. Tapping the row raises
 * Rule_Tapped, and colors come from dynamic resources so they follow later resource changes.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceSummary
{
    public partial class frmAttendanceSummaryPage : ContentPage
    {
        private object LoadDataTemplate()
        {
            // The 8:2 star columns give the name 80% of the width. The Auto second row is only as
            // tall as the divider.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(20, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var ruleTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Each cell built from this template gets its own recognizer wired to the same
            // handler.
            ruleTap.Tapped += Rule_Tapped;
            grid.GestureRecognizers.Add(ruleTap);

            object labelTextStyle;
            // Page resources are checked first, then application resources; if neither has the
            // key, Style ends up null and the label keeps its default look.
            if (!Resources.TryGetValue("LabelText", out labelTextStyle) && Application.Current != null)
            {
                Application.Current.Resources.TryGetValue("LabelText", out labelTextStyle);
            }

            var ruleNames = new Label
            {
                StyleId = "rulenames",
                Padding = new Thickness(20, 10, 0, 10),
                Style = labelTextStyle as Style
            };
            Grid.SetColumn(ruleNames, 0);
            ruleNames.SetBinding(Label.TextProperty, "FormulaName");
            ruleNames.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            grid.Children.Add(ruleNames);

            // This label is centered but has no Style, unlike the name label.
            var ruleCount = new Label
            {
                StyleId = "rulecount",
                Padding = new Thickness(20, 10, 0, 10),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(ruleCount, 1);
            ruleCount.SetBinding(Label.TextProperty, "AllowValueString");
            ruleCount.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            grid.Children.Add(ruleCount);

            var divider = new BoxView();
            Grid.SetRow(divider, 1);
            Grid.SetColumnSpan(divider, 2);
            divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            // Together with the Auto row height, this keeps the divider row one unit tall.
            divider.HeightRequest = 1;
            grid.Children.Add(divider);

            return new ListViewTemplateCell
            {
                View = grid
            };
        }
    }
}
