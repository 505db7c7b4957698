/*
 * Turns a boxed long byte count into a short size text with one decimal and a binary unit, or only
 * its number or unit part when the parameter is "number" or "text". Converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter will convert readable format of byte numbers to string.
    /// </summary>
    [ValueConversion(typeof(long), typeof(string))]
    public class ByteLongToReadableStringConverter : IValueConverter
    {
        /// <summary>
        /// Gets all available prefix for bytes.
        /// </summary>
        private string[] suf = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };

        /// <inheritdoc />
        public object Convert(object size, Type targetType, object parameter, CultureInfo culture)
        {
            long byteCount = (long)size;

            // Zero is handled first because the logarithm of zero is not finite, and it is shown
            // in MB, not B.
            if (byteCount == 0)
            {
                if (parameter != null && parameter.ToString() == "number")
                {
                    return "0";
                }
                else if (parameter != null && parameter.ToString() == "text")
                {
                    return "MB";
                }

                return "0 MB";
            }

            long bytes = Math.Abs(byteCount);
            // The unit index is the floor of the base-1024 logarithm: 1536 gives about 1.06, so
            // place is 1, the number is 1.5 and the unit is "KB". The sign is set aside here and
            // put back on the number, so -1536 gives "-1.5 KB".
            int place = System.Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);

            if (parameter != null && parameter.ToString() == "number")
            {
                return (Math.Sign(byteCount) * num).ToString();
            }
            else if (parameter != null && parameter.ToString() == "text")
            {
                return suf[place];
            }

            return (Math.Sign(byteCount) * num) + " " + suf[place];

        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }
}
