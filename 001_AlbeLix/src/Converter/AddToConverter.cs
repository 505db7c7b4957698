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
            // A string parameter is parsed with the thread culture, so "0.5" can fail or change
            // meaning under comma-decimal cultures.
            double paramVal = parameter is string ? double.Parse(parameter as string) : (double)parameter;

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
