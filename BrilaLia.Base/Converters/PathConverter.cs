/*
 * A WPF value converter that turns a bound value into a path string after dropping one leading
 * backslash; converting back always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace BrilaLia.Base.Converters
{
    public class PathConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null passes through as null, not as an empty string.
            if (value == null)
            {
                return null;
            }
            string path = value.ToString();
            // Only one backslash is removed, so \dir\a.png becomes dir\a.png.
            if (path.StartsWith("\\"))
            {
                path = path.Substring(1);
            }
            // With an empty first part, Combine returns path unchanged.
            return Path.Combine("",path);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
