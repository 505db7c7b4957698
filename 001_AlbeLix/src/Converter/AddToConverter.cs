using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter will add a value to a given double value.
    /// </summary>
    public class AddToConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string parameter comes from markup, so it is parsed with the invariant culture.
            double paramVal = parameter is string ? double.Parse(parameter as string, CultureInfo.InvariantCulture) : (double)parameter;

            // The value must be a boxed double; an int or null throws here.
            return (double)value + paramVal;

        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
