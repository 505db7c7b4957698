using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter will transform a decimal value into percentage value and vice versa.
    /// </summary>
    public class DecimalToPercentConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) throw new ArgumentNullException("value");
            // Unboxing needs a boxed float; a double or decimal value throws InvalidCastException.
            float percentage = (float)value;
            // A fraction becomes a percentage, e.g. 0.25f gives 25.0.
            return (double)percentage * 100;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) throw new ArgumentNullException("value");
            // Expects a boxed double and gives back the float that Convert took.
            return (float)((double)value / 100);
        }
    }
}
