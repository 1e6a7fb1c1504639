/*
 * Scales BaseValue by a power of two taken from the bound value, in one direction only.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace CoreLib
{
    public class NumberToPowerConverter : IValueConverter
    {
        private int baseValue;

        public int BaseValue
        {
            get { return baseValue; }
            set { baseValue = value; }
        }

        /// <summary>
        /// Returns BaseValue * 2^value as a double, so BaseValue 100 gives 800 for 3 and 50 for -1.
        /// A value that isn't a double, float or int, null included, gives BaseValue itself.
        /// BaseValue starts at 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double i;
            if (value is double)
            {
                i = (double)value;
            }
            else if (value is float)
            {
                i = (float)value;
            }
            else if (value is int)
            {
                i = (int)value;
            }
            else
            {
                return (double)BaseValue;
            }
            return BaseValue * Math.Pow(2, i);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
