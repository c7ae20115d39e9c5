/*
 * Formats a bound DateTime as text and maps missing dates to DBNull.Value in both directions, with
 * DateTime.MinValue counting as missing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ConverterLibrary.Converters
{
    public class DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime date = DateTime.MinValue;

            if (value == null)
            {
                return DBNull.Value;
            }
            else
            {
                // UnsetValue leaves date at DateTime.MinValue, so it also ends as DBNull.Value
                // below.
                if (value != DependencyProperty.UnsetValue)
                {
                    date = (DateTime)value;
                }
                if (date.Equals(DateTime.MinValue))
                {
                    return DBNull.Value;
                }

                if (parameter == null)
                {
                    // Uses the current thread culture's default format, not the culture argument.
                    return date.ToString();
                }
                else
                {
                    // The parameter is taken as a format string such as "dd.MM.yyyy".
                    return date.ToString(parameter as string);
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                value = DBNull.Value;
            }
            else
            {
                // Empty text becomes DBNull.Value; any other value is passed back unchanged, not
                // parsed.
                if (value.ToString() == "")
                    value = DBNull.Value;
            }
            return value;
        }
    }
}
