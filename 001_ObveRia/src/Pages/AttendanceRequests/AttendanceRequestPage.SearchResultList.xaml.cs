/*
 * Builds the attendance-request search result list in code: a rounded, bordered frame wrapping a
 * Telerik list view. The list's items come from the FilteredItems property of EmployeeListView,
 * and CreateAttendanceRequestItem draws each one. Taps go to ListViewAttendanceRequest_ItemTapped,
 * and manual load-on-demand requests go to ListView_LoadOnDemand.
 */
using Acr.UserDialogs;
using ObveRia.Models;
using ObveRia.Models.Local;
using ObveRia.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceRequests
{
    public partial class AttendanceRequestPage : ContentPage
    {
        private View CreateSearchResultList()
        {
            var searchResultList = new RadBorder();
            searchResultList.StyleId = "seachresultlist";
            searchResultList.SetValue(View.MarginProperty, new Thickness(0, 8, 0, 0));
            // As a dynamic resource, the border colour follows any runtime change to the
            // RadBorderLightColor resource.
            searchResultList.SetDynamicResource(RadBorder.BorderColorProperty, "RadBorderLightColor");
            searchResultList.SetValue(RadBorder.BorderThicknessProperty, new Thickness(2d));
            searchResultList.SetValue(RadBorder.CornerRadiusProperty, new Thickness(10d));

            var listView = new RadListView();
            listView.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 0));
            listView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            // With no explicit source, IsEnabled follows the IsEnabled property of whatever
            // BindingContext the list inherits.
            listView.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            listView.SetValue(RadListView.IsItemSwipeEnabledProperty, false);
            listView.SetValue(RadListView.IsLoadOnDemandEnabledProperty, true);
            listView.SetValue(RadListView.IsPullToRefreshEnabledProperty, false);
            listView.ItemTapped += ListViewAttendanceRequest_ItemTapped;
            // The source is set explicitly, so the items track EmployeeListView's FilteredItems
            // regardless of the inherited BindingContext.
            listView.SetBinding(RadListView.ItemsSourceProperty, new Binding("FilteredItems", source: EmployeeListView));
            listView.LoadOnDemand += ListView_LoadOnDemand;
            listView.SetValue(RadListView.LoadOnDemandBufferItemsCountProperty, 2);
            // In Manual mode, the LoadOnDemand handler runs when the user asks for more items, not
            // automatically while scrolling.
            listView.SetValue(RadListView.LoadOnDemandModeProperty, Telerik.XamarinForms.Common.LoadOnDemandMode.Manual);
            listView.SetValue(RadListView.SelectionModeProperty, Telerik.XamarinForms.DataControls.ListView.SelectionMode.None);
            listView.SetValue(RadListView.SwipeOffsetProperty, new Thickness(0, 0, 80, 0));
            listView.SetValue(RadListView.SwipeThresholdProperty, 0d);
            // The factory is invoked to build a fresh view for each item the list realizes.
            listView.SetValue(RadListView.ItemTemplateProperty, new DataTemplate(CreateAttendanceRequestItem));

            searchResultList.Content = listView;
            return searchResultList;
        }
    }
}
