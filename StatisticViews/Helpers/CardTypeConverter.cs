/*
 * A one-way WPF value converter that turns a fixed set of integer codes into short text labels for
 * display. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace StatisticViews.Helpers
{
    public class CardTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int, or the cast throws. Any code not listed becomes an
            // empty string.
            int acceptance = (int)value;
            return acceptance switch
            {
                23701002 => "KC",
                23701003 => "KF",
                21379010 => "HC",
                43636301 => "KA",
                _ => string.Empty,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
