/*
 * Divides a boxed double by a parameter given either as a double or as invariant-culture text, so
 * markup may write "2.5". Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter will divide a double value by a passed divisor number.
    /// </summary>
    public class DivideByConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives the int 0, and a missing parameter halves the value, e.g. 300
            // gives 150.
            if (value == null) return 0;
            if (parameter == null) return (double)value / 2;
            double paramVal = parameter is string ? double.Parse(parameter as string, CultureInfo.InvariantCulture) : (double)parameter;

            return (double)value / paramVal;

        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
