/*
 * Inverts a bool in both directions of a WPF binding, so ConvertBack simply runs Convert again.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace CoreLib
{
    public class BooleanInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a bool, null included, converts to false rather than to an
            // inverse.
            if (!(value is bool)) return false;
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
