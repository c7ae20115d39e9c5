/*
 * Extension helpers that set DateTime values to local time and build whole-second start and end
 * bounds for a calendar day.
 */
namespace DataLibrary.Helpers;

public static class DateTimeHelper
{
    /// <summary>
    /// Unspecified values are relabelled Local without shifting the clock, while UTC values are
    /// converted, so 08:00 UTC becomes the matching local hour.
    /// </summary>
    public static DateTime ToLocalMongoDB(this DateTime date)
    {
        if (date.Kind == DateTimeKind.Unspecified)
            return DateTime.SpecifyKind(date, DateTimeKind.Local);
        return date.ToLocalTime();
    }
    public static DateTime StartOfDay(this DateTime date) => new(date.Year, date.Month, date.Day, 0, 0, 0, DateTimeKind.Local);
    public static DateTime EndOfDay(this DateTime date) => new(date.Year, date.Month, date.Day, 23, 59, 59, DateTimeKind.Local);
}
