// Stand-in for Telerik UI for Xamarin, assembly Telerik.XamarinForms.Primitives: border, busy
// indicator, check box, popup, side drawer, expander, tab view, highlight label. Written from the
// app's callers. Nothing is drawn: each control holds its values; the check box's Tap is what a
// finger on it does (it flips IsChecked, which raises IsCheckedChanged), and the popup and the
// drawer open and close through IsOpen (the popup is written to the host log).
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using HostUser;
using Telerik.XamarinForms.Primitives.CheckBox;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public enum PlacementMode { Center, Bottom }

    public enum ExpandCollapseIndicatorLocation { End }

    public enum TabViewHeaderPosition { Top }

    public class RadBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RadBorder), Color.Default);
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(RadBorder), default(Thickness));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(RadBorder), default(Thickness));

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class RadBusyIndicator : ContentView
    {
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator), false);
        public static readonly BindableProperty AnimationContentColorProperty = BindableProperty.Create(nameof(AnimationContentColor), typeof(Color), typeof(RadBusyIndicator), Color.Default);
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(string), typeof(RadBusyIndicator));
        public static readonly BindableProperty IsShadowVisibleProperty = BindableProperty.Create(nameof(IsShadowVisible), typeof(bool), typeof(RadBusyIndicator), true);

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Color AnimationContentColor { get => (Color)GetValue(AnimationContentColorProperty); set => SetValue(AnimationContentColorProperty, value); }
        public string AnimationType { get => (string)GetValue(AnimationTypeProperty); set => SetValue(AnimationTypeProperty, value); }
        public bool IsShadowVisible { get => (bool)GetValue(IsShadowVisibleProperty); set => SetValue(IsShadowVisibleProperty, value); }
    }

    /// <summary>A check box whose IsChecked may be unset (null); every change raises IsCheckedChanged.</summary>
    public class RadCheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(RadCheckBox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadCheckBox)b).IsCheckedChanged?.Invoke(b, new IsCheckedChangedEventArgs((bool?)n)));
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(RadCheckBox), Color.Default);
        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(RadCheckBox), Color.Default);

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
        public Color UncheckedColor { get => (Color)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }

        public event EventHandler<IsCheckedChangedEventArgs> IsCheckedChanged;

        /// <summary>The user taps the box: checked becomes unchecked, anything else checked.</summary>
        public void Tap()
        {
            if (IsEnabled)
                IsChecked = IsChecked != true;
        }
    }

    /// <summary>A popup over the page. It is open (and visible) while IsOpen is true, and its
    /// opening and closing are written to the host log; set as the attached RadPopup.Popup of a
    /// view, it takes that view's binding context.</summary>
    public class RadPopup : ContentView
    {
        public RadPopup() => IsVisible = false;

        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadPopup), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                ((RadPopup)b).IsVisible = (bool)n;
                HostLog.Write("popup", ((bool)n ? "open " : "close ") + (((RadPopup)b).StyleId ?? nameof(RadPopup)));
            });
        public static readonly BindableProperty IsModalProperty = BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(RadPopup), false);
        public static readonly BindableProperty OutsideBackgroundColorProperty = BindableProperty.Create(nameof(OutsideBackgroundColor), typeof(Color), typeof(RadPopup), Color.Default);
        public static readonly BindableProperty PlacementProperty = BindableProperty.Create(nameof(Placement), typeof(PlacementMode), typeof(RadPopup), PlacementMode.Center);
        public static readonly BindableProperty PopupProperty = BindableProperty.CreateAttached("Popup", typeof(RadPopup), typeof(RadPopup), null,
            propertyChanged: (b, o, n) =>
            {
                if (n is RadPopup popup)
                {
                    SetInheritedBindingContext(popup, b.BindingContext);
                    b.BindingContextChanged += (s, e) => SetInheritedBindingContext(popup, ((BindableObject)s).BindingContext);
                }
            });

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public bool IsModal { get => (bool)GetValue(IsModalProperty); set => SetValue(IsModalProperty, value); }
        public Color OutsideBackgroundColor { get => (Color)GetValue(OutsideBackgroundColorProperty); set => SetValue(OutsideBackgroundColorProperty, value); }
        public PlacementMode Placement { get => (PlacementMode)GetValue(PlacementProperty); set => SetValue(PlacementProperty, value); }

        public static RadPopup GetPopup(BindableObject view) => (RadPopup)view.GetValue(PopupProperty);
        public static void SetPopup(BindableObject view, RadPopup popup) => view.SetValue(PopupProperty, popup);

        public Task ShowAsync()
        {
            IsOpen = true;
            return Task.CompletedTask;
        }

        public Task DismissAsync()
        {
            IsOpen = false;
            return Task.CompletedTask;
        }
    }

    public class RadSideDrawer : View
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadSideDrawer), false, BindingMode.TwoWay);
        public static readonly BindableProperty PlacementProperty = BindableProperty.Create(nameof(Placement), typeof(PlacementMode), typeof(RadSideDrawer), PlacementMode.Bottom);
        public static readonly BindableProperty DrawerContentProperty = BindableProperty.Create(nameof(DrawerContent), typeof(View), typeof(RadSideDrawer),
            propertyChanged: (b, o, n) => ((RadSideDrawer)b).ContentLoaded?.Invoke(b, EventArgs.Empty));

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public PlacementMode Placement { get => (PlacementMode)GetValue(PlacementProperty); set => SetValue(PlacementProperty, value); }
        public View DrawerContent { get => (View)GetValue(DrawerContentProperty); set => SetValue(DrawerContentProperty, value); }

        public event EventHandler ContentLoaded;
    }

    public class ExpandableViewHeader : ContentView { }

    public class ExpanderHeader : ExpandableViewHeader
    {
        public static readonly BindableProperty IndicatorLocationProperty = BindableProperty.Create(nameof(IndicatorLocation), typeof(ExpandCollapseIndicatorLocation), typeof(ExpanderHeader), ExpandCollapseIndicatorLocation.End);
        public static readonly BindableProperty IndicatorTextProperty = BindableProperty.Create(nameof(IndicatorText), typeof(string), typeof(ExpanderHeader));

        public ExpandCollapseIndicatorLocation IndicatorLocation { get => (ExpandCollapseIndicatorLocation)GetValue(IndicatorLocationProperty); set => SetValue(IndicatorLocationProperty, value); }
        public string IndicatorText { get => (string)GetValue(IndicatorTextProperty); set => SetValue(IndicatorTextProperty, value); }
    }

    public class RadExpander : ContentView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(ExpanderHeader), typeof(RadExpander));
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(RadExpander), false, BindingMode.TwoWay);

        public ExpanderHeader Header { get => (ExpanderHeader)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    }

    public class RadTabView : View
    {
        public static readonly BindableProperty HeaderPositionProperty = BindableProperty.Create(nameof(HeaderPosition), typeof(TabViewHeaderPosition), typeof(RadTabView), TabViewHeaderPosition.Top);

        public TabViewHeaderPosition HeaderPosition { get => (TabViewHeaderPosition)GetValue(HeaderPositionProperty); set => SetValue(HeaderPositionProperty, value); }
        public ObservableCollection<TabViewItem> Items { get; } = new ObservableCollection<TabViewItem>();
    }

    public class TabViewItem : BindableObject
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(TabViewHeaderItem), typeof(TabViewItem));
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(TabViewItem));
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false);

        public TabViewHeaderItem Header { get => (TabViewHeaderItem)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    }

    public class TabViewHeaderItem : TemplatedView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewHeaderItem));
        public static readonly BindableProperty SelectedColorProperty = BindableProperty.Create(nameof(SelectedColor), typeof(Color), typeof(TabViewHeaderItem), Color.Default);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color SelectedColor { get => (Color)GetValue(SelectedColorProperty); set => SetValue(SelectedColorProperty, value); }
    }

    /// <summary>A label showing UnformattedText with HighlightText marked.</summary>
    public class RadHighlightLabel : Label
    {
        /// <summary>
        /// This stub only copies each new UnformattedText into Label.Text; HighlightText and
        /// HighlightTextColor are stored but never mark anything. Telerik's label, by contrast,
        /// shows every match of HighlightText in its highlight colour.
        /// </summary>
        public static readonly BindableProperty UnformattedTextProperty = BindableProperty.Create(nameof(UnformattedText), typeof(string), typeof(RadHighlightLabel),
            propertyChanged: (b, o, n) => ((Label)b).Text = (string)n);
        public static readonly BindableProperty HighlightTextProperty = BindableProperty.Create(nameof(HighlightText), typeof(string), typeof(RadHighlightLabel));
        public static readonly BindableProperty HighlightTextColorProperty = BindableProperty.Create(nameof(HighlightTextColor), typeof(Color), typeof(RadHighlightLabel), Color.Default);

        public string UnformattedText { get => (string)GetValue(UnformattedTextProperty); set => SetValue(UnformattedTextProperty, value); }
        public string HighlightText { get => (string)GetValue(HighlightTextProperty); set => SetValue(HighlightTextProperty, value); }
        public Color HighlightTextColor { get => (Color)GetValue(HighlightTextColorProperty); set => SetValue(HighlightTextColorProperty, value); }
    }

    /// <summary>The pdf viewer's toolbar items share this base; a page styles their text colour.</summary>
    public class ToolbarItem : View
    {
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ToolbarItem), Color.Default);

        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    }

    // Args of a handler that the app declares but no control raises here (its XAML is missing).
    public class SelectionChangedEventArgs : EventArgs
    {
        public object Item { get; set; }
    }
}

namespace Telerik.XamarinForms.Primitives.CheckBox
{
    public class IsCheckedChangedEventArgs : EventArgs
    {
        public IsCheckedChangedEventArgs(bool? newValue) => NewValue = newValue;

        public bool? NewValue { get; }
    }
}

// Namespaces the app imports without using anything from them.
namespace Telerik.XamarinForms.Primitives.Cards { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.Primitives.Chips { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.Primitives.Chips.ChipsCommands { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.Primitives.PopupPrimitives { internal static class NamespaceStandIn { } }
