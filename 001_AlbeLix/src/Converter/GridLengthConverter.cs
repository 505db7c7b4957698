using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter;

/// <summary>
/// Converter will convert a double value to a <see cref="GridLength"/> and vice versa.
/// </summary>
public class GridLengthConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Convert smallerWidth to a GridLength	
        double smallerWidth = (double)value;
        // A GridLength built from a double uses the pixel unit, so star and auto sizes cannot come
        // out of this.
        return new GridLength(smallerWidth);
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Convert gridLength back to a double
        return ((GridLength)value).Value;
    }
}
