using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace ObveRia.Converters
{
    /// <summary>
    /// true becomes false and false becomes true (App.xaml key InvertedBoolConverter).
    /// </summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// A colour written as text ("#35E4AE", "Red") becomes that Color; empty or unreadable text is
    /// Transparent (App.xaml key stringtocolorconverter).
    /// </summary>
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
                return Color.Transparent;
            try
            {
                return new ColorTypeConverter().ConvertFromInvariantString(text.Trim());
            }
            catch (InvalidOperationException)
            {
                return Color.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// An image name or URL becomes the ImageSource an Image shows; empty text shows nothing
    /// (App.xaml key ParseStringtoBool, bound to Image.Source).
    /// </summary>
    public class StringToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return string.IsNullOrWhiteSpace(text) ? null : (ImageSource)text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// true when any of the bound values is true (App.xaml keys PorTtoBool, homearrowconverter).
    /// </summary>
    public class AnyTrueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => values != null && values.Any(v => v is bool b && b);

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// true when every bound value is true (App.xaml keys PandEtoBool, huhuconverter).
    /// </summary>
    public class AllTrueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => values != null && values.Length > 0 && values.All(v => v is bool b && b);

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The first bound value that is text (App.xaml key CoT: the item or its TextforPlace).
    /// </summary>
    public class FirstTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => values?.OfType<string>().FirstOrDefault(s => s.Length > 0) ?? string.Empty;

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// true when there is a value (App.xaml key VisibilityConverter, an EventToCommandBehavior's
    /// EventArgsConverter: the event happened with its arguments).
    /// </summary>
    public class NotNullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// true gives SelectedColor, false UnselectedColor (tab headers' text and background).
    /// </summary>
    public class BoolToColorConverter : IValueConverter
    {
        public Color SelectedColor { get; set; }

        public Color UnselectedColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? SelectedColor : UnselectedColor;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
