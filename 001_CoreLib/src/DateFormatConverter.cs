/*
 * Formats an int or a DateTime with a format string taken from the converter parameter, and parses
 * text back into a DateTime.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace CoreLib
{
    public class DateFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a parameter, "00" pads an int to two digits, so 7 gives "07". A given
            // parameter is trimmed before use.
            var formatting = "00";
            if (parameter != null)
                formatting = parameter.ToString().Trim();

            if (value is int)
                return string.Format("{0:" + formatting + "}", value);

            if (!(value is DateTime))
                return string.Empty;

            return ((DateTime)value).ToString(formatting, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a DateTime target is handled. Text that fails to parse gives DateTime.MinValue,
            // and a null value throws at ToString.
            if (targetType != typeof(DateTime)) return null;

            var date = value.ToString();
            DateTime output = DateTime.MinValue;
            if (!DateTime.TryParse(date, culture, DateTimeStyles.None, out output))
            {
                return DateTime.MinValue;
            }
            return output;
        }
    }
}
