/*
 * Converts EnumDataType values to and from display strings for WPF bindings, showing R18 and R9 as
 * "18" and "9" and passing other values through.
 */
using System.Globalization;
using System.Windows.Data;
using DataLibrary.Pelroro;

namespace DataLibrary.Converters;

public class DataTypeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is EnumDataType enumValue)
        {
            value = enumValue switch
            {
                EnumDataType.R18 => "18",
                EnumDataType.R9 => "9",
                _ => enumValue
            };
        }
        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is string stringValue)
        {
            stringValue = stringValue switch
            {
                "18" => "R18",
                "9" => "R9",
                " " => "Default",
                _ => stringValue
            };
            // Strings the switch does not remap must match a member name exactly, because
            // Enum.Parse is case-sensitive here.
            return Enum.Parse(typeof(EnumDataType), stringValue);
        }

        // Non-string values come back unchanged.
        return value;
    }
}
