/*
 * Joins the string forms of all bound values, using the converter parameter as the separator, and
 * works in one direction only.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace CoreLib
{
    public class ConcatenateStringsMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var output = string.Empty;
            // A null parameter throws. A null value adds no text.
            var spacer = parameter.ToString();

            foreach (var value in values)
            {
                // The separator goes in only once output has text, so leading values that give
                // empty text add nothing. With parameter ",", the values ["", "a", "", "b"] give
                // "a,,b".
                if (output != string.Empty)
                    output += spacer;
                output += System.Convert.ToString(value);
            }

            return output;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
