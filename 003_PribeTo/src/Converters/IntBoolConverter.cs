/*
 * WPF binding converter between an int and a bool: Convert gives false for zero or less and true
 * otherwise, so 0 → false and 3 → true; the value must be a boxed int or the cast throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PribeTo.Converters
{
    [ValueConversion(typeof(int), typeof(bool))]
    public class IntBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((int)value <= 0 )
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // System.Convert.ToInt32 turns true into 1 and false into 0.
            return System.Convert.ToInt32(value);
        }
    }
}
