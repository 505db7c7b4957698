using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter will compare an enum value with the enum member named by the parameter.
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumToBooleanConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;

            // Values that are not named members of their enum, such as combined flags, yield
            // UnsetValue so the binding falls back.
            if (parameterString == null || value == null || !Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            // The parameter is parsed case-sensitively; a name that is not a member throws
            // ArgumentException.
            object enumValue = Enum.Parse(value.GetType(), parameterString);
            return enumValue.Equals(value);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;

            if (parameterString == null) return DependencyProperty.UnsetValue;

            // Only a checked button writes its member back; unchecking leaves the source alone.
            if (!true.Equals(value)) return Binding.DoNothing;

            return Enum.Parse(targetType, parameterString);
        }
    }
}
