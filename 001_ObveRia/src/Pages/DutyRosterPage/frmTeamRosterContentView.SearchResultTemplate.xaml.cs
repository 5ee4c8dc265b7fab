/*
 * Builds in code a search-result list for the team roster: a Telerik list view wrapped in a
 * rounded border. The list's items come from the FilteredItems property of the element named
 * EmployeeListView, and more items load automatically near the end of the list. Taps and
 * load-on-demand requests go to the class's own handlers.
 */
using ObveRia.Services.Interface;
using ObveRia.ViewModel;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.DutyRosterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmTeamRosterContentView : ContentView
    {
        public frmTeamRosterContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns object to fit the Func&lt;object&gt; factory that DataTemplate's constructor
        /// accepts.
        /// </summary>
        private object LoadSearchResultTemplate()
        {
            // With automatic mode and a buffer of 2, LoadOnDemand fires once scrolling comes
            // within two items of the list's end.
            var resultListView = new RadListView
            {
                IsItemSwipeEnabled = false,
                IsLoadOnDemandEnabled = true,
                IsPullToRefreshEnabled = false,
                LoadOnDemandBufferItemsCount = 2,
                LoadOnDemandMode = LoadOnDemandMode.Automatic,
                SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.None,
                SwipeOffset = new Thickness(0, 0, 80, 0),
                SwipeThreshold = 0,
                ItemTemplate = new DataTemplate(LoadEmployeeItemTemplate)
            };
            // This path resolves against the inherited binding context, unlike the items binding
            // below.
            resultListView.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledEmp");
            // The explicit source makes FilteredItems resolve on the named view object, not on the
            // binding context.
            resultListView.SetBinding(RadListView.ItemsSourceProperty,
                new Binding("FilteredItems", source: this.FindByName<View>("EmployeeListView")));
            resultListView.ItemTapped += RadListView_ItemTapped;
            resultListView.LoadOnDemand += RadListView_LoadOnDemand;

            var resultBorder = new RadBorder
            {
                StyleId = "seachresultlist",
                Margin = new Thickness(0, 8, 0, 0),
                BorderThickness = new Thickness(2),
                CornerRadius = new Thickness(10),
                Content = resultListView
            };
            // A dynamic resource lets the border colour follow later changes to that resource
            // entry.
            resultBorder.SetDynamicResource(RadBorder.BorderColorProperty, "RadBorderLightColor");

            return resultBorder;
        }
    }
}
