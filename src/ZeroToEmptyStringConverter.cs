/*
 * Shows an int 0 as an empty string and turns an empty string back into 0; other values pass
 * through unchanged in both directions.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace RotatePDF
{
    public class ZeroToEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int val = (int)value;

            return val == 0 ? "" : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string val = value.ToString();

            return val == "" ? 0 : value;
        }
    }
}
