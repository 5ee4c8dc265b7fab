// Stand-in for Telerik UI for Xamarin, assembly Telerik.XamarinForms.DataControls: RadListView
// (in Telerik.XamarinForms.DataControls only; the app's files that name it from the ListView
// namespace are not served) and the ListView namespace's styles, layouts, load-on-demand
// collection and event args. Written from the app's callers. Nothing is drawn: the list holds its
// items, selection and settings, and Tap / RequestRefresh / LoadMore are what a finger on the
// list does, raising the events the app handles with their real args.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls.DataForm;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>Colours of a list item; the app sets them in code and through dynamic resources.</summary>
    public class ItemStyle : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(ItemStyle), Color.Default);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ItemStyle), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(ItemStyle), 0d);

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

        public void SetDynamicResource(BindableProperty property, string key) => ((IDynamicResourceHandler)this).SetDynamicResource(property, key);
    }

    public class RadListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadListView));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadListView));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadListView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadListView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(RadListView), SelectionMode.Single);
        public static readonly BindableProperty SelectionGestureProperty = BindableProperty.Create(nameof(SelectionGesture), typeof(SelectionGesture), typeof(RadListView), SelectionGesture.Tap);
        public static readonly BindableProperty ItemStyleProperty = BindableProperty.Create(nameof(ItemStyle), typeof(ItemStyle), typeof(RadListView));
        public static readonly BindableProperty SelectedItemStyleProperty = BindableProperty.Create(nameof(SelectedItemStyle), typeof(ItemStyle), typeof(RadListView));
        public static readonly BindableProperty PressedItemStyleProperty = BindableProperty.Create(nameof(PressedItemStyle), typeof(ItemStyle), typeof(RadListView));
        public static readonly BindableProperty LayoutDefinitionProperty = BindableProperty.Create(nameof(LayoutDefinition), typeof(ListViewLayoutBase), typeof(RadListView));
        public static readonly BindableProperty IsLoadOnDemandEnabledProperty = BindableProperty.Create(nameof(IsLoadOnDemandEnabled), typeof(bool), typeof(RadListView), false);
        public static readonly BindableProperty LoadOnDemandModeProperty = BindableProperty.Create(nameof(LoadOnDemandMode), typeof(LoadOnDemandMode), typeof(RadListView), LoadOnDemandMode.Automatic);
        public static readonly BindableProperty LoadOnDemandBufferItemsCountProperty = BindableProperty.Create(nameof(LoadOnDemandBufferItemsCount), typeof(int), typeof(RadListView), 10);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(RadListView), false);
        public static readonly BindableProperty IsItemSwipeEnabledProperty = BindableProperty.Create(nameof(IsItemSwipeEnabled), typeof(bool), typeof(RadListView), false);
        public static readonly BindableProperty ItemSwipeContentTemplateProperty = BindableProperty.Create(nameof(ItemSwipeContentTemplate), typeof(DataTemplate), typeof(RadListView));
        public static readonly BindableProperty SwipeOffsetProperty = BindableProperty.Create(nameof(SwipeOffset), typeof(Thickness), typeof(RadListView), default(Thickness));
        public static readonly BindableProperty SwipeThresholdProperty = BindableProperty.Create(nameof(SwipeThreshold), typeof(double), typeof(RadListView), 0d);
        // Set only by one page's XAML (FilterforPagesIOScontent, ClaimApproveDetailPage); held, not drawn.
        public static readonly BindableProperty AllowGroupFootersProperty = BindableProperty.Create(nameof(AllowGroupFooters), typeof(bool), typeof(RadListView), false);
        public static readonly BindableProperty ItemReorderModeProperty = BindableProperty.Create(nameof(ItemReorderMode), typeof(string), typeof(RadListView));
        public static readonly BindableProperty ItemSwipeEnabledProperty = BindableProperty.Create(nameof(ItemSwipeEnabled), typeof(bool), typeof(RadListView), false);
        public static readonly BindableProperty PullToRefreshCommandProperty = BindableProperty.Create(nameof(PullToRefreshCommand), typeof(ICommand), typeof(RadListView));
        public static readonly BindableProperty PullToRefreshModeProperty = BindableProperty.Create(nameof(PullToRefreshMode), typeof(string), typeof(RadListView));
        public static readonly BindableProperty ItemHeightProperty = BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(RadListView), -1d);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(RadListView), Color.Default);
        public static readonly BindableProperty SeparatorStyleProperty = BindableProperty.Create(nameof(SeparatorStyle), typeof(string), typeof(RadListView));
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(string), typeof(RadListView));
        public static readonly BindableProperty CellSpacingProperty = BindableProperty.Create(nameof(CellSpacing), typeof(double), typeof(RadListView), 0d);
        public static readonly BindableProperty IsScrollBarVisibleProperty = BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(RadListView), true);
        public static readonly BindableProperty IsSelectionEnabledProperty = BindableProperty.Create(nameof(IsSelectionEnabled), typeof(bool), typeof(RadListView), true);
        public static readonly BindableProperty SelectionColorProperty = BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(RadListView), Color.Default);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public SelectionGesture SelectionGesture { get => (SelectionGesture)GetValue(SelectionGestureProperty); set => SetValue(SelectionGestureProperty, value); }
        public ItemStyle ItemStyle { get => (ItemStyle)GetValue(ItemStyleProperty); set => SetValue(ItemStyleProperty, value); }
        public ItemStyle SelectedItemStyle { get => (ItemStyle)GetValue(SelectedItemStyleProperty); set => SetValue(SelectedItemStyleProperty, value); }
        public ItemStyle PressedItemStyle { get => (ItemStyle)GetValue(PressedItemStyleProperty); set => SetValue(PressedItemStyleProperty, value); }
        public ListViewLayoutBase LayoutDefinition { get => (ListViewLayoutBase)GetValue(LayoutDefinitionProperty); set => SetValue(LayoutDefinitionProperty, value); }
        public bool IsLoadOnDemandEnabled { get => (bool)GetValue(IsLoadOnDemandEnabledProperty); set => SetValue(IsLoadOnDemandEnabledProperty, value); }
        public LoadOnDemandMode LoadOnDemandMode { get => (LoadOnDemandMode)GetValue(LoadOnDemandModeProperty); set => SetValue(LoadOnDemandModeProperty, value); }
        public int LoadOnDemandBufferItemsCount { get => (int)GetValue(LoadOnDemandBufferItemsCountProperty); set => SetValue(LoadOnDemandBufferItemsCountProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsItemSwipeEnabled { get => (bool)GetValue(IsItemSwipeEnabledProperty); set => SetValue(IsItemSwipeEnabledProperty, value); }
        public DataTemplate ItemSwipeContentTemplate { get => (DataTemplate)GetValue(ItemSwipeContentTemplateProperty); set => SetValue(ItemSwipeContentTemplateProperty, value); }
        public Thickness SwipeOffset { get => (Thickness)GetValue(SwipeOffsetProperty); set => SetValue(SwipeOffsetProperty, value); }
        public double SwipeThreshold { get => (double)GetValue(SwipeThresholdProperty); set => SetValue(SwipeThresholdProperty, value); }
        public bool AllowGroupFooters { get => (bool)GetValue(AllowGroupFootersProperty); set => SetValue(AllowGroupFootersProperty, value); }
        public string ItemReorderMode { get => (string)GetValue(ItemReorderModeProperty); set => SetValue(ItemReorderModeProperty, value); }
        public bool ItemSwipeEnabled { get => (bool)GetValue(ItemSwipeEnabledProperty); set => SetValue(ItemSwipeEnabledProperty, value); }
        public ICommand PullToRefreshCommand { get => (ICommand)GetValue(PullToRefreshCommandProperty); set => SetValue(PullToRefreshCommandProperty, value); }
        public string PullToRefreshMode { get => (string)GetValue(PullToRefreshModeProperty); set => SetValue(PullToRefreshModeProperty, value); }
        public double ItemHeight { get => (double)GetValue(ItemHeightProperty); set => SetValue(ItemHeightProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public string SeparatorStyle { get => (string)GetValue(SeparatorStyleProperty); set => SetValue(SeparatorStyleProperty, value); }
        public string ItemSize { get => (string)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public double CellSpacing { get => (double)GetValue(CellSpacingProperty); set => SetValue(CellSpacingProperty, value); }
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
        public bool IsSelectionEnabled { get => (bool)GetValue(IsSelectionEnabledProperty); set => SetValue(IsSelectionEnabledProperty, value); }
        public Color SelectionColor { get => (Color)GetValue(SelectionColorProperty); set => SetValue(SelectionColorProperty, value); }

        public RadListView() => SelectedItems.CollectionChanged += (s, e) => SelectionChanged?.Invoke(this, e);

        /// <summary>The selected items; every change to it raises SelectionChanged.</summary>
        public SelectedItemsCollection SelectedItems { get; } = new SelectedItemsCollection();
        public AutoScrollSettings AutoScroll { get; } = new AutoScrollSettings();
        /// <summary>Swipes are not made here, so none is ever under way.</summary>
        public bool IsSwipingInProgress { get; }
        /// <summary>True from a pull-to-refresh until the app calls EndRefresh.</summary>
        public bool IsRefreshing { get; private set; }

        public event EventHandler<ItemTapEventArgs> ItemTapped;
        public event EventHandler<CellTapEventArgs> CellTapped;
        public event EventHandler<NotifyCollectionChangedEventArgs> SelectionChanged;
        public event EventHandler<EventArgs> LoadOnDemand;
        public event EventHandler<PullToRefreshRequestedEventArgs> RefreshRequested;

        /// <summary>
        /// The animated argument is ignored and only IsRefreshing is cleared, since nothing is
        /// drawn here; in Telerik's RadListView the argument chooses whether the refresh indicator
        /// is hidden with an animation.
        /// </summary>
        public void EndRefresh(bool animated = true) => IsRefreshing = false;
        /// <summary>Scrolls the item into view: nothing is drawn, so nothing moves.</summary>
        public void ScrollItemIntoView(object item) { }

        /// <summary>The user taps the item: ItemTapped is raised, then the item is selected (as
        /// SelectionMode and the SelectionGesture at the touch allow), then CellTapped is raised.
        /// The tap handlers see the list's mode as it was when the finger came down (the
        /// notification list opens an item in tap mode and turns to multi-select on selection).</summary>
        public void Tap(object item)
        {
            if (!IsEnabled)
                return;
            var selects = SelectionGesture == SelectionGesture.Tap;
            ItemTapped?.Invoke(this, new ItemTapEventArgs(item));
            if (selects)
                ToggleSelection(item);
            CellTapped?.Invoke(this, new CellTapEventArgs());
        }

        /// <summary>The user swipes the item aside: its swipe content (ItemSwipeContentTemplate,
        /// bound to the item) shows, and is given; null when the list does not swipe.</summary>
        public View Swipe(object item)
        {
            if (!IsItemSwipeEnabled || ItemSwipeContentTemplate == null)
                return null;
            var content = (View)ItemSwipeContentTemplate.CreateContent();
            content.BindingContext = item;
            return content;
        }

        /// <summary>The user holds a finger on the item: it is selected when SelectionGesture is Hold or LongPress.</summary>
        public void Hold(object item)
        {
            if (IsEnabled && (SelectionGesture == SelectionGesture.Hold || SelectionGesture == SelectionGesture.LongPress))
                ToggleSelection(item);
        }

        /// <summary>The user pulls the list down: RefreshRequested is raised, then the pull-to-refresh command runs.</summary>
        public void RequestRefresh()
        {
            if (!IsPullToRefreshEnabled)
                return;
            IsRefreshing = true;
            RefreshRequested?.Invoke(this, new PullToRefreshRequestedEventArgs());
            if (PullToRefreshCommand?.CanExecute(null) == true)
                PullToRefreshCommand.Execute(null);
        }

        /// <summary>The user reaches the end of the list (or taps "load more"): a load-on-demand
        /// collection loads its next items, otherwise LoadOnDemand is raised for the app to add them.</summary>
        public async Task LoadMore()
        {
            if (!IsLoadOnDemandEnabled)
                return;
            if (ItemsSource is ListViewLoadOnDemandCollection collection)
                await collection.LoadMoreAsync();
            else
                LoadOnDemand?.Invoke(this, EventArgs.Empty);
        }

        void ToggleSelection(object item)
        {
            if (SelectionMode == SelectionMode.None)
                return;
            if (SelectedItems.Contains(item))
            {
                if (SelectionMode != SelectionMode.Multiple)
                    return;
                SelectedItems.Remove(item);
                SelectedItem = SelectedItems.FirstOrDefault();
                return;
            }
            if (Equals(SelectedItem, item))
                OnSelectedItemChanged(item);
            else
                SelectedItem = item;
        }

        void OnSelectedItemChanged(object item)
        {
            if (item == null || SelectedItems.Contains(item))
                return;
            if (SelectionMode != SelectionMode.Multiple)
                SelectedItems.Clear();
            SelectedItems.Add(item);
        }

        public class AutoScrollSettings
        {
            public bool IsEnabled { get; set; }
        }
    }
}

namespace Telerik.XamarinForms.DataControls.ListView
{
    public enum SelectionMode { None, Single, Multiple }

    public enum SelectionGesture { Tap, Hold, LongPress, Swipe }

    /// <summary>The selected items, each at most once (adding one already selected changes
    /// nothing); AddRange adds each item, raising the selection change for it.</summary>
    public class SelectedItemsCollection : ObservableCollection<object>
    {
        protected override void InsertItem(int index, object item)
        {
            if (!Contains(item))
                base.InsertItem(index, item);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (var item in items)
                Add(item);
        }
    }

    public class ListViewItemStyle : ItemStyle { }

    public abstract class ListViewLayoutBase : BindableObject
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(Orientation), typeof(ListViewLayoutBase), Orientation.Vertical);
        public static readonly BindableProperty ItemLengthProperty = BindableProperty.Create(nameof(ItemLength), typeof(double), typeof(ListViewLayoutBase), -1d);
        public static readonly BindableProperty HorizontalItemSpacingProperty = BindableProperty.Create(nameof(HorizontalItemSpacing), typeof(double), typeof(ListViewLayoutBase), 0d);
        public static readonly BindableProperty VerticalItemSpacingProperty = BindableProperty.Create(nameof(VerticalItemSpacing), typeof(double), typeof(ListViewLayoutBase), 0d);

        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double ItemLength { get => (double)GetValue(ItemLengthProperty); set => SetValue(ItemLengthProperty, value); }
        public double HorizontalItemSpacing { get => (double)GetValue(HorizontalItemSpacingProperty); set => SetValue(HorizontalItemSpacingProperty, value); }
        public double VerticalItemSpacing { get => (double)GetValue(VerticalItemSpacingProperty); set => SetValue(VerticalItemSpacingProperty, value); }
    }

    public class ListViewLinearLayout : ListViewLayoutBase { }

    /// <summary>A cell whose View is the item's content.</summary>
    public class ListViewTemplateCell : ViewCell { }

    /// <summary>Items that load themselves: each load runs the app's loading function off the
    /// main thread and appends what it returns (null or nothing = no more items).</summary>
    public class ListViewLoadOnDemandCollection : ObservableCollection<object>
    {
        readonly Func<CancellationToken, IEnumerable> loadingFunction;

        public ListViewLoadOnDemandCollection(Func<CancellationToken, IEnumerable> loadingFunction) => this.loadingFunction = loadingFunction;

        internal async Task LoadMoreAsync()
        {
            var items = await Task.Run(() => loadingFunction(CancellationToken.None));
            if (items == null)
                return;
            foreach (var item in items)
                Add(item);
        }
    }

    public class ItemTapEventArgs : EventArgs
    {
        public ItemTapEventArgs(object item) => Item = item;

        public object Item { get; }
        public object DataItem => Item;
        public object ItemData => Item;
    }

    public class PullToRefreshRequestedEventArgs : EventArgs { }

    // Args of handlers that the app declares but no list raises here (pieces whose XAML is missing).
    public class ListViewSelectionChangedEventArgs : EventArgs
    {
        public IList<object> AddedItems { get; set; } = new List<object>();
    }

    public class ListViewItemEventArgs : EventArgs
    {
        public object DataItem { get; set; }
    }

    public class ListViewLoadMoreEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class DataControlSwipeEndedEventArgs : EventArgs
    {
        public double SwipeOffset { get; set; }
        public SwipeRange Range { get; set; } = new SwipeRange();

        public class SwipeRange
        {
            public double MaxSwipeOffsetForThreshold1 { get; set; }
        }
    }
}

namespace Telerik.XamarinForms.DataControls.DataForm
{
    public class CellTapEventArgs : EventArgs { }
}

namespace Telerik.XamarinForms.DataControls.RadialMenu
{
    public class RadialMenuItemEventArgs : EventArgs
    {
        public object Item { get; set; }
    }
}

// Namespaces the app imports without using anything from them.
namespace Telerik.XamarinForms.DataControls.Cards { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataControls.DataForm.DataFormToolTip { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataControls.DataForm.Editors { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataControls.ExpressionBuilder { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataControls.ListView.AutomaticDataSourceStrategies { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataControls.ListView.Commands { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataControlsPrimitives { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.ListViewInternal { internal static class NamespaceStandIn { } }
