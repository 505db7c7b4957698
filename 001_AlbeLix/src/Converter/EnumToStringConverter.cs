/*
 * Maps an enum value to display text. With a string parameter it first looks up the resource keyed
 * "parameter.Member", then falls back to the resource named by the member's Description attribute,
 * then to that description, then to the member name. ConvertBack walks every member of the target
 * enum type and returns the first whose GetName text equals the value, else it parses the value's
 * text with Enum.Parse.
 */
using AlbeLix.Helper;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter will convert a enum type to its string value representation.
    /// </summary>
    public class EnumToStringConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In the designer a fixed placeholder text is returned without any lookup.
            if (DebugHelper.IsDesignTime())
                return "Enum";

            string parameterString = parameter as string;

            if (parameterString != null)
            {
                return GetTranslationKey(value, parameterString);
            }

            return GetName(value);
        }

        private static object GetName(object value)
        {
            // Reflection finds the public static field behind the member so its Description
            // attribute can be read, and only the first attribute is used.
            FieldInfo fieldInfo = value.GetType().GetField(Enum.GetName(value.GetType(), value));
            var attributes = (System.ComponentModel.DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            if (attributes.Length > 0)
            {
                string description = attributes[0].Description;

                // Try to find resource
                description = (string)Application.Current.TryFindResource(attributes[0].Description);

                if (description != null)
                {
                    return description;
                }

                return attributes[0].Description;
            }

            return Enum.GetName(value.GetType(), value);
        }

        private static object GetTranslationKey(object value, string parameter)
        {
            // The key joins the parameter and the member name with a dot, e.g. parameter "Color"
            // and member Red give "Color.Red".
            object description = Application.Current.TryFindResource(parameter + "." + Enum.GetName(value.GetType(), value));

            if (description != null)
            {
                return description;
            }

            return GetName(value);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DebugHelper.IsDesignTime())
                return null;

            var values = Enum.GetValues(targetType);

            foreach (object enumValue in values)
            {
                if (GetName(enumValue).Equals(value))
                    return enumValue;
            }
            // Reached when no member's display text matches, so the value's text is handed to
            // Enum.Parse as a member name.
            return Enum.Parse(targetType, value.ToString());
        }
    }
}
