// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
namespace MongoDB.Entities;

/// <summary>
/// A point in time stored as a sub-document { DateTime, Ticks }: DateTime is the BSON date (read back
/// in UTC, millisecond precision), Ticks keeps the exact ticks of the value it was made from.
/// </summary>
public class Date
{
    public Date()
    {
    }

    public Date(DateTime dateTime)
    {
        DateTime = dateTime;
        Ticks = dateTime.Ticks;
    }

    public DateTime DateTime { get; set; }

    public long Ticks { get; set; }

    public override string ToString() => DateTime.ToString();
}
