// Stand-in for Telerik UI for Xamarin, assembly Telerik.XamarinForms.Input: the calendar, the
// segmented control, the autocomplete, the entry, button, pickers and their styles and event
// args. Written from the app's callers. Nothing is drawn: each control holds its values, and
// Select / SelectSuggestion are what a finger on the control does, raising the events the app
// handles with their real args. No Appointment type here: the app has its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Input.AutoComplete;
using Telerik.XamarinForms.Input.Calendar;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>
    /// Each control keeps its settings as bindable properties, and the events the app handles are
    /// raised from property-changed callbacks. SelectedIndex, SelectedDate, DisplayDate, ViewMode,
    /// Text, Time, SelectedItem and Value each fire their event when they change, whether the
    /// change comes from code, a two-way binding or the Select helpers. Xamarin.Forms runs those
    /// callbacks only for a changed value, so setting a property to the value it already holds
    /// raises nothing; tapping the selected segment or date again stays silent. Select and
    /// SelectSuggestion do nothing while IsEnabled is false, and SelectSuggestion also does nothing
    /// on a read-only view. The time picker, the list picker and DisplayDateChanged send
    /// EventArgs.Empty, so handlers read the new value from the control.
    /// </summary>
    public enum AppointmentDisplayMode { Default, Fill, Marker }

    public enum CalendarAppointmentShapeType { Circle, Rectangle }

    public enum CalendarViewMode { Day, Week, Month }

    public enum HorizontalLocation { Center, Right }

    public enum VerticalLocation { Center, Top }

    /// <summary>What the calendar shows for a day; the app's Appointment implements it.</summary>
    public interface IAppointment { }

    public class RadButton : Button { }

    public class BorderStyle : BindableObject
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(BorderStyle), Color.Default);
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(BorderStyle), default(Thickness));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(BorderStyle), default(CornerRadius));

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class RadEntry : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RadEntry), null, BindingMode.TwoWay);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadEntry), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(RadEntry), -1d);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(RadEntry), default(Thickness));
        public static readonly BindableProperty BorderStyleProperty = BindableProperty.Create(nameof(BorderStyle), typeof(BorderStyle), typeof(RadEntry));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public BorderStyle BorderStyle { get => (BorderStyle)GetValue(BorderStyleProperty); set => SetValue(BorderStyleProperty, value); }
    }

    /// <summary>A row of segments; selecting one (by the user through Select, or by code through
    /// SelectedIndex) raises SelectionChanged with the old and new index.</summary>
    public class RadSegmentedControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadSegmentedControl));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadSegmentedControl), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadSegmentedControl)b).SelectionChanged?.Invoke(b, new ValueChangedEventArgs<int>((int)n, (int)o, (int)n)));
        public static readonly BindableProperty SegmentBackgroundColorProperty = BindableProperty.Create(nameof(SegmentBackgroundColor), typeof(Color), typeof(RadSegmentedControl), Color.Default);
        public static readonly BindableProperty SegmentTextColorProperty = BindableProperty.Create(nameof(SegmentTextColor), typeof(Color), typeof(RadSegmentedControl), Color.Default);
        public static readonly BindableProperty SelectedSegmentBackgroundColorProperty = BindableProperty.Create(nameof(SelectedSegmentBackgroundColor), typeof(Color), typeof(RadSegmentedControl), Color.Default);
        public static readonly BindableProperty SelectedSegmentTextColorProperty = BindableProperty.Create(nameof(SelectedSegmentTextColor), typeof(Color), typeof(RadSegmentedControl), Color.Default);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public Color SegmentBackgroundColor { get => (Color)GetValue(SegmentBackgroundColorProperty); set => SetValue(SegmentBackgroundColorProperty, value); }
        public Color SegmentTextColor { get => (Color)GetValue(SegmentTextColorProperty); set => SetValue(SegmentTextColorProperty, value); }
        public Color SelectedSegmentBackgroundColor { get => (Color)GetValue(SelectedSegmentBackgroundColorProperty); set => SetValue(SelectedSegmentBackgroundColorProperty, value); }
        public Color SelectedSegmentTextColor { get => (Color)GetValue(SelectedSegmentTextColorProperty); set => SetValue(SelectedSegmentTextColorProperty, value); }

        public event EventHandler<ValueChangedEventArgs<int>> SelectionChanged;

        /// <summary>The user taps the segment at this index.</summary>
        public void Select(int index)
        {
            if (IsEnabled)
                SelectedIndex = index;
        }
    }

    public class CalendarCellStyle : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(CalendarCellStyle), Color.Default);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CalendarCellStyle), Color.Default);
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(CalendarCellStyle), default(Thickness));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CalendarCellStyle), Color.Default);

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    }

    public class CalendarAppointmentsStyle : BindableObject
    {
        public AppointmentDisplayMode DisplayMode { get; set; }
        public int MaxCount { get; set; }
        public Thickness Padding { get; set; }
        public Size ShapeSize { get; set; }
        public CalendarAppointmentShapeType ShapeType { get; set; }
        public HorizontalLocation ShapesHorizontalLocation { get; set; }
        public Orientation ShapesOrientation { get; set; }
        public VerticalLocation ShapesVerticalLocation { get; set; }
        public double Spacing { get; set; }
    }

    public class DayViewStyle : BindableObject
    {
        public static readonly BindableProperty TimelineBackgroundColorProperty = BindableProperty.Create("TimelineBackgroundColor", typeof(Color), typeof(DayViewStyle), Color.Default);
        public static readonly BindableProperty TimelineLabelsTextColorProperty = BindableProperty.Create("TimelineLabelsTextColor", typeof(Color), typeof(DayViewStyle), Color.Default);
    }

    /// <summary>A month/week/day calendar holding its appointments, display date, selected date
    /// and view mode; Select is the user tapping a date.</summary>
    public class RadCalendar : View
    {
        public static readonly BindableProperty AppointmentsSourceProperty = BindableProperty.Create(nameof(AppointmentsSource), typeof(IEnumerable<IAppointment>), typeof(RadCalendar));
        public static readonly BindableProperty DisplayDateProperty = BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(RadCalendar), DateTime.Today,
            propertyChanged: (b, o, n) => ((RadCalendar)b).DisplayDateChanged?.Invoke(b, EventArgs.Empty));
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(RadCalendar), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadCalendar)b).SelectionChanged?.Invoke(b, new CalendarSelectionChangedEventArgs<object>(o, n)));
        public static readonly BindableProperty ViewModeProperty = BindableProperty.Create(nameof(ViewMode), typeof(CalendarViewMode), typeof(RadCalendar), CalendarViewMode.Month,
            propertyChanged: (b, o, n) => ((RadCalendar)b).ViewChanged?.Invoke(b, new ValueChangedEventArgs<CalendarViewMode>((CalendarViewMode)n)));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(CalendarSelectionMode), typeof(RadCalendar), CalendarSelectionMode.Single);
        public static readonly BindableProperty AppointmentsStyleProperty = BindableProperty.Create(nameof(AppointmentsStyle), typeof(CalendarAppointmentsStyle), typeof(RadCalendar));
        public static readonly BindableProperty DayCellStyleProperty = BindableProperty.Create(nameof(DayCellStyle), typeof(CalendarCellStyle), typeof(RadCalendar));
        public static readonly BindableProperty DayNameCellStyleProperty = BindableProperty.Create(nameof(DayNameCellStyle), typeof(CalendarCellStyle), typeof(RadCalendar));
        public static readonly BindableProperty OtherMonthCellStyleProperty = BindableProperty.Create(nameof(OtherMonthCellStyle), typeof(CalendarCellStyle), typeof(RadCalendar));
        public static readonly BindableProperty SelectedCellStyleProperty = BindableProperty.Create(nameof(SelectedCellStyle), typeof(CalendarCellStyle), typeof(RadCalendar));
        public static readonly BindableProperty TitleCellStyleProperty = BindableProperty.Create(nameof(TitleCellStyle), typeof(CalendarCellStyle), typeof(RadCalendar));
        public static readonly BindableProperty TodayCellStyleProperty = BindableProperty.Create(nameof(TodayCellStyle), typeof(CalendarCellStyle), typeof(RadCalendar));
        public static readonly BindableProperty DayViewStyleProperty = BindableProperty.Create("DayViewStyle", typeof(DayViewStyle), typeof(RadCalendar));
        public static readonly BindableProperty GridLinesColorProperty = BindableProperty.Create(nameof(GridLinesColor), typeof(Color), typeof(RadCalendar), Color.Default);
        public static readonly BindableProperty GridLinesDisplayModeProperty = BindableProperty.Create(nameof(GridLinesDisplayMode), typeof(DisplayMode), typeof(RadCalendar), DisplayMode.Show);
        public static readonly BindableProperty SchedulingUiEnabledProperty = BindableProperty.Create("SchedulingUiEnabled", typeof(bool), typeof(RadCalendar), false);
        public static readonly BindableProperty TitleHeightProperty = BindableProperty.Create("TitleHeight", typeof(double), typeof(RadCalendar), -1d);
        public static readonly BindableProperty HeaderHeightProperty = BindableProperty.Create(nameof(HeaderHeight), typeof(double), typeof(RadCalendar), -1d);
        public static readonly BindableProperty HeaderContentStyleProperty = BindableProperty.Create(nameof(HeaderContentStyle), typeof(Style), typeof(RadCalendar));

        public IEnumerable<IAppointment> AppointmentsSource { get => (IEnumerable<IAppointment>)GetValue(AppointmentsSourceProperty); set => SetValue(AppointmentsSourceProperty, value); }
        public DateTime DisplayDate { get => (DateTime)GetValue(DisplayDateProperty); set => SetValue(DisplayDateProperty, value); }
        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public CalendarViewMode ViewMode { get => (CalendarViewMode)GetValue(ViewModeProperty); set => SetValue(ViewModeProperty, value); }
        public CalendarSelectionMode SelectionMode { get => (CalendarSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public CalendarAppointmentsStyle AppointmentsStyle { get => (CalendarAppointmentsStyle)GetValue(AppointmentsStyleProperty); set => SetValue(AppointmentsStyleProperty, value); }
        public CalendarCellStyle DayCellStyle { get => (CalendarCellStyle)GetValue(DayCellStyleProperty); set => SetValue(DayCellStyleProperty, value); }
        public CalendarCellStyle DayNameCellStyle { get => (CalendarCellStyle)GetValue(DayNameCellStyleProperty); set => SetValue(DayNameCellStyleProperty, value); }
        public CalendarCellStyle OtherMonthCellStyle { get => (CalendarCellStyle)GetValue(OtherMonthCellStyleProperty); set => SetValue(OtherMonthCellStyleProperty, value); }
        public CalendarCellStyle SelectedCellStyle { get => (CalendarCellStyle)GetValue(SelectedCellStyleProperty); set => SetValue(SelectedCellStyleProperty, value); }
        public CalendarCellStyle TitleCellStyle { get => (CalendarCellStyle)GetValue(TitleCellStyleProperty); set => SetValue(TitleCellStyleProperty, value); }
        public CalendarCellStyle TodayCellStyle { get => (CalendarCellStyle)GetValue(TodayCellStyleProperty); set => SetValue(TodayCellStyleProperty, value); }
        public Color GridLinesColor { get => (Color)GetValue(GridLinesColorProperty); set => SetValue(GridLinesColorProperty, value); }
        public DisplayMode GridLinesDisplayMode { get => (DisplayMode)GetValue(GridLinesDisplayModeProperty); set => SetValue(GridLinesDisplayModeProperty, value); }
        public double HeaderHeight { get => (double)GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }
        public bool SchedulingUiEnabled { get => (bool)GetValue(SchedulingUiEnabledProperty); set => SetValue(SchedulingUiEnabledProperty, value); }
        public double TitleHeight { get => (double)GetValue(TitleHeightProperty); set => SetValue(TitleHeightProperty, value); }
        public Style HeaderContentStyle { get => (Style)GetValue(HeaderContentStyleProperty); set => SetValue(HeaderContentStyleProperty, value); }

        public event EventHandler DisplayDateChanged;
        public event EventHandler<CalendarSelectionChangedEventArgs<object>> SelectionChanged;
        public event EventHandler<ValueChangedEventArgs<CalendarViewMode>> ViewChanged;

        /// <summary>
        /// Telerik's calendar uses this bool to report whether it managed to switch views. This
        /// stub sets ViewMode outright and always returns true, and the two-argument overload below
        /// ignores animate.
        /// </summary>
        public bool TrySetViewMode(CalendarViewMode viewMode)
        {
            ViewMode = viewMode;
            return true;
        }

        public bool TrySetViewMode(CalendarViewMode viewMode, bool animate) => TrySetViewMode(viewMode);

        /// <summary>The user taps a date: it becomes the selected date.</summary>
        public void Select(DateTime date)
        {
            if (IsEnabled)
                SelectedDate = date;
        }
    }

    /// <summary>Text with tokens; SelectSuggestion is the user picking a suggestion.</summary>
    public class RadAutoCompleteView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RadAutoCompleteView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadAutoCompleteView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(RadAutoCompleteView));
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(RadAutoCompleteView), false);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadAutoCompleteView));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadAutoCompleteView));
        public static readonly BindableProperty SuggestionItemTemplateProperty = BindableProperty.Create(nameof(SuggestionItemTemplate), typeof(DataTemplate), typeof(RadAutoCompleteView));
        public static readonly BindableProperty SuggestionViewTemplateProperty = BindableProperty.Create(nameof(SuggestionViewTemplate), typeof(DataTemplate), typeof(RadAutoCompleteView));
        public static readonly BindableProperty TokenTemplateProperty = BindableProperty.Create(nameof(TokenTemplate), typeof(DataTemplate), typeof(RadAutoCompleteView));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate SuggestionItemTemplate { get => (DataTemplate)GetValue(SuggestionItemTemplateProperty); set => SetValue(SuggestionItemTemplateProperty, value); }
        public DataTemplate SuggestionViewTemplate { get => (DataTemplate)GetValue(SuggestionViewTemplateProperty); set => SetValue(SuggestionViewTemplateProperty, value); }
        public DataTemplate TokenTemplate { get => (DataTemplate)GetValue(TokenTemplateProperty); set => SetValue(TokenTemplateProperty, value); }

        public ObservableCollection<object> Tokens { get; } = new ObservableCollection<object>();

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<SuggestionItemSelectedEventArgs> SuggestionItemSelected;

        /// <summary>The user picks this suggestion: SuggestionItemSelected is raised, then the item is added as a token.</summary>
        public void SelectSuggestion(object item)
        {
            if (!IsEnabled || IsReadOnly)
                return;
            SuggestionItemSelected?.Invoke(this, new SuggestionItemSelectedEventArgs(item));
            Tokens.Add(item);
        }
    }

    /// <summary>A time picker; a new Time raises SelectionChanged.</summary>
    public class RadTimePicker : View
    {
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan?), typeof(RadTimePicker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadTimePicker)b).SelectionChanged?.Invoke(b, EventArgs.Empty));
        public static readonly BindableProperty DisplayStringFormatProperty = BindableProperty.Create(nameof(DisplayStringFormat), typeof(string), typeof(RadTimePicker));
        public static readonly BindableProperty SpinnerFormatProperty = BindableProperty.Create(nameof(SpinnerFormat), typeof(string), typeof(RadTimePicker));

        public TimeSpan? Time { get => (TimeSpan?)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }
        public string DisplayStringFormat { get => (string)GetValue(DisplayStringFormatProperty); set => SetValue(DisplayStringFormatProperty, value); }
        public string SpinnerFormat { get => (string)GetValue(SpinnerFormatProperty); set => SetValue(SpinnerFormatProperty, value); }

        public event EventHandler SelectionChanged;
    }

    /// <summary>A list picker; a new SelectedItem raises SelectionChanged.</summary>
    public class RadListPicker : View
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadListPicker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadListPicker)b).SelectionChanged?.Invoke(b, EventArgs.Empty));

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.IEnumerable), typeof(RadListPicker));
        public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(RadListPicker));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(RadListPicker));

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public System.Collections.IEnumerable ItemsSource { get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }

        public event EventHandler SelectionChanged;
    }

    // The data form one filter page's XAML declares; held, not drawn.
    public class RadPopupDataForm : View
    {
        public static readonly BindableProperty ForegroundProperty = BindableProperty.Create(nameof(Foreground), typeof(Color), typeof(RadPopupDataForm), Color.Default);
        public static readonly BindableProperty ControlHeightProperty = BindableProperty.Create(nameof(ControlHeight), typeof(double), typeof(RadPopupDataForm), -1d);
        public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(RadPopupDataForm), true);
        public static readonly BindableProperty EditorTemplateProperty = BindableProperty.Create(nameof(EditorTemplate), typeof(DataTemplate), typeof(RadPopupDataForm));

        public Color Foreground { get => (Color)GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }
        public double ControlHeight { get => (double)GetValue(ControlHeightProperty); set => SetValue(ControlHeightProperty, value); }
        public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
        public DataTemplate EditorTemplate { get => (DataTemplate)GetValue(EditorTemplateProperty); set => SetValue(EditorTemplateProperty, value); }
        public IList<SelectedPropertyDefinition> PropertyDefinitions { get; } = new List<SelectedPropertyDefinition>();
    }

    public class SelectedPropertyDefinition : BindableObject
    {
        public string PropertyName { get; set; }
        public string EditorType { get; set; }
        public double MinimumWidthRequest { get; set; }
        public PropertyEditorStyle PropertyEditorStyle { get; set; }
    }

    public class PropertyEditorStyle : BindableObject
    {
        public bool ShowLabel { get; set; }
    }

    // Args of handlers that the app declares but no control raises here (pieces whose XAML is missing).
    public class SelectionChangedEventArgs : EventArgs { }

    public class ComboBoxSelectionChangedEventArgs : EventArgs
    {
        public IList<object> AddedItems { get; set; } = new List<object>();
    }

    public class ToggleButtonValueChangedEventArgs : EventArgs { }
}

