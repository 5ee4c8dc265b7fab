// Stand-in for SegmentedControl.FormsPlugin (SegmentedControl), written from the app's callers.
// Nothing is drawn: the selected segment is held, and TapSegment is the user's tap, which selects
// the segment and raises ValueChanged as a tap on a phone does.
using System;
using Xamarin.Forms;

namespace SegmentedControl.FormsPlugin.Abstractions
{
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(int newValue) => NewValue = newValue;

        public int NewValue { get; }
    }

    public class SegmentedControl : View
    {
        public static readonly BindableProperty SelectedSegmentProperty =
            BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0, BindingMode.TwoWay);

        public int SelectedSegment
        {
            get => (int)GetValue(SelectedSegmentProperty);
            set => SetValue(SelectedSegmentProperty, value);
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        /// <summary>The user taps a segment.</summary>
        public void TapSegment(int segment)
        {
            if (!IsEnabled) return;
            SelectedSegment = segment;
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(segment));
        }
    }
}
