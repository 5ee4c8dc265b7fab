/*
 * Builds the row template for a Telerik list of rules. Each row is a two-column grid with a
 * checkbox and the rule name above a thin separator, bound to the item's IsChecked and RuleName.
 * Checkbox changes go to RuleList_CheckedChanged. Colors and fonts come from live dynamic
 * resources or from FindStaticResource, which searches the page's resources and then the
 * application's.
 */
using ObveRia.Models;
using ObveRia.ViewModels.DashboardViewModel;

using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    public partial class DashboardPage : ContentPage
    {
        #region Constructors

        #endregion

        #region Methods

        private DataTemplate CreateRuleItemTemplate()
        {
            // The lambda runs for each cell the list creates, so every row gets its own grid,
            // checkbox and state group.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // No row or column is set here, so this spacer shares row 0, column 0 with the
                // checkbox.
                grid.Children.Add(new StackLayout { HeightRequest = 10 });

                var ruleCheckBox = new CheckBox();
                Grid.SetRow(ruleCheckBox, 0);
                Grid.SetColumn(ruleCheckBox, 0);
                // The checkbox's context is the whole list item, so the IsChecked binding below
                // resolves against it.
                ruleCheckBox.SetBinding(BindableObject.BindingContextProperty, ".");
                // The handler is attached before the IsChecked binding, so it can also fire when a
                // bound item's value is applied, not only on taps.
                ruleCheckBox.CheckedChanged += RuleList_CheckedChanged;
                ruleCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsChecked");

                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                var normalState = new VisualState { Name = "Normal" };
                // These colors are looked up once when the cell is built, so they don't follow
                // later resource changes. A missing key gives a null color.
                normalState.Setters.Add(new Setter
                {
                    Property = CheckBox.ColorProperty,
                    Value = FindStaticResource("CheckBoxColor")
                });
                commonStates.States.Add(normalState);
                var checkedState = new VisualState { Name = "IsChecked" };
                checkedState.Setters.Add(new Setter
                {
                    Property = CheckBox.ColorProperty,
                    Value = FindStaticResource("CheckBoxCheckedColor")
                });
                commonStates.States.Add(checkedState);
                VisualStateManager.GetVisualStateGroups(ruleCheckBox).Add(commonStates);
                grid.Children.Add(ruleCheckBox);

                var ruleNameLabel = new Label
                {
                    Margin = new Thickness(10, 10, 0, 0),
                    FontFamily = (string)FindStaticResource("RobotoRegular"),
                    FontSize = 15
                };
                Grid.SetRow(ruleNameLabel, 0);
                Grid.SetColumn(ruleNameLabel, 1);
                ruleNameLabel.SetBinding(Label.TextProperty, "RuleName");
                ruleNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                grid.Children.Add(ruleNameLabel);

                var separator = new BoxView { HeightRequest = 1 };
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 2);
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                grid.Children.Add(separator);

                return new ListViewTemplateCell { View = grid };
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a page key shadows an application key with the
            // same name. Null comes back when neither dictionary has the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        #endregion
    }
}