namespace Telerik.XamarinForms.Input.Calendar
{
    public enum CalendarSelectionMode { Single, Standard }

    public class CalendarSelectionChangedEventArgs<T> : EventArgs
    {
        public CalendarSelectionChangedEventArgs(T previousValue, T newValue)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }

        public T PreviousValue { get; }
        public T NewValue { get; }
    }
}

namespace Telerik.XamarinForms.Input.AutoComplete
{
    public class SuggestionItemSelectedEventArgs : EventArgs
    {
        public SuggestionItemSelectedEventArgs(object dataItem) => DataItem = dataItem;

        public object DataItem { get; }
    }
}

namespace Telerik.XamarinForms.Input.AutoCompleteView
{
    /// <summary>The label of a suggestion; the highlight properties are RadHighlightLabel's.</summary>
    public class SuggestionItemLabel : Telerik.XamarinForms.Primitives.RadHighlightLabel { }
}

namespace Telerik.XamarinForms.Input.NumericInput
{
    public class ValueChangedEventArgs : EventArgs
    {
        public double NewValue { get; set; }
    }
}

namespace Telerik.XamarinForms.Input
{
    /// <summary>A number entry; a new Value raises ValueChanged.</summary>
    public class RadNumericInput : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(RadNumericInput), 0d, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadNumericInput)b).ValueChanged?.Invoke(b, new NumericInput.ValueChangedEventArgs { NewValue = (double)n }));

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        public event EventHandler<NumericInput.ValueChangedEventArgs> ValueChanged;
    }
}

// Namespaces the app imports without using anything from them.
namespace Telerik.XamarinForms.Input.PropertyGrid { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.Input.PullToRefresh { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.InputControls { internal static class NamespaceStandIn { } }
