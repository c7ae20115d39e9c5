/*
 * Turns a multi-binding's values into display text: the activity string in values[0] is cut,
 * replaced or passed through according to the integer code in values[1]. The array from the latest
 * Convert call is kept so that ConvertBack can hand it back with its first four slots set to
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ConverterLibrary.Converters
{
    [ValueConversion(typeof(string), typeof(string))]
    public class DGVConverter: IMultiValueConverter
    {
        object[] lastValues;
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            lastValues = values;
            string activity = values[0] as string;
            // values[1] must be a boxed int, or this cast throws.
            int zuordnung = (int)values[1];

            switch (zuordnung)
            {
                case 23701001:
                    // A blank activity or one under ten characters falls back to values[2], or to
                    // values[3] when values[2] reads "0".
                    if (String.IsNullOrWhiteSpace(activity) || activity.Length < 10)
                        return values[2].ToString() == "0" ? values[3].ToString() ?? String.Empty : values[2].ToString() ?? String.Empty;
                    else
                        return activity.Substring(0, 4);
                case 23701004:
                    // Only the first four characters are shown; a shorter activity is shown whole.
                    return String.IsNullOrWhiteSpace(activity) ? "0" : activity.Substring(0, Math.Min(4, activity.Length));
                default:
                    return String.IsNullOrWhiteSpace(activity) ? "0" : activity;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            lastValues[0] = DependencyProperty.UnsetValue;
            lastValues[1] = DependencyProperty.UnsetValue;
            lastValues[2] = DependencyProperty.UnsetValue;
            lastValues[3] = DependencyProperty.UnsetValue;
            return lastValues;
        }
    }
}
