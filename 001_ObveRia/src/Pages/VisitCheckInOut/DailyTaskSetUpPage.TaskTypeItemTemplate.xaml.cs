/*
 * Builds a Telerik list view cell that shows one item's TaskType text, creating a new cell on each
 * LoadDataTemplate call. The cell's view is a horizontal stack. Inside it sit a vertical stack,
 * which wraps an inner horizontal stack holding the label, and then a BoxView one unit high.
 * Colors come from dynamic resources.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        private sealed class TaskTypeItemTemplate
        {
            /// <summary>
            /// Every call builds a fresh view tree, so no two rows share view instances. The cell
            /// is returned typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                StackLayout stackLayout;
                StackLayout stackLayout2;
                StackLayout stackLayout3;
                Label label;
                BoxView boxView;
                ListViewTemplateCell listViewTemplateCell;
                listViewTemplateCell = new ListViewTemplateCell();
                stackLayout = new StackLayout();
                // SetDynamicResource looks up the key in the resource dictionaries and applies it
                // again if that resource is replaced later. SetValue sets the color only once.
                stackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                stackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                stackLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                stackLayout2 = new StackLayout();
                stackLayout2.SetValue(View.MarginProperty, new Thickness(10.0));
                stackLayout2.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0.0));
                stackLayout2.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                stackLayout2.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                stackLayout2.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
                stackLayout2.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
                stackLayout3 = new StackLayout();
                // Thickness takes left, top, right, bottom, so this indents only on the left, by
                // 10.
                stackLayout3.SetValue(View.MarginProperty, new Thickness(10, 0.0, 0.0, 0.0));
                stackLayout3.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                stackLayout3.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                stackLayout3.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                label = new Label();
                // The path resolves against the cell's BindingContext, so the label shows the
                // TaskType value of that row's item.
                label.SetBinding(Label.TextProperty, new Binding("TaskType"));
                label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                stackLayout3.Children.Add(label);
                stackLayout2.Children.Add(stackLayout3);
                stackLayout.Children.Add(stackLayout2);
                // The BoxView is added to the horizontal outer stack, so it sits beside
                // stackLayout2 rather than below it. Its top margin of 10 and HeightRequest of 1
                // make it a thin line.
                boxView = new BoxView();
                boxView.SetValue(View.MarginProperty, new Thickness(0.0, 10, 0.0, 0.0));
                boxView.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
                boxView.SetValue(VisualElement.HeightRequestProperty, 1.0);
                stackLayout.Children.Add(boxView);
                // Children were attached from the innermost outward, so the tree is complete
                // before it becomes the cell's view.
                listViewTemplateCell.View = stackLayout;
                return listViewTemplateCell;
            }
        }
    }
}
