using Xamarin.Forms;

namespace ObveRia.CustomView
{
    /// <summary>
    /// A date picker whose date may be left empty when IsNullable is set.
    /// </summary>
    public class MonthYearPicker : DatePicker
    {
        public static readonly BindableProperty IsNullableProperty =
            BindableProperty.Create(nameof(IsNullable), typeof(bool), typeof(MonthYearPicker), false);

        public bool IsNullable
        {
            get => (bool)GetValue(IsNullableProperty);
            set => SetValue(IsNullableProperty, value);
        }
    }
}
