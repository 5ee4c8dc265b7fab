/*
 * Builds in code the search-result template for overtime requests: a rounded, bordered RadListView
 * whose rows come from the FilteredItems of the page element named "EmployeeListView", with taps
 * and load-on-demand requests routed to the owning page. The nested item template receives that
 * page through its root field before any rows are built.
 */
using FFImageLoading.Forms;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Statics;
using ObveRia.Views;
using ImageCircle.Forms.Plugin.Abstractions;
using MvvmHelpers.Commands;
using SegmentedControl.FormsPlugin.Abstractions;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input.AutoCompleteView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
using DTO = ObveRia.DataModels.ServiceAPI;
namespace ObveRia.Pages.OvertimeRequests
{
    public partial class frmOvertimeRequest : ContentPage
    {
        public frmOvertimeRequest()
        {
            InitializeComponent();
        }

        private sealed partial class SearchResultListTemplate
        {
            internal object LoadDataTemplate()
            {
                var searchResultList = new RadBorder
                {
                    StyleId = "seachresultlist",
                    Margin = new Thickness(0, 8, 0, 0),
                    BorderThickness = new Thickness(2),
                    CornerRadius = new Thickness(10)
                };
                // A dynamic resource, unlike a plain value, keeps the border colour in step if
                // "RadBorderLightColor" is replaced at runtime.
                searchResultList.SetDynamicResource(RadBorder.BorderColorProperty, "RadBorderLightColor");

                var listView = new RadListView
                {
                    Margin = new Thickness(0),
                    IsItemSwipeEnabled = false,
                    IsLoadOnDemandEnabled = true,
                    IsPullToRefreshEnabled = false,
                    LoadOnDemandBufferItemsCount = 2,
                    LoadOnDemandMode = LoadOnDemandMode.Automatic,
                    SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.None,
                    SwipeOffset = new Thickness(0, 0, 80, 0),
                    SwipeThreshold = 0
                };
                // With no source given, this binding resolves against whatever BindingContext the
                // template instance receives.
                listView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
                // Items come from the named element rather than the binding context, so the list
                // shows whatever that element's filtering leaves.
                listView.SetBinding(RadListView.ItemsSourceProperty, new Binding("FilteredItems", source: root.FindByName("EmployeeListView")));
                listView.ItemTapped += root.ListViewOvertimeRequest_ItemTapped;
                listView.LoadOnDemand += root.ListView_LoadOnDemand;

                // root is assigned first so the item template can reach the page when rows are
                // created.
                var itemTemplate = new OvertimeRequestItemTemplate { root = root };
                // The DataTemplate calls this factory for each row view the list creates.
                listView.ItemTemplate = new DataTemplate(itemTemplate.LoadDataTemplate);

                searchResultList.Content = listView;
                return searchResultList;
            }

            internal sealed partial class OvertimeRequestItemTemplate
            {
                internal frmOvertimeRequest root;
            }
        }
    }
}
