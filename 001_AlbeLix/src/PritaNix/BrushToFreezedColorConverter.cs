/*
 * A one-way WPF converter from a SolidColorBrush to its Color. Any other value becomes null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace PritaNix {
  [ValueConversion(typeof(Brush), typeof(Color))]
  public class BrushToFreezedColorConverter : IValueConverter {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      // The color is copied into a new brush, which is frozen before its Color is returned.
      if (value is SolidColorBrush c) {
        var b = new SolidColorBrush(c.Color);
        b.Freeze();
        return b.Color;
      }
      return null;
    }

    /// <summary>
    /// Conversion back is not supported and always yields null.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      return null;
    }
  }
}
