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
            // A null parameter throws. Any null value in the array throws too.
            var spacer = parameter.ToString();

            foreach (var value in values)
            {
                // The spacer goes in only once output is non-empty. Leading values that render as
                // empty strings therefore get no spacer, which is not the case after that point.
                if (output != string.Empty)
                    output += spacer;
                output += value.ToString();
            }

            return output;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
