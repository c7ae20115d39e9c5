namespace DataLibrary.CheckinTerminals.Enums;

/// <summary>
/// All sits after the first concrete round kinds; later kinds follow it. Adding a new kind before
/// it shifts All's underlying number.
/// </summary>
public enum RoundType
{
    NineHoles,
    EighteenHoles,
    DrivingRange,
    All,
    Alliance,
    GpsCompatible,
    NonGpsCompatible,
    Normal,
    Playoff
}
