using System;
using System.Globalization;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    public class CompareConverter : IValueConverter
    {
        /// <summary>
        /// Object equality, so a boxed int never equals the string "1" from XAML; the parameter
        /// must have the same type.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A true result writes the compared value back; false leaves the source alone.
            return true.Equals(value) ? parameter : Binding.DoNothing;
        }
    }
}
