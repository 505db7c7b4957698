/*
 * Folds several bound bool values into one Visibility according to a MultiBoolToVisibilityOption
 * passed as the parameter. Design mode, or a null or empty value array, yields Visible. When any
 * binding is still unset, each value is compared to true or false with Equals, so unset entries
 * count as neither. Otherwise every value is cast to bool. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter will check a list of bool values and return a visibility value.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class MultiBoolToVisibilityConverter : IMultiValueConverter
    {
        /// <inheritdoc />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Visible;

            // Design mode is read from the main window, and if that lookup throws, Visible is
            // returned rather than failing the binding.
            if (Application.Current.MainWindow != null)
            {
                try
                {
                    bool isEntireDesignTime = System.ComponentModel.DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow);
                    if (isEntireDesignTime) { return visibility; }
                }
                catch
                {
                    return visibility;
                }
            }
            if (values == null || values.Length == 0) { return visibility; }

            // The parameter must be a boxed MultiBoolToVisibilityOption, and a null parameter
            // picks VisibleWhenOneTrue.
            MultiBoolToVisibilityOption option = parameter != null ? (MultiBoolToVisibilityOption)parameter : MultiBoolToVisibilityOption.VisibleWhenOneTrue;

            // The Cast below would throw on an unset entry, so this branch uses Equals instead.
            // For example, {true, Unset} with VisibleWhenAllTrue gives Visible because no value
            // equals false.
            if (values.Any(x => x == DependencyProperty.UnsetValue))
            {
                switch (option)
                {
                    case MultiBoolToVisibilityOption.VisibleWhenOneTrue:
                        return values.Any(value => Equals(value, true)) ? Visibility.Visible : Visibility.Collapsed;
                    case MultiBoolToVisibilityOption.VisibleWhenOneFalse:
                        return values.Any(value => Equals(value, false)) ? Visibility.Visible : Visibility.Collapsed;
                    case MultiBoolToVisibilityOption.VisibleWhenAllFalse:
                        return values.Any(value => Equals(value, true)) ? Visibility.Collapsed : Visibility.Visible;
                    default://VisibleWhenAllTrue
                        return values.Any(value => Equals(value, false)) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            // Here every entry is expected to be a bool. For example, {true, false} gives Visible
            // for VisibleWhenOneTrue and Collapsed for VisibleWhenAllTrue.
            var bools = values.Cast<bool>();
            switch (option)
            {
                case MultiBoolToVisibilityOption.VisibleWhenOneTrue:
                    return bools.Any(value => value) ? Visibility.Visible : Visibility.Collapsed;
                case MultiBoolToVisibilityOption.VisibleWhenAllFalse:
                    return bools.Any(value => value) ? Visibility.Collapsed : Visibility.Visible;
                case MultiBoolToVisibilityOption.VisibleWhenOneFalse:
                    return bools.Any(value => !value) ? Visibility.Visible : Visibility.Collapsed;
                default://VisibleWhenAllTrue
                    return bools.Any(value => !value) ? Visibility.Collapsed : Visibility.Visible;
            }

        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
